/*
 * The launcher screen: after base setup it lets the window draw the system bar backgrounds, waits
 * two seconds on a background task, and then opens the login activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using System.Threading.Tasks;

namespace Acquaint.Native.Droid
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack, so pressing back from login does not
    /// return to the splash.
    /// </summary>
    [Activity( Label = "@string/app_name", Theme = "@style/AcquaintTheme.Splash", MainLauncher = true, Icon = "@mipmap/icon", NoHistory = true )]
    public class SplashActivity : AppCompatActivity
    {
        protected override async void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            await Task.Factory.StartNew( async () =>
            {
                await Task.Delay( 2000 );
                StartActivity( new Intent( Application.Context, typeof( Activities.LoginActivity )) );
            } );
        }
    }
}
