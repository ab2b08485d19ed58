/*
 * Shows one 360° job image for editing: its name field, a take/retake button, a save button, the
 * photo view that draws the hotspots, and a list of those hotspots. OnCreate only wires up views
 * and handlers. OnResume does the loading: it reads the job, task and image IDs from the intent,
 * fetches the task from the job service, picks out the image, and passes both to UpdateHotspots,
 * which feeds the nested adapter and switches between the list and the empty-state layout. Tapping
 * a hotspot in the photo, or a row's Edit button, opens PhotoHotspotActivity with the IDs and the
 * hotspot as JSON. Delete asks for confirmation, calls the job service and then refreshes through
 * UpdateHotspots.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Acquaint.Models.Job;
using Microsoft.Practices.ServiceLocation;
using Acquaint.Models;
using Acquaint.Native.Droid.WebServices;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using FFImageLoading;
using ImageService = FFImageLoading.ImageService;
using FFImageLoading.Work;
using FFImageLoading.Views;
using Android.Text.Method;
using Acquaint.Native.Droid.Views;
using Acquaint.Models.Job.Image.Hotspot;

namespace Acquaint.Native.Droid.Activities.VirtualTour
{
    [Activity]
    public class Edit360PhotoActivity : AppCompatActivity
    {
        View                    _MainLayout;
        HotspotImageView        _360PhotoView;
        IImageService           _ImageService;
        IJobService             _JobService;
        /// <summary>
        /// Both are null until OnResume's awaited fetch completes, and every handler below reads
        /// them.
        /// </summary>
        JobTask                 _JobTask;
        JobImage                _JobImage;
        /// <summary>
        /// Set from the intent extras on each OnResume and passed on to every screen this one
        /// opens.
        /// </summary>
        string                  _JobTmpId;
        string                  _JobTaskTmpId;
        string                  _JobTaskImageTmpID;
        EditText                _ConfirmPhotoNameField;
        Button                  _RetakeBtn;
        Button                  _SaveBtn;
        Bundle                  _SavedInstanceState;
        LinearLayout            _HotspotsLayout;
        LinearLayout            _NoHotspotsLayout;
        HotspotCollectionAdapter _Adapter;

        protected override void OnCreate(Bundle savedInstanceState) 
        {
            base.OnCreate(savedInstanceState);
            _SavedInstanceState = savedInstanceState;

            // The inflated root is kept because OnResume binds the name field through it rather
            // than through the activity.
            _MainLayout = LayoutInflater.Inflate(Resource.Layout.Edit360Photo, null);
            SetContentView(_MainLayout);
     
            _360PhotoView = FindViewById<HotspotImageView>(Resource.Id._360Photo);
            _360PhotoView.addHotspotClickListener(new EditHotspotListener(this));
            
            _HotspotsLayout = FindViewById<LinearLayout>(Resource.Id.Hotspots);
            _NoHotspotsLayout = FindViewById<LinearLayout>(Resource.Id.NoHotspots);
            // The adapter starts with no data and gets its task and image only when OnResume calls
            // UpdateHotspots.
            _Adapter = new HotspotCollectionAdapter(this);
            
            var HotspotCollection = (RecyclerView)_MainLayout.FindViewById(Resource.Id.HotspotCollection);
            HotspotCollection.SetLayoutManager(new LinearLayoutManager(this));
            HotspotCollection.SetAdapter(_Adapter);
            
            _RetakeBtn              = FindViewById<Button>(Resource.Id.RetakeBtn);
            _RetakeBtn.Click        += RetakePhoto;

            _SaveBtn                = FindViewById<Button>(Resource.Id.SaveBtn);
            _SaveBtn.Click          += SavePhoto;

            var toolbar             = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            Title = SupportActionBar.Title = "Edit Photograph";
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
		}

        /// <summary>
        /// Refreshes everything that depends on the image's hotspots: the adapter's data, the photo
        /// view's drawn hotspots and which of the two layouts is visible. The adapter uses the
        /// stored IDs, so OnResume must set them before calling this.
        /// </summary>
        public void UpdateHotspots(JobTask jobTask, JobImage jobImage)
        {
            _Adapter.UpdateHotspots(_JobTmpId, _JobTaskTmpId, jobTask, jobImage);
            _360PhotoView.setImage(jobImage);
            // A null hotspot list and an empty one both count as "no hotspots", which matches the
            // adapter's ItemCount of 0.
            if (jobImage.hotspots == null || jobImage.hotspots.Count == 0)
            {
                _HotspotsLayout.Visibility = ViewStates.Gone;
                _NoHotspotsLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                _HotspotsLayout.Visibility = ViewStates.Visible;
                _NoHotspotsLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// This runs on the first show and again after returning from the capture or hotspot
        /// screens, so the task and image are fetched fresh each time instead of once in OnCreate.
        /// </summary>
        protected async override void OnResume() 
        {
            base.OnResume();

            _JobTmpId               = Intent.GetStringExtra(GetString(Resource.String.job_tmp_id_extra));
            _JobTaskTmpId           = Intent.GetStringExtra(GetString(Resource.String.job_task_tmp_id_extra));
            _JobTaskImageTmpID      = Intent.GetStringExtra(GetString(Resource.String.job_task_image_tmp_id_extra));
            
            _ImageService 			= ServiceLocator.Current.GetInstance<IImageService>();
            _JobService 			= ServiceLocator.Current.GetInstance<IJobService>();
            
            _JobTask                = await _JobService.GetJobTask(_JobTmpId, _JobTaskTmpId);
            
            // The loop runs from the last index down to 0 and assigns on every match. If several
            // images share the ID, the one at the lowest index is kept; for matches at 4 and 1,
            // index 1 wins.
            _JobImage = null;
            for(int i = _JobTask.images.Count - 1; i >=0 ; i--){
                if (_JobTask.images[i].tmpID.Equals(_JobTaskImageTmpID))
                {
                    _JobImage = _JobTask.images[i];
                }
            }
            // A retake replaces the image under a new tmpID, so this screen, left open for the
            // replaced one, closes instead of editing and saving it again.
            if (_JobImage == null)
            {
                Finish();
                return;
            }

            _ConfirmPhotoNameField           = _MainLayout.InflateAndBindEditText(Resource.Id.ConfirmPhotoNameField, _JobImage.name);
            // An image with no thumbnail path gets the "TAKE PHOTO" label instead of "RETAKE
            // PHOTO".
            if (string.IsNullOrEmpty(_JobImage.thumbnailAbsolutePathName))
            {
                _RetakeBtn.Text = "TAKE PHOTO";
            }
            else 
            {
                _RetakeBtn.Text = "RETAKE PHOTO";
            }
            _360PhotoView.setImage(_JobImage);

            UpdateHotspots(_JobTask, _JobImage);
        }

        /// <summary>
        /// Opens the capture screen for this same job, task and image, so the new capture is tied
        /// to the current image's tmpID. The button is re-enabled before StartActivity, so it stays
        /// disabled only while the intent is built.
        /// </summary>
        void RetakePhoto(object sender, EventArgs e)
        {
            _RetakeBtn.Enabled = false;
            var cameraIntent  = new Intent(this, typeof(Capture360PhotoActivity));
            cameraIntent.PutExtra(Resources.GetString(Resource.String.job_tmp_id_extra), _JobTmpId);
            cameraIntent.PutExtra(Resources.GetString(Resource.String.job_task_tmp_id_extra), _JobTaskTmpId);
            cameraIntent.PutExtra(Resources.GetString(Resource.String.job_task_image_tmp_id_extra), _JobImage.tmpID);
            _RetakeBtn.Enabled = true;
            StartActivity(cameraIntent);
        }

        /// <summary>
        /// The save button stays disabled while validation runs. On failure it is re-enabled and
        /// nothing is saved. On success the typed name is copied into the image before the job
        /// service is called.
        /// </summary>
        void SavePhoto(object sender, EventArgs e)
        {
            _SaveBtn.Enabled = false;
            if (!Validate()) 
            {
                _SaveBtn.Enabled = true;
                return;
            }
            
            _JobImage.name             = _ConfirmPhotoNameField.Text;

            
            // The returned task is not awaited, so the move to the image list below starts without
            // waiting for the save's result or checking it.
            _JobService.SaveImageToTask(_JobTmpId, _JobTaskTmpId, _JobImage, null); // Doing this async

            _SaveBtn.Enabled           = true;

            // The image list receives only the job and task IDs.
            StartActivity(GetPropertyImageListIntent());
        }

        /// <summary>
        /// A name that is empty or only whitespace fails. The field's hint turns red as the sole
        /// feedback, and the colour is not reset on a later successful check.
        /// </summary>
        bool Validate()
        {
            var valid = true;
            if (string.IsNullOrWhiteSpace(_ConfirmPhotoNameField.Text))
            {
                valid = false;
                _ConfirmPhotoNameField.SetHintTextColor(Android.Graphics.Color.Red);
            }
            return valid;
        }

        
        Intent GetPropertyImageListIntent()
        {
            var PropertyImageListIntent = new Intent(this, typeof(Fragments.Jobs.PropertyImageListActivity));
            PropertyImageListIntent.PutExtra(Resources.GetString(Resource.String.job_tmp_id_extra), _JobTmpId);
            PropertyImageListIntent.PutExtra(Resources.GetString(Resource.String.job_task_tmp_id_extra), _JobTaskTmpId);
            return PropertyImageListIntent;
        }

        /// <summary>
        /// Called by the photo view when a drawn hotspot is tapped. It reads the outer activity's
        /// current IDs at tap time, so the values from the latest OnResume are used.
        /// </summary>
        internal class EditHotspotListener : HotspotImageView.HotspotClickListener
        {
            private Edit360PhotoActivity context;

            public EditHotspotListener(Edit360PhotoActivity context)
            {
                this.context = context;
            }

            public void Clicked(Hotspot hotspot)
            {
                var photoHotspotIntent = new Intent(context, typeof(PhotoHotspotActivity));
                photoHotspotIntent.PutExtra(context.Resources.GetString(Resource.String.job_tmp_id_extra), context._JobTmpId);
                photoHotspotIntent.PutExtra(context.Resources.GetString(Resource.String.job_task_tmp_id_extra), context._JobTaskTmpId);
                // This is the ID from the intent. The adapter's Edit button sends the matched
                // image's tmpID instead, and both are equal once OnResume has found the image.
                photoHotspotIntent.PutExtra(context.Resources.GetString(Resource.String.job_task_image_tmp_id_extra), context._JobTaskImageTmpID);
                // The hotspot goes across as a JSON string, so PhotoHotspotActivity receives a
                // copy, not the object held here.
                photoHotspotIntent.PutExtra(context.Resources.GetString(Resource.String.full_image_supplementary_information), Newtonsoft.Json.JsonConvert.SerializeObject(hotspot));
                context.StartActivity(photoHotspotIntent);
            }
        }
        
        /// <summary>
        /// Looks up a row's child views once when it is created, so rebinding a recycled row does
        /// not search the view tree again.
        /// </summary>
        internal class HotspotViewHolder : RecyclerView.ViewHolder
        {
            public View HotspotRow { get; }
            public TextView NameTextView { get; }
            public ImageViewAsync ImageView { get; }
            public Button EditActionBtn { get; }
            public Button DeleteActionBtn { get; }
            /// <summary>
            /// The click handlers of the latest bind, removed before a rebind attaches new ones.
            /// </summary>
            public EventHandler EditClick { get; set; }
            public EventHandler DeleteClick { get; set; }
            
            public HotspotViewHolder(View itemView) : base(itemView) {
                HotspotRow = itemView;
                NameTextView = HotspotRow.FindViewById<TextView>(Resource.Id.Name);
                ImageView = HotspotRow.FindViewById<ImageViewAsync>(Resource.Id.JobImage);
                EditActionBtn = HotspotRow.FindViewById<Button>(Resource.Id.EditActionBtn);
                DeleteActionBtn = HotspotRow.FindViewById<Button>(Resource.Id.DeleteActionBtn);
            }
        }

        /// <summary>
        /// Binds each hotspot of the current image to a row showing its name, the linked photo's
        /// thumbnail and Edit and Delete buttons. Data arrives only through UpdateHotspots.
        /// </summary>
        internal class HotspotCollectionAdapter : RecyclerView.Adapter {

            private Edit360PhotoActivity _Activity;
            public string _JobTmpId;
            public string _JobTaskTmpId;
            public JobTask _JobTask;
            public JobImage _JobImage;
            public List<Hotspot> _Hotspots { get; private set; }

            public HotspotCollectionAdapter(Edit360PhotoActivity activity){
                _Hotspots = new List<Hotspot>();
                _Activity = activity;
            }

            /// <summary>
            /// When the image's hotspot list is null, the previous _Hotspots list is kept.
            /// ItemCount reads _JobImage.hotspots, though, so it returns 0 and the stale list is
            /// never indexed.
            /// </summary>
            public void UpdateHotspots(string jobTmpId, string jobTaskTmpId, JobTask jobTask, JobImage jobImage){
                _JobTmpId = jobTmpId;
                _JobTaskTmpId = jobTaskTmpId;
                _JobTask = jobTask;
                if(jobImage.hotspots != null){
                    _Hotspots = jobImage.hotspots;
                }
                _JobImage =  jobImage;

                NotifyDataSetChanged();
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // attachToRoot is false because RecyclerView adds the row to the parent itself.
                return new HotspotViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Hotspot, parent, false));
            }

            /// <summary>
            /// The method is async void, so RecyclerView does not wait for it. The thumbnail load
            /// is awaited inside, and everything after it runs only once that load finishes.
            /// </summary>
            public override async void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {   
                var viewHolder = holder as HotspotViewHolder;
                // The hotspot is read before the type check. Because _Hotspots and
                // _JobImage.hotspots are the same list whenever the count is non-zero, position is
                // always in range.
                var hotspot = _Hotspots[position];

                if (viewHolder == null)
                {
                    return;
                }
                
                viewHolder.NameTextView.Text = hotspot.name;
                // The thumbnail shown is that of the photo this hotspot links to, looked up in the
                // task by linkedPhotoTmpID, not this image's own thumbnail.
                var _LinkedImage = _JobTask.GetJobImage(hotspot.linkedPhotoTmpID);
                // A blank thumbnail path shows the "pendingimage" resource instead. Load errors in
                // either branch are swallowed by the empty Error callbacks.
                if (!string.IsNullOrWhiteSpace(_LinkedImage.thumbnailAbsolutePathName))
                {
                    await ImageService.Instance.LoadFile(_LinkedImage.thumbnailAbsolutePathName)
                        .LoadingPlaceholder("loadingimage.gif", ImageSource.CompiledResource)
                        .Error((e) => { })
                            .IntoAsync(viewHolder.ImageView);
                } 
                else 
                {
                    await ImageService.Instance.LoadCompiledResource("pendingimage")
                        .LoadingPlaceholder("loadingimage.gif", ImageSource.CompiledResource)
                        .Error((e) => { })
                            .IntoAsync(viewHolder.ImageView);
                }
                
                // The handlers close over this bind's hotspot, so each click acts on the hotspot
                // bound at that moment. They are attached only after the awaited image load above
                // has finished, and replace those of the row's previous bind.
                viewHolder.EditActionBtn.Click          -= viewHolder.EditClick;
                viewHolder.DeleteActionBtn.Click        -= viewHolder.DeleteClick;
                viewHolder.EditClick                    = (sender, e) => {
                    // A click that arrives after the activity is destroyed does nothing, which
                    // avoids starting an activity or showing a dialog from a dead context.
                    if (!_Activity.IsDestroyed)
                    {
                        var photoHotspotIntent = new Intent(_Activity, typeof(PhotoHotspotActivity));
                        photoHotspotIntent.PutExtra(_Activity.Resources.GetString(Resource.String.job_tmp_id_extra), _JobTmpId);
                        photoHotspotIntent.PutExtra(_Activity.Resources.GetString(Resource.String.job_task_tmp_id_extra), _JobTaskTmpId);
                        photoHotspotIntent.PutExtra(_Activity.Resources.GetString(Resource.String.job_task_image_tmp_id_extra), _JobImage.tmpID);
                        photoHotspotIntent.PutExtra(_Activity.Resources.GetString(Resource.String.full_image_supplementary_information), Newtonsoft.Json.JsonConvert.SerializeObject(hotspot));
                        _Activity.StartActivity(photoHotspotIntent);
                    }
                };
                viewHolder.DeleteClick                  = (sender, e) => {
                    if (!_Activity.IsDestroyed)
                    {
                        var alert = new Android.App.AlertDialog.Builder(_Activity);
                        alert.SetTitle("Delete?");
                        alert.SetMessage("Are you sure you want to delete this hotspot?");
                        // The confirm handler deletes the hotspot by its tmpID through a freshly
                        // resolved job service, then calls UpdateHotspots with the same held task
                        // and image objects to refresh the list, photo and empty-state layout.
                        alert.SetPositiveButton("Delete", async (senderAlert, args) => { 
                            await ServiceLocator.Current.GetInstance<IJobService>().DeleteHotspotFromImage(_JobTmpId , _JobTaskTmpId ,_JobImage.tmpID, hotspot.tmpID);
                            _Activity.UpdateHotspots(_JobTask, _JobImage);
                        });

                        alert.SetNegativeButton("Cancel", (senderAlert, args) => { });
                        
                        // The dialog is shown through RunOnUiThread so that Show runs on the UI
                        // thread.
                        _Activity.RunOnUiThread(() => { 
                            alert.Show();
                        });
                    }
                };
                viewHolder.EditActionBtn.Click          += viewHolder.EditClick;
                viewHolder.DeleteActionBtn.Click        += viewHolder.DeleteClick;

                // The row's Tag records its bound position.
                viewHolder.HotspotRow.Tag = position;
            }

            public override int ItemCount {
                get
                {
                    return GetItemCount();
                }
            }

            /// <summary>
            /// No image yet, before OnResume's fetch completes, or a null hotspot list counts as
            /// zero rows, which keeps the binding above from indexing a stale list.
            /// </summary>
            int GetItemCount(){
                if (_JobImage == null || _JobImage.hotspots == null)
                {
                    return 0;
                }
                return _JobImage.hotspots.Count;
            }
        }
    }
}
