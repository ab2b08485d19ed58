/*
 * The main screen after login: tab buttons switch a FrameLayout between the open jobs list, the
 * upload queue and the settings page (with its Save button).
 */
using System;
using Acquaint.Native.Droid.Fragments.Jobs;
using Acquaint.Native.Droid.Fragments.Settings;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace Acquaint.Native.Droid.Activities
{
    [Activity]
    public class JobsActivity : AppCompatActivity
    {
        private Button _SaveSettingsBtn;
        /// <summary>
        /// Points at the last settings fragment created, so Save acts on that one; it stays null
        /// until the settings tab is first opened.
        /// </summary>
        private CommonSettingsFragment _SettingsFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_jobs);
            _SaveSettingsBtn = FindViewById<Button>(Resource.Id.btnSaveSettings);
            FindViewById<Button>(Resource.Id.btnTabMyJobs).Click += (s, e) => ShowTab(new MyJobsListFragment());
            FindViewById<Button>(Resource.Id.btnTabProcessing).Click += (s, e) => ShowTab(new ProcessingJobsListFragment());
            // Each click builds a new settings fragment and records it as the one Save should use.
            FindViewById<Button>(Resource.Id.btnTabSettings).Click += (s, e) => ShowTab(_SettingsFragment = new CommonSettingsFragment());
            _SaveSettingsBtn.Click += SaveSettings;
            // Starts on the jobs list, where ShowTab hides the Save button.
            ShowTab(new MyJobsListFragment());
        }

        private void ShowTab(Android.Support.V4.App.Fragment fragment)
        {
            // The Save button is visible only while a fragment implementing ISettingsFragment is
            // shown.
            _SaveSettingsBtn.Visibility = fragment is ISettingsFragment ? ViewStates.Visible : ViewStates.Gone;
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, fragment).Commit();
        }

        private async void SaveSettings(object sender, EventArgs e)
        {
            // Guards clicks that come before the settings tab has ever been opened.
            if (_SettingsFragment != null)
            {
                await _SettingsFragment.Save();
            }
        }
    }
}
