/*
 * Links a hotspot to another photo of the same task: it receives the job, task and image tmpIDs
 * and the hotspot as JSON, lists the task's other photos, and on a tap saves the hotspot (name and
 * linked photo) through IJobService.SaveHotspotToImage and closes; Edit360PhotoActivity reloads the
 * image on resume.
 */
using System.Collections.Generic;
using System.Linq;
using Acquaint.Models;
using Acquaint.Models.Job.Image.Hotspot;
using Acquaint.Native.Droid.WebServices;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;

namespace Acquaint.Native.Droid.Activities.VirtualTour
{
    [Activity]
    public class PhotoHotspotActivity : AppCompatActivity
    {
        private string _JobTmpId;
        private string _JobTaskTmpId;
        private string _ImageTmpId;
        private Hotspot _Hotspot;
        private EditText _NameField;
        /// <summary>
        /// Created once with the activity and reused on every resume.
        /// </summary>
        private readonly PhotoAdapter _Adapter = new PhotoAdapter();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_photo_hotspot);
            _NameField = FindViewById<EditText>(Resource.Id.txtHotspotName);
            var list = FindViewById<RecyclerView>(Resource.Id.listPhotos);
            list.SetLayoutManager(new LinearLayoutManager(this));
            list.SetAdapter(_Adapter);
            // A tap on a row hands that row's photo to Save.
            _Adapter.Picked = Save;
        }

        protected override async void OnResume()
        {
            base.OnResume();
            // The extras are read on every resume, so each field reflects the intent that started
            // this activity.
            _JobTmpId = Intent.GetStringExtra(GetString(Resource.String.job_tmp_id_extra));
            _JobTaskTmpId = Intent.GetStringExtra(GetString(Resource.String.job_task_tmp_id_extra));
            _ImageTmpId = Intent.GetStringExtra(GetString(Resource.String.job_task_image_tmp_id_extra));
            // Each resume deserialises a fresh Hotspot from the JSON extra, replacing the object
            // from any earlier resume.
            _Hotspot = JsonConvert.DeserializeObject<Hotspot>(Intent.GetStringExtra(GetString(Resource.String.full_image_supplementary_information)));
            // The name is filled in only while the field is empty, so text the user typed survives
            // a pause and resume.
            if (string.IsNullOrEmpty(_NameField.Text))
            {
                _NameField.Text = _Hotspot.name;
            }
            var task = await ServiceLocator.Current.GetInstance<IJobService>().GetJobTask(_JobTmpId, _JobTaskTmpId);
            // A task with no image list gives an empty list, and the photo the hotspot sits on is
            // excluded so a hotspot cannot link to its own photo.
            _Adapter.Photos = (task.images ?? new List<JobImage>()).Where(i => i.tmpID != _ImageTmpId).ToList();
            // A full refresh, since the whole list has been replaced.
            _Adapter.NotifyDataSetChanged();
        }

        private async void Save(JobImage linked)
        {
            _Hotspot.linkedPhotoTmpID = linked.tmpID;
            // A blank name field takes the linked photo's name: with the field holding "  " and
            // the photo named "Kitchen", the hotspot is named "Kitchen".
            _Hotspot.name = string.IsNullOrWhiteSpace(_NameField.Text) ? linked.name : _NameField.Text;
            await ServiceLocator.Current.GetInstance<IJobService>().SaveHotspotToImage(_JobTmpId, _JobTaskTmpId, _ImageTmpId, _Hotspot);
            // The screen closes only after the save has been awaited.
            Finish();
        }

        private class PhotoAdapter : RecyclerView.Adapter
        {
            /// <summary>
            /// Replaced as a whole in OnResume, followed by NotifyDataSetChanged.
            /// </summary>
            public List<JobImage> Photos = new List<JobImage>();
            public System.Action<JobImage> Picked;

            public override int ItemCount
            {
                get
                {
                    return Photos.Count;
                }
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                return new Holder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.PhotoHotspotRow, parent, false), this);
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var h = (Holder)holder;
                h.Photo = Photos[position];
                // A photo without a name is listed by its tmpID.
                h.ItemView.FindViewById<TextView>(Resource.Id.txtPhotoName).Text = h.Photo.name ?? h.Photo.tmpID;
            }

            private class Holder : RecyclerView.ViewHolder
            {
                /// <summary>
                /// Set on every bind, so a recycled holder reports the photo its row shows now.
                /// </summary>
                public JobImage Photo;

                public Holder(View itemView, PhotoAdapter adapter) : base(itemView)
                {
                    // The handler is attached once per holder and reads Photo at click time, not
                    // at creation time.
                    itemView.Click += (s, e) => adapter.Picked(Photo);
                }
            }
        }
    }
}
