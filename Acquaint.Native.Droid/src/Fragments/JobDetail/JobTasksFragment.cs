/*
 * Lists a job's tasks and lets the user start, continue or finish them. OnCreateView builds the
 * RecyclerView with a JobTaskCollectionAdapter. Each OnResume resolves IJobService from the
 * service locator, hands it to the adapter and reloads the tasks from the job given through
 * SetPropertyJob. Each row shows the task's display name, status and photograph count. For an
 * unfinished task, the action button opens PropertyImageListActivity with the job and task ids,
 * first starting the task if it is still available; the complete button asks for confirmation and
 * then calls CompleteTask.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Acquaint.Models.Job;
using Acquaint.Native.Droid;
using Acquaint.Native.Droid.Fragments.Jobs;
using Acquaint.Native.Droid.WebServices;
using Acquaint.Native.Droid.WebServices.XamarinAzureWebServices;
using Microsoft.Practices.ServiceLocation;
using System.Threading.Tasks;

namespace Acquaint.Native.Droid.Fragments.JobDetail
{
    public class JobTasksFragment : Fragment,IJobDetailFragment
    {

        View _MainLayout;

        JobTaskCollectionAdapter _Adapter;

        IJobService _JobService;

        Models.Job.Job _PropertyJob;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            _MainLayout = inflater.Inflate(Resource.Layout.JobTasksFragment, container, false);

            SetupView();

			return _MainLayout;

		}

        public override async void OnResume()
        {
            base.OnResume();

            // The service is set on the adapter before LoadJobTasks, so the click handlers created
            // during binding have it when a button is pressed.
            _JobService = ServiceLocator.Current.GetInstance<IJobService>();
            _Adapter.SetJobService(_JobService);
            await LoadJobTasks();
                
        }

        public void SetPropertyJob(Models.Job.Job propertyJob)
        {
            _PropertyJob = propertyJob;
        }

        void SetupView()
        {
            _Adapter = new JobTaskCollectionAdapter();
            var layoutManager = new LinearLayoutManager(Activity);


            var _JobTasksRecyclerView = (RecyclerView)_MainLayout.FindViewById(Resource.Id.jobListRecyclerView);
            _JobTasksRecyclerView.SetLayoutManager(layoutManager);
            _JobTasksRecyclerView.SetAdapter(_Adapter);

            
        }

        async Task LoadJobTasks()
        {
            try
            {
                // Without a job the adapter keeps its current tasks; exceptions from the update
                // are discarded by the empty catch below.
                if (_PropertyJob != null)
                    await _Adapter.UpdateJobTasks(_PropertyJob);
                
            }
            catch (Exception e)
            {
            }
        }

        internal class JobTaskViewHolder : RecyclerView.ViewHolder
		{
			public View JobTaskRow { get; }
            public TextView NameTextView { get; }
            public TextView StatusTextView { get; }
            public TextView BreakdownTextView { get; }
            public Button ActionBtn { get; }
            public Button CompleteActionBtn { get; }
            /// <summary>
            /// Stored on the holder so that the next bind of a recycled row can unsubscribe the old
            /// handler before attaching a new one.
            /// </summary>
            public EventHandler ActionClickHandler { get; set; }
            public EventHandler CompleteClickHandler { get; set; }

            public JobTaskViewHolder(View itemView) : base(itemView)
			{
                JobTaskRow = itemView;

                NameTextView = JobTaskRow.FindViewById<TextView>(Resource.Id.JobTaskRow_Name_Text);
                StatusTextView = JobTaskRow.FindViewById<TextView>(Resource.Id.JobTaskRow_Status_Text);
                BreakdownTextView = JobTaskRow.FindViewById<TextView>(Resource.Id.JobTaskRow_Breakdown_Text);
                ActionBtn = JobTaskRow.FindViewById<Button>(Resource.Id.JobTaskRow_ActionBtn);
                CompleteActionBtn = JobTaskRow.FindViewById<Button>(Resource.Id.JobTaskRow_CompleteBtn);
                
			}
		}

        internal class JobTaskCollectionAdapter : RecyclerView.Adapter
        {
            public List<JobTask> _JobTasks { get; private set; }

            IJobService _JobService;

            /// <summary>
            /// The job whose tasks are listed; its tmpID goes with every start, complete and
            /// navigation request made from a row.
            /// </summary>
            Models.Job.Job _Job;

            public JobTaskCollectionAdapter()
			{
                _JobTasks = new List<JobTask>();
			}

            public void SetJobService(IJobService jobService)
            {
                _JobService = jobService;
            }

            /// <summary>
            /// Contains no await. It stores the job for the click handlers, falls back to an empty
            /// list when job.tasks is null, and then rebinds all rows.
            /// </summary>
            public async Task UpdateJobTasks(Models.Job.Job job)
            {
                _Job = job;
                _JobTasks = new List<JobTask>();

                if(job.tasks != null)
                {
                    _JobTasks = job.tasks;
                }
                NotifyDataSetChanged();
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				return new JobTaskViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.JobTaskRow, parent, false));
			}

			public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
			{
				var viewHolder = holder as JobTaskViewHolder;
                var jobTask = _JobTasks[position];

                if (viewHolder == null)
					return;

                viewHolder.NameTextView.Text = jobTask.type.GetDisplayName();
                viewHolder.StatusTextView.Text = jobTask.status.ToString();

                // A null images list counts as 0, giving "There are currently 0 photographs
                // captured for this task."
                int numImages = 0;
                if(jobTask.images != null)
                {
                    numImages = jobTask.images.Count;
                }
                viewHolder.BreakdownTextView.Text = "There are currently " + numImages + " photographs captured for this task.";

                // Completed tasks get no buttons; otherwise the action button reads "Start" for
                // Available and "Continue" for any other status.
                if (!jobTask.status.Equals(JobTaskStatus.Completed))
                {
                    var actionBtnText = "Continue";

                    if(jobTask.status.Equals(JobTaskStatus.Available))
                    {
                        actionBtnText = "Start";
                    }
                    viewHolder.ActionBtn.Text = actionBtnText;
                    viewHolder.ActionBtn.Visibility = Android.Views.ViewStates.Visible;
                    // Holders are recycled, so without this removal one click would fire the
                    // handlers of every task this row has shown.
                    if (viewHolder.ActionClickHandler != null)
                        viewHolder.ActionBtn.Click -= viewHolder.ActionClickHandler;
                    viewHolder.ActionClickHandler = (object sender, EventArgs e) => {
                        var intent = new Android.Content.Intent(viewHolder.JobTaskRow.Context, typeof(PropertyImageListActivity));
                        // The job and task ids travel as intent extras under keys read from string
                        // resources.
                        intent.PutExtra(viewHolder.JobTaskRow.Context.Resources.GetString(Resource.String.jobIdPassKey), _Job.tmpID);
                        intent.PutExtra(viewHolder.JobTaskRow.Context.Resources.GetString(Resource.String.jobTaskIdPassKey), jobTask.tmpID);
                       
                        // Status is checked at click time, so only a task still Available is
                        // started before the image list opens; any other task just opens the list.
                        if (JobTaskStatus.Available.Equals(jobTask.status))
                        {
                            _JobService.StartTask(_Job.tmpID, jobTask.tmpID);
                        }

                        viewHolder.JobTaskRow.Context.StartActivity(intent);
                    };
                    viewHolder.ActionBtn.Click += viewHolder.ActionClickHandler;

                    //Hide the buttons until job choosen
                    if (jobTask.IsCompletable())
                    {
                        // Shown only when IsCompletable reports true; otherwise the button is
                        // removed from the layout.
                        viewHolder.CompleteActionBtn.Visibility = Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        viewHolder.CompleteActionBtn.Visibility = Android.Views.ViewStates.Gone;
                    }

                    if (viewHolder.CompleteClickHandler != null)
                        viewHolder.CompleteActionBtn.Click -= viewHolder.CompleteClickHandler;
                    viewHolder.CompleteClickHandler = (object sender, EventArgs e) => {
                        // The row's context is cast to an Activity so the dialog can be built on
                        // it and IsDestroyed can be checked.
                        var activity = ((Android.App.Activity)viewHolder.JobTaskRow.Context);
                        if (!activity.IsDestroyed)
                        {
                            var alert = new Android.App.AlertDialog.Builder(activity);
                            alert.SetTitle("Are you sure?");
                            alert.SetMessage("Are you sure you have finished this task?");
                            alert.SetPositiveButton("Finish", async (senderAlert, args) =>
                            {
                                
                                // CompleteTask returns the updated job, and that job decides what
                                // happens next.
                                var complededJob = await _JobService.CompleteTask(_Job.tmpID, jobTask.tmpID);

                                // When the whole job is finished the user is taken to
                                // JobsActivity. Otherwise only this row's buttons are hidden, and
                                // the captured task is replaced by the updated copy from the
                                // returned job, so later clicks see its new status.
                                if (complededJob.IsCompleted())
                                {
                                    viewHolder.JobTaskRow.Context.StartActivity(new Android.Content.Intent(viewHolder.JobTaskRow.Context, typeof(Activities.JobsActivity)));
                                }
                                else 
                                {
                                    viewHolder.ActionBtn.Visibility = Android.Views.ViewStates.Gone;
                                    viewHolder.CompleteActionBtn.Visibility = Android.Views.ViewStates.Gone;
                                    jobTask = complededJob.GetJobTask(jobTask.id);
                                }
                            });
                            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                            {
                                // Do nothing
                            });

                            // Show is posted with RunOnUiThread so the dialog appears on the UI
                            // thread.
                            activity.RunOnUiThread(() =>
                            {
                                //Run on Ui Thread
                                alert.Show();
                            });
                        }
                    };
                    viewHolder.CompleteActionBtn.Click += viewHolder.CompleteClickHandler;
                }
                else
                {
                    // Completed tasks have both buttons removed from the layout.
                    viewHolder.ActionBtn.Visibility = Android.Views.ViewStates.Gone;
                    viewHolder.CompleteActionBtn.Visibility = Android.Views.ViewStates.Gone;
                }
                // Tag records the position this row was last bound to.
                viewHolder.JobTaskRow.Tag = position;
			}

			public override int ItemCount
			{
				get { return _JobTasks.Count; }
			}

        }
    }
}
