/*
 * The login screen: user name, password, a log-in button and a message line. It calls
 * ILoginService.Login, which tries the server and falls back to the stored credentials offline;
 * success opens the jobs screen, a refusal shows a message.
 */
using System;
using Acquaint.Native.Droid.WebService;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Microsoft.Practices.ServiceLocation;

namespace Acquaint.Native.Droid.Activities
{
    [Activity]
    public class LoginActivity : AppCompatActivity
    {
        private EditText _UsernameField;
        private EditText _PasswordField;
        private Button _LoginBtn;
        private TextView _MessageText;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_login);
            _UsernameField = FindViewById<EditText>(Resource.Id.txtUsername);
            _PasswordField = FindViewById<EditText>(Resource.Id.txtPassword);
            _MessageText = FindViewById<TextView>(Resource.Id.txtLoginMessage);
            _LoginBtn = FindViewById<Button>(Resource.Id.btnLogin);
            _LoginBtn.Click += Login;
        }

        private async void Login(object sender, EventArgs e)
        {
            // A user name of only spaces is rejected, but the password is checked only for
            // emptiness, so spaces in it are kept.
            if (string.IsNullOrWhiteSpace(_UsernameField.Text) || string.IsNullOrEmpty(_PasswordField.Text))
            {
                _MessageText.Text = "Please enter your user name and password.";
                return;
            }
            // Disabling the button stops a second login from starting while the first is awaited.
            _LoginBtn.Enabled = false;
            _MessageText.Text = "Logging in...";
            var ok = await ServiceLocator.Current.GetInstance<ILoginService>()
                .Login(_UsernameField.Text.Trim(), _PasswordField.Text, System.Environment.MachineName);
            // Re-enabled whether the login succeeded or was refused.
            _LoginBtn.Enabled = true;
            if (!ok)
            {
                _MessageText.Text = "Login failed: the user name or password is wrong, or you are offline and have not logged in on this device before.";
                return;
            }
            _MessageText.Text = "";
            StartActivity(new Intent(this, typeof(JobsActivity)));
            // Finishing removes the login screen from the back stack, so Back from the jobs screen
            // does not return here.
            Finish();
        }
    }
}
