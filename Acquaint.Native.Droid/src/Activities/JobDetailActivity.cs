/*
 * One job: tab buttons switch a FrameLayout between the tasks, contacts, location map, notes and
 * payment fragments. The job's tmpID comes in the intent; the job is reloaded from the job data
 * source on every resume and handed to each IJobDetailFragment before they resume.
 */
using System.Collections.Generic;
using Acquaint.Abstractions;
using Acquaint.Models.Job;
using Acquaint.Native.Droid.Fragments.JobDetail;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Microsoft.Practices.ServiceLocation;

namespace Acquaint.Native.Droid.Activities
{
    [Activity]
    public class JobDetailActivity : AppCompatActivity
    {
        /// <summary>
        /// The fragments are created once per activity and reused; their order must match the tab
        /// button array in OnCreate.
        /// </summary>
        private readonly List<Android.Support.V4.App.Fragment> _Fragments = new List<Android.Support.V4.App.Fragment>
        {
            new JobTasksFragment(), new JobContactsFragment(), new JobLocationMapFragment(), new JobNotesFragment(), new JobPaymentFragment()
        };
        /// <summary>
        /// Keeps later resumes from switching back to the first tab after the user has picked
        /// another.
        /// </summary>
        private bool _TabShown;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_job_detail);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            var tabs = new[] { Resource.Id.btnTabTasks, Resource.Id.btnTabContacts, Resource.Id.btnTabLocation, Resource.Id.btnTabNotes, Resource.Id.btnTabPayment };
            for (int i = 0; i < tabs.Length; i++)
            {
                // The fragment is copied to a local first because every lambda would otherwise
                // capture the same loop variable i, which is 5 once the loop ends and would index
                // past the list.
                var fragment = _Fragments[i];
                FindViewById<Button>(tabs[i]).Click += (s, e) => ShowTab(fragment);
            }
        }

        protected override async void OnResume()
        {
            base.OnResume();
            var jobTmpId = Intent.GetStringExtra(GetString(Resource.String.PropertyExtraKey));
            var job = await ServiceLocator.Current.GetInstance<IDataSource<Job, string>>().GetItem(jobTmpId);
            // If no job has that tmpID, for example because it was removed, the screen closes.
            if (job == null)
            {
                Finish();
                return;
            }
            Title = SupportActionBar.Title = job.DisplayName;
            // Fragments that do not implement IJobDetailFragment are skipped by the
            // null-conditional call.
            foreach (var fragment in _Fragments)
            {
                (fragment as IJobDetailFragment)?.SetPropertyJob(job);
            }
            if (!_TabShown)
            {
                _TabShown = true;
                // Only the first resume to find a job shows the tasks tab.
                ShowTab(_Fragments[0]);
            }
        }

        private void ShowTab(Android.Support.V4.App.Fragment fragment)
        {
            // Replace drops whichever fragment was showing; Commit applies the change
            // asynchronously.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, fragment).Commit();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the up arrow enabled in OnCreate; finishing returns to the jobs list.
            if (item != null && item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
