/*
 * Shows the jobs whose items are still waiting to upload, as an expandable list of job groups with
 * their pending items, and swaps to an empty-state panel when there are none. The view is inflated
 * and wired in OnCreateView. On every resume the adapter reloads its groups from the job service,
 * and updateLayouts then picks the visible panel from the adapter's group count. The refresh
 * button runs the same reload, guarded by the syncingJobs flag so that a second press is ignored
 * until the first finishes. The ViewPager page-change callbacks do nothing.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Content;
using Android.Support.V7.Widget;
using FFImageLoading.Transformations;
using Android.App;
using Microsoft.Practices.ServiceLocation;
using System.Linq;
using FFImageLoading;
using Android.Support.V4.Widget;
using Acquaint.Models.Job;
using Acquaint.Util;
using Acquaint.Abstractions;
using Acquaint.Native.Droid.Activities;
using Acquaint.Native.Droid.Fragments.Jobs.Processing;
using Acquaint.Native.Droid.WebServices;

namespace Acquaint.Native.Droid.Fragments.Jobs
{
    public class ProcessingJobsListFragment : Android.Support.V4.App.Fragment,
                                              Android.Support.V4.View.ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// True while a button-triggered reload is running. ProcessRefresh checks and sets it so
        /// that overlapping refreshes are dropped, and resets it on the UI thread once loading
        /// returns.
        /// </summary>
        private bool syncingJobs;

        private View _MainLayout;
        private RelativeLayout _EmptyLayout;
        private FrameLayout _ProcessesLayout;
        private Button _RefreshProcessingJobsBtn;
        private ExpandableListView _ListView;
        private ProcessingJobsExpandableListAdapter _Adapter;

        // Override in order to inflate the View from the xml layout file. 
        public override View OnCreateView(LayoutInflater inflater,
                                          ViewGroup container,
                                          Bundle savedInstanceState)
        {
            // Reset on each view creation, so a newly created view never starts with the refresh
            // locked out.
            syncingJobs = false;

            // Inflate the view. Use false since we will add it later. 
            _MainLayout = inflater.Inflate(
                Resource.Layout.FragmentJobProcesses, container, false);

            // SetupView needs _MainLayout assigned first, because every view lookup goes through
            // it.
            SetupView();

            return _MainLayout;
        }

        private void SetupView()
        {
            this._ListView = this._MainLayout.FindViewById<ExpandableListView>(
                Resource.Id.listJobs);

            this._EmptyLayout = (RelativeLayout)this._MainLayout.FindViewById(
                Resource.Id.layoutEmpty);

            this._ProcessesLayout = (FrameLayout)this._MainLayout.FindViewById(
                Resource.Id.layoutProcesses);

            this._RefreshProcessingJobsBtn = this._MainLayout
                .InflateAndBindButton(Resource.Id.btnRefreshProcessingJobs);

            // The refresh handler is attached once per inflated view, along with the adapter
            // below.
            this._RefreshProcessingJobsBtn.Click += this.ProcessRefresh;

            // The adapter keeps this fragment so it can reach the Activity for a layout inflater
            // when it builds rows.
            this._Adapter = new ProcessingJobsExpandableListAdapter(this);
            this._ListView.SetAdapter(this._Adapter);
        }

        // This is now done later in the lifecycle so that the user will see changes when they reanimate
        // the slider from the right-hand side...
        public override async void OnResume()
        {
            base.OnResume();
            // Layouts are updated only after the load completes, because updateLayouts reads
            // GroupCount, which stays 0 until data arrives.
            await this._Adapter.LoadProcessingJobs();
            this.updateLayouts();
        }

        private void updateLayouts()
        {
            // Zero groups shows the empty panel and hides the list. Any other count does the
            // reverse, so only one of the two is visible.
            if (this._Adapter.GroupCount == 0)
            {
                this._EmptyLayout.Visibility = ViewStates.Visible;
                this._ProcessesLayout.Visibility = ViewStates.Gone;

                return;
            }

            this._EmptyLayout.Visibility = ViewStates.Gone;
            this._ProcessesLayout.Visibility = ViewStates.Visible;
        }

        private void ProcessRefresh(object sender, EventArgs e)
        {
            // Drops the press while an earlier refresh is still running.
            if (this.syncingJobs)
            {
                return;
            }

            // The flag and the disabled button are both restored inside the UI-thread callback
            // below, after the load returns.
            this.syncingJobs = true;
            this._RefreshProcessingJobsBtn.Enabled = false;

            Toast.MakeText(this.Activity, "Updating...", ToastLength.Short).Show();

            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                // The load, the button re-enable and the layout update all run on the UI thread,
                // because they touch views.
                this.Activity.RunOnUiThread(async () =>
                {
                    await this._Adapter.LoadProcessingJobs();

                    this._RefreshProcessingJobsBtn.Enabled = true;
                    this.syncingJobs = false;

                    this.updateLayouts();
                });
            });

            thread.Start();
        }

        /// <summary>
        /// required interface for the ViewPager
        /// </summary>
        /// <param name="state"></param>
        public void OnPageScrollStateChanged(int state) { }

        /// <summary>
        /// required interface for the ViewPager
        /// </summary>
        /// <param name="position"></param>
        /// <param name="positionOffset"></param>
        /// <param name="positionOffsetPixels"></param>
        public void OnPageScrolled(
            int position, float positionOffset, int positionOffsetPixels)
        { }

        /// <summary>
        /// Page changes need no handling here; the three callbacks exist only to satisfy
        /// IOnPageChangeListener.
        /// </summary>
        public void OnPageSelected(int position) { }
    }
}
