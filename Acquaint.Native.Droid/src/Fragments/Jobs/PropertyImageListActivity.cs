/*
 * Lists a job task's photos and lets the user capture, edit or delete them. The job and task ids
 * come from the extras of the intent that started the activity. They are read on each OnResume and
 * passed on to the capture, edit and job detail screens under the same resource-string keys.
 * OnResume asks the adapter to load the task through the IJobService it gets from the
 * ServiceLocator, then switches between the empty and data containers. Each row's edit button
 * opens the editor with the image id. Its delete button asks for confirmation, deletes the image
 * through the service and reloads the list.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using ImageService = FFImageLoading.ImageService;
using static Android.Support.V7.Widget.RecyclerView;
using System.Threading.Tasks;
using Acquaint.Models.Job;
using Microsoft.Practices.ServiceLocation;
using Acquaint.Native.Droid.WebServices;
using Acquaint.Native.Droid.Fragments.Jobs;
using Acquaint.Data;
using Acquaint.Models;
using System.Collections.Generic;
using Acquaint.Util;
using System.Linq;

namespace Acquaint.Native.Droid.Fragments.Jobs
{
    using Settings = Acquaint.Util.Settings;
    [Activity]
    public class PropertyImageListActivity : AppCompatActivity
    {
        PropertyImagesCollectionAdapter _Adapter;
        
        RelativeLayout _EmptyLayout;
        FrameLayout _ImagesLayout;
        Button _NewPhotoButton;

        IJobService _JobService;

        /// <summary>
        /// Null until the first OnResume reads them from the Intent; the capture and up-navigation
        /// intents forward whatever values they hold.
        /// </summary>
        string _JobTmpId;
        string _JobTaskTmpId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The adapter keeps this activity to build dialogs and start activities from row
            // buttons.
            _Adapter = new PropertyImagesCollectionAdapter(this);
            var layoutManager = new Android.Support.V7.Widget.LinearLayoutManager(this);

            SetContentView(Resource.Layout.activity_job_image_list);

            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            // Lets the window draw the system bar backgrounds itself.
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            // Sets the activity title and the toolbar title to the same text.
            Title = SupportActionBar.Title = "Property Photos";
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            _EmptyLayout = (RelativeLayout)this.FindViewById(Resource.Id.container_empty);
            _ImagesLayout = (FrameLayout)this.FindViewById(Resource.Id.container_with_data);
            RecyclerView recyclerView = (RecyclerView)this.FindViewById(Resource.Id.grid_job_image);

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.SetAdapter(_Adapter);

            _NewPhotoButton = (Button)this.FindViewById(Resource.Id.fab_new_photo);
            _NewPhotoButton.Click += NewPhotograph;
        }

        /// <summary>
        /// Guards the check-then-disable of the new-photo button so only one click proceeds to
        /// launch the capture screen.
        /// </summary>
        private object newPhotoBtnLock = new object();

        private void NewPhotograph(object sender, EventArgs e)
        {
            // A click that finds the button already disabled returns at once; otherwise the button
            // is disabled before the intent is built.
            lock (newPhotoBtnLock)
            {
                if(!_NewPhotoButton.Enabled)
                {
                    return;
                }

                _NewPhotoButton.Enabled = false;
            }

            try
            {
                // The capture screen receives the job and task ids under the resource-string keys
                // that this activity reads back in OnResume.
                Intent intent = new Intent(this, typeof(Activities.VirtualTour.Capture360PhotoActivity));
                intent.PutExtra(this.Resources.GetString(Resource.String.intent_param_job_tmp_id), _JobTmpId);
                intent.PutExtra(this.Resources.GetString(Resource.String.intent_param_job_task_tmp_id), _JobTaskTmpId);
                this.StartActivity(intent);
            }
            finally
            {
                // Runs even if building or starting the intent throws; StartActivity does not wait
                // for the capture screen, so the button is enabled again straight away.
                lock (newPhotoBtnLock)
                {
                    _NewPhotoButton.Enabled = true;
                }
            }
        }

        private void updateLayouts()
        {
            // The adapter never leaves this list null, so the count is always safe to read.
            if (_Adapter.JobPhotographs.Count == 0)
            {
                _EmptyLayout.Visibility = ViewStates.Visible;
                _ImagesLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                _EmptyLayout.Visibility = ViewStates.Gone;
                _ImagesLayout.Visibility = ViewStates.Visible;
            }
        }

        protected override async void OnResume()
        {
            base.OnResume();
            updateLayouts();
                                    
            // Read on every resume from the activity's Intent, so the ids are set before the load
            // below and before any button can forward them.
            this._JobTmpId = this.Intent.GetStringExtra(GetString(Resource.String.intent_param_job_tmp_id));
            this._JobTaskTmpId = this.Intent.GetStringExtra(GetString(Resource.String.intent_param_job_task_tmp_id));
            await LoadPropertyImages(_JobTmpId, _JobTaskTmpId);                        
        }

        private async Task LoadPropertyImages(string jobTmpId, string jobTaskTmpId)
        {
            try
            {
                // Any exception from the service is shown in a toast, and the visibility set before
                // the load stays in place.
                await _Adapter.LoadPropertyImages(jobTmpId, jobTaskTmpId);
                updateLayouts();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, "Could not load the photos: " + ex.Message, ToastLength.Short).Show();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item != null)
            {
                switch (item.ItemId)
                {
                    // The up arrow enabled in OnCreate opens the job detail screen with the
                    // current ids, then the base handler still runs.
                    case Android.Resource.Id.Home:
                        this.StartActivity(GetJobDetailIntent());
                        break;
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        private Intent GetJobDetailIntent()
        {
            Intent intent = new Intent(this, typeof(Activities.JobDetailActivity));
            intent.PutExtra(this.Resources.GetString(Resource.String.intent_param_job_tmp_id), _JobTmpId);
            intent.PutExtra(this.Resources.GetString(Resource.String.intent_param_job_task_tmp_id), _JobTaskTmpId);
            return intent;
        }

        public class PropertyImagesCollectionAdapter : RecyclerView.Adapter
        {
            PropertyImageListActivity _Activity;

            IJobService _JobService;
            /// <summary>
            /// Set by LoadPropertyImages and used by the edit and delete handlers to identify the
            /// job and task.
            /// </summary>
            string _JobTmpId;
            JobTask _JobTask;

            public List<JobImage> JobPhotographs { get; private set; }

            public PropertyImagesCollectionAdapter(PropertyImageListActivity Activity)
            {
                _Activity = Activity;
                JobPhotographs = new List<JobImage>();
                SetJobService();
            }

            private void SetJobService()
            {
                // The service is resolved again on each load.
                _JobService = ServiceLocator.Current.GetInstance<IJobService>();
            }

            /// <summary>
            /// Fetches the task, takes its images list (null becomes an empty list), rebinds all
            /// rows and resets Settings.ClearImageCacheIsRequested.
            /// </summary>
            public async Task LoadPropertyImages(string jobTmpId, string jobTaskTmpId)
            {
                SetJobService();
                _JobTmpId = jobTmpId;
                _JobTask = await _JobService.GetJobTask(jobTmpId, jobTaskTmpId);
                JobPhotographs = _JobTask.images;

                if (JobPhotographs == null)
                {
                    JobPhotographs = new List<JobImage>();
                }

                NotifyDataSetChanged(); // May not be required, if the activity is having OnResume called again

                // Reset only after the list has loaded; an exception earlier leaves the flag as it
                // was.
                Settings.ClearImageCacheIsRequested = false;
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent,
                            int viewType)
            {
                var itemView = LayoutInflater.From(parent.Context).
                            Inflate(Resource.Layout.card_job_image, parent, false);

                return new PropertyImageViewHolder(itemView);
            }

            /// <summary>
            /// Guards the check-then-disable of DeleteButton in the delete click handler.
            /// </summary>
            object deletePhotoBtnLock = new object();

            /// <summary>
            /// Deletes by the image's tmpID and then reloads, so the list and positions come from
            /// the service: with three photos, position 1 deletes the second photo and the reload
            /// leaves two rows.
            /// </summary>
            public async Task Delete(string jobTmpId, string jobTaskTmpId, int position)
            {
                JobImage image = this.JobPhotographs[position];
                await _JobService.DeleteImageFromTask(jobTmpId, jobTaskTmpId, image.tmpID);
                await LoadPropertyImages(jobTmpId, jobTaskTmpId);
            }

            public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var viewHolder = holder as PropertyImageViewHolder;
                // Indexes the list before the holder type check, so position must be within
                // JobPhotographs.
                var propertyImage = this.JobPhotographs[position];

                if (viewHolder == null)
                {
                    return;
                }

                viewHolder.NameTextView.Text = propertyImage.name;
                viewHolder.PropertyImageRow.Tag = position;

                // The handler captures the position from this binding; Delete uses that index into
                // the list as it stands when confirmed. The previous binding's handlers are removed
                // first, so a rebound row fires only its current ones.
                viewHolder.DeleteButton.Click -= viewHolder.DeleteClick;
                viewHolder.DeleteClick = (sender, e) =>
                {
                    lock (deletePhotoBtnLock)
                    {
                        if (!viewHolder.DeleteButton.Enabled)
                        {
                            return;
                        }

                        viewHolder.DeleteButton.Enabled = false;
                    }

                    // Skips building the dialog once the activity is destroyed.
                    if (!_Activity.IsDestroyed)
                    {
                        var alert = new Android.App.AlertDialog.Builder(_Activity);
                        // The dialog cannot be dismissed by back or an outside tap, so only Delete
                        // or Cancel close it, and each of them re-enables the button.
                        alert.SetCancelable(false);
                        alert.SetTitle("Delete?");
                        alert.SetMessage("Are you sure you want to delete this photo?");
                        alert.SetPositiveButton("Delete", async (senderAlert, args) =>
                        {
                            // Uses the job id and task tmpID stored by the last
                            // LoadPropertyImages.
                            try
                            {
                                await Delete(_JobTmpId, _JobTask.tmpID, position);
                            }
                            catch (Exception ex)
                            {
                                Toast.MakeText(_Activity, "Could not delete the photo: " + ex.Message, ToastLength.Short).Show();
                            }
                            viewHolder.DeleteButton.Enabled = true;
                        });

                        alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                        {
                            viewHolder.DeleteButton.Enabled = true;
                        });

                        // Shows the dialog through the activity's UI thread.
                        _Activity.RunOnUiThread(() =>
                        {
                            alert.Show();
                        });
                    }
                };
                viewHolder.DeleteButton.Click += viewHolder.DeleteClick;

                viewHolder.EditButton.Click -= viewHolder.EditClick;
                viewHolder.EditClick = (sender, e) =>
                {
                    if (!_Activity.IsDestroyed)
                    {
                        // The editor receives the job id, the task id and the tapped image's
                        // tmpID.
                        Intent intent = new Intent(_Activity, typeof(Activities.VirtualTour.Edit360PhotoActivity));
                        intent.PutExtra(_Activity.Resources.GetString(Resource.String.intent_param_job_tmp_id), this._JobTmpId);
                        intent.PutExtra(_Activity.GetString(Resource.String.intent_param_job_task_tmp_id), _JobTask.tmpID);
                        intent.PutExtra(_Activity.Resources.GetString(Resource.String.intent_param_job_image_tmp_id), propertyImage.tmpID);
                        _Activity.StartActivity(intent);
                    }
                };
                viewHolder.EditButton.Click += viewHolder.EditClick;

                // Loads the stored thumbnail file when a path is present; otherwise it loads the
                // compiled "pendingimage" resource. Both show "loadingimage.gif" from the Zip
                // image source as a placeholder, and both pass load errors to an empty callback.
                if (!String.IsNullOrWhiteSpace(propertyImage.thumbnailAbsolutePathName)) 
                {
                    await ImageService.Instance.LoadFile(propertyImage.thumbnailAbsolutePathName)
                        .LoadingPlaceholder("loadingimage.gif", FFImageLoading.Work.ImageSource.Zip)
                        .Error(e =>
                        {
                        })
                        .IntoAsync(viewHolder.PhotographView);
                }
                else
                {
                    await ImageService.Instance.LoadCompiledResource("pendingimage")
                        .LoadingPlaceholder("loadingimage.gif", FFImageLoading.Work.ImageSource.Zip)
                        .Error(e =>
                        {
                        })
                        .IntoAsync(viewHolder.PhotographView);
                }
            }

            public override int ItemCount => JobPhotographs.Count;

            /// <summary>
            /// Looks up the title, thumbnail and two action buttons of a card once so binding can
            /// reuse them.
            /// </summary>
            public class PropertyImageViewHolder : RecyclerView.ViewHolder
            {
                public View PropertyImageRow { get; }
                public TextView NameTextView { get; }
                public FFImageLoading.Views.ImageViewAsync PhotographView { get; }
                public FloatingActionButton DeleteButton { get; }
                public FloatingActionButton EditButton { get; }
                public EventHandler DeleteClick { get; set; }
                public EventHandler EditClick { get; set; }

                public PropertyImageViewHolder(View itemView) : base(itemView)
                {
                    PropertyImageRow = itemView;

                    NameTextView = PropertyImageRow.FindViewById<TextView>(Resource.Id.title_image);
                    PhotographView = PropertyImageRow.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.photo_thumbnail);
                    DeleteButton = PropertyImageRow.FindViewById<FloatingActionButton>(Resource.Id.fab_delete);
                    EditButton = PropertyImageRow.FindViewById<FloatingActionButton>(Resource.Id.fab_edit);
                }
            }
        }
    }
}
