/*
 * The main screen after login: tab buttons switch a FrameLayout between the open jobs list, the
 * upload queue and the settings page (with its Save button). It binds JobNetworkManagerService
 * while visible.
 */
using System;
using Acquaint.Native.Droid.Fragments.Jobs;
using Acquaint.Native.Droid.Fragments.Settings;
using Acquaint.Native.Droid.Services;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace Acquaint.Native.Droid.Activities
{
    [Activity]
    public class JobsActivity : AppCompatActivity, IServiceConnection
    {
        Button _SaveSettingsBtn;
        CommonSettingsFragment _SettingsFragment;
        public JobNetworkManagerService NetworkManagerService { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_jobs);
            _SaveSettingsBtn = FindViewById<Button>(Resource.Id.btnSaveSettings);
            FindViewById<Button>(Resource.Id.btnTabMyJobs).Click += (s, e) => ShowTab(new MyJobsListFragment());
            FindViewById<Button>(Resource.Id.btnTabProcessing).Click += (s, e) => ShowTab(new ProcessingJobsListFragment());
            FindViewById<Button>(Resource.Id.btnTabSettings).Click += (s, e) => ShowTab(_SettingsFragment = new CommonSettingsFragment());
            _SaveSettingsBtn.Click += SaveSettings;
            ShowTab(new MyJobsListFragment());
        }

        void ShowTab(Android.Support.V4.App.Fragment fragment)
        {
            _SaveSettingsBtn.Visibility = fragment is ISettingsFragment ? ViewStates.Visible : ViewStates.Gone;
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, fragment).Commit();
        }

        async void SaveSettings(object sender, EventArgs e)
        {
            if (_SettingsFragment != null && await _SettingsFragment.Save())
                Toast.MakeText(this, "Settings saved", ToastLength.Short).Show();
        }

        protected override void OnStart()
        {
            base.OnStart();
            BindService(new Intent(this, typeof(JobNetworkManagerService)), this, Bind.AutoCreate);
        }

        protected override void OnStop()
        {
            base.OnStop();
            UnbindService(this);
        }

        public void OnServiceConnected(ComponentName name, IBinder service) =>
            NetworkManagerService = (service as JobNetworkItemManagerServiceBinder)?.GetJobNetworkItemManagerService();

        public void OnServiceDisconnected(ComponentName name) => NetworkManagerService = null;
    }
}
