/*
 * Backs the expandable list of jobs with items waiting to upload. Each group is a JobNetworkGroup
 * that shows its job name, and each child is one of its networkItems, showing a name and, when in
 * progress, a "Pending Upload" note with a cloud icon. LoadProcessingJobs replaces the whole list
 * with the job service's active groups and notifies the view, and the counts and getters all index
 * into that list. Items are wrapped in JavaObjectWrapper so they can pass through the Java-typed
 * GetGroup and GetChild calls.
 */
using Android.Widget;
using Acquaint.Models.Processing;
using System.Threading.Tasks;
using System.Collections.Generic;
using Java.Lang;
using Android.Views;
using Acquaint.Native.Droid.Helpers;
using Microsoft.Practices.ServiceLocation;
using Acquaint.Native.Droid.WebServices;

namespace Acquaint.Native.Droid.Fragments.Jobs.Processing
{
    public class ProcessingJobsExpandableListAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// The owning fragment, used to reach its Activity for a layout inflater.
        /// </summary>
        private ProcessingJobsListFragment _Context;
        /// <summary>
        /// Starts empty, so GroupCount is 0 before the first load.
        /// </summary>
        private List<JobNetworkGroup> _ProcessingJobData;
        private IJobService _JobService;

        public ProcessingJobsExpandableListAdapter(ProcessingJobsListFragment newContext)
        {
            this._Context = newContext;
            this._ProcessingJobData = new List<JobNetworkGroup>();

            this.SetJobService();
        }

        private void SetJobService()
        {
            this._JobService = ServiceLocator.Current.GetInstance<IJobService>();
        }

        public override int GroupCount => this._ProcessingJobData.Count;

        /// <summary>
        /// Ids are plain positions, returned by GetGroupId and GetChildId, so they are not stable
        /// across a reload.
        /// </summary>
        public override bool HasStableIds => false;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            var networkItems = this._ProcessingJobData[groupPosition].networkItems;
            // A new wrapper is created on each call; GetChildView unwraps it straight away.
            var childJobNetworkItem = new JavaObjectWrapper<JobNetworkItem>()
            {
                Obj = networkItems[childPosition]
            };

            return childJobNetworkItem;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return this._ProcessingJobData[groupPosition].networkItems.Count;
        }

        public override View GetChildView(
            int groupPosition,
            int childPosition,
            bool isLastChild,
            View view,
            ViewGroup parent)
        {
            var jobNetworkItem = ((JavaObjectWrapper<JobNetworkItem>)this
                .GetChild(groupPosition, childPosition)).Obj;

            // A recycled view is reused as it is; a fresh layout is inflated only when the view is
            // null.
            if (view == null)
            {
                LayoutInflater layoutInflater = (LayoutInflater)this._Context
                    .Activity.GetSystemService("layout_inflater");

                view = layoutInflater.Inflate(Resource.Layout.FragmentJobProcessQueueItem, null);
            }

            TextView txtChild = (TextView)view.FindViewById(Resource.Id.txtName);
            txtChild.Text = jobNetworkItem.name;

            var jobImage = (ImageView)view.FindViewById(Resource.Id.imgJobStatus);

            var txtChildDetails = (TextView)view.FindViewById(Resource.Id.txtChildDetails);
            // The details text and icon are set only for in-progress items; for other statuses
            // those fields are cleared, so a recycled view keeps nothing from an earlier bind.
            if (jobNetworkItem.status.Equals(JobNetworkItem.Status.Inprogress))
            {
                txtChildDetails.Text = "Pending Upload";
                jobImage.SetImageResource(Resource.Drawable.ic_cloud_black_24dp);
            }
            else
            {
                txtChildDetails.Text = "";
                jobImage.SetImageResource(0);
            }

            return view;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObjectWrapper<JobNetworkGroup>()
            {
                Obj = this._ProcessingJobData[groupPosition]
            };
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View view, ViewGroup parent)
        {
            var jobNetworkGroup = ((JavaObjectWrapper<JobNetworkGroup>)this
                .GetGroup(groupPosition)).Obj;

            if (view == null)
            {
                LayoutInflater layoutInflater = (LayoutInflater)this._Context
                    .Activity.GetSystemService("layout_inflater");

                view = layoutInflater.Inflate(
                    Resource.Layout.FragmentJobProcessQueueGroup, null);
            }

            TextView txtGroup = (TextView)view.FindViewById(Resource.Id.txtJobName);
            txtGroup.Text = jobNetworkGroup.jobName;

            return view;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public async Task LoadProcessingJobs()
        {
            // Resolves the job service again before fetching.
            this.SetJobService();
            // Replaces the list rather than merging, so groups that are no longer active disappear
            // on reload.
            this._ProcessingJobData = await this._JobService.GetActiveJobNetworkGroups();
            this.NotifyDataSetChanged();
        }
    }
}
