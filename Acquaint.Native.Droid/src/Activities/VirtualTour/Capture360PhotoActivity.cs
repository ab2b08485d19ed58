/*
 * Connects to a 360-degree camera through a located camera service, shows its MJPEG live preview,
 * and lets the user adjust exposure compensation with a seek bar and capture a photo. On each
 * resume the job, task and image ids are read from the intent, the services are resolved and a
 * connection attempt starts on a background task; the connect button repeats that attempt.
 * Capturing hands a nested listener to the camera service. When the camera reports completion, the
 * listener downloads the image with its roll, pitch and yaw, saves it, attaches it to the job task
 * and opens the edit screen. The activity and the listener share the photo progress dialog and the
 * stream view.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

using Com.Obvavel.V2.Network;
using Com.Obvavel.V2.View;

using Acquaint.Common.Droid.Camera;
using Acquaint.Models;
using Acquaint.Native.Droid.Fragments.Jobs;
using Acquaint.Native.Droid.WebServices;
using Microsoft.Practices.ServiceLocation;
using System.IO;
using Acquaint.Native.Droid.Activities;

namespace Acquaint.Native.Droid.Activities.VirtualTour
{
    /// <summary>
    /// Screen state is kept in fields because background tasks and the capture listener call back
    /// into the activity after the starting method has returned.
    /// </summary>
    [Activity]
    public class Capture360PhotoActivity : AppCompatActivity
    {
        /// <summary>
        /// Seek bar progress is used directly as an index into this table, so progress 0 selects
        /// -2.0, 6 selects 0.0 and 12 selects 2.0; the bar's maximum has to stay at 12 for every
        /// position to stay in range.
        /// </summary>
        private static double[] EXPOSURE_COMPENSATION_VALUES =
            new double[] { -2.0, -1.7, -1.3, -1.0, -0.7, -0.3, 0.0, 0.3, 0.7, 1.0, 1.3, 1.7, 2.0 };

        private View _MainLayout;
        private LinearLayout _ConnectedLayout;
        private MJpegView _CameraStreamView;
        private SeekBar _ExposureCompensationSeekBar;
        private Button _CaptureBtn;
        private LinearLayout _UnableToConnectLayout;
        private Button _ConnectBtn;
        private Bundle _SavedInstanceState;
        private IObvavelCameraWrapperService _ObvavelCameraService;
        private IJobService _JobService;
        private IImageService _ImageService;
        /// <summary>
        /// A new dialog is created on each connection attempt; the dismiss helper tolerates this
        /// being null before the first attempt.
        /// </summary>
        private ProgressDialog _CameraConnectionProgress;
        /// <summary>
        /// Shared with the capture listener: created when capture starts, relabelled for download
        /// and save, then dismissed when the listener finishes or reports an error.
        /// </summary>
        private ProgressDialog _PhotoProgress;
        private ProgressDialog _ExposureCompensationProgress;

        /// <summary>
        /// Read from the launching intent on every resume; a non-blank image id changes where the
        /// Up button goes and is passed on when the photo is saved.
        /// </summary>
        private string _JobTmpId;
        private string _JobTaskTmpId;
        private string _TmpImageId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _SavedInstanceState = savedInstanceState;

            _MainLayout = LayoutInflater.Inflate(Resource.Layout.fenlaria_capture_360_photo_activity, null);
            SetContentView(_MainLayout);

            _CaptureBtn = FindViewById<Button>(Resource.Id.btn_take_picture);
            _CaptureBtn.Click += CapturePhoto;

            _ConnectedLayout = FindViewById<LinearLayout>(Resource.Id.layout_connected);
            _CameraStreamView = FindViewById<MJpegView>(Resource.Id.cameraStreamView);
            _ExposureCompensationSeekBar = FindViewById<SeekBar>(Resource.Id.ev_seek_bar);
            // Only user drags reach the camera, so the programmatic SetProgress during connection
            // does not send the value back. The bar is disabled while the call runs so moves
            // cannot pile up, and finally re-enables it and closes the spinner even if the call
            // throws.
            _ExposureCompensationSeekBar.ProgressChanged += async (object sender, SeekBar.ProgressChangedEventArgs e) =>
            {
                if (e.FromUser)
                {
                    _ExposureCompensationSeekBar.Enabled = false;
                    ShowExposureCompensationProgress();

                    try
                    {
                        // The camera call runs on a pool thread so the UI thread is not blocked
                        // while the camera answers.
                        await Task.Run(() => { _ObvavelCameraService.SetExposureCompensation(EXPOSURE_COMPENSATION_VALUES[e.Progress]); });
                    }
                    finally
                    {
                        _ExposureCompensationSeekBar.Enabled = true;
                        RunOnUiThread(() => { _ExposureCompensationProgress.Dismiss(); });
                    }
                }
            };
            _ConnectBtn = FindViewById<Button>(Resource.Id.btn_connect);
            // The button stays disabled for the whole attempt, including the live stream request,
            // so attempts cannot overlap.
            _ConnectBtn.Click += async delegate
            {
                _ConnectBtn.Enabled = false;
                await ConnectToCameraStream();
                _ConnectBtn.Enabled = true;
            };
            _UnableToConnectLayout = FindViewById<LinearLayout>(Resource.Id.layout_unable_to_connect);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            this.Title = SupportActionBar.Title = "Capture Photograph";

            this.Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
        }

        private void ShowExposureCompensationProgress()
        {
            _ExposureCompensationProgress = new ProgressDialog(this);
            _ExposureCompensationProgress.Indeterminate = true;
            _ExposureCompensationProgress.SetProgressStyle(ProgressDialogStyle.Spinner);
            _ExposureCompensationProgress.SetMessage("Updating exposure compensation. Please wait...");
            _ExposureCompensationProgress.SetCancelable(false);
            _ExposureCompensationProgress.Show();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Read in OnResume rather than OnCreate, so the values always come from the intent the
            // activity currently holds.
            _JobTmpId = this.Intent.GetStringExtra(this.GetString(Resource.String.JobTmpIdExtra));
            _JobTaskTmpId = this.Intent.GetStringExtra(this.GetString(Resource.String.JobTaskTmpIdExtra));
            _TmpImageId = this.Intent.GetStringExtra(this.GetString(Resource.String.TmpImageIdExtra));

            // The services are resolved before the connection task below uses them; the seek bar
            // and capture handlers also depend on a resume having set them.
            _ImageService = ServiceLocator.Current.GetInstance<IImageService>();
            _JobService = ServiceLocator.Current.GetInstance<IJobService>();
            _ObvavelCameraService = ServiceLocator.Current.GetInstance<IObvavelCameraWrapperService>();

            // This task is not awaited and runs on a pool thread, which is why
            // ConnectToCameraStream posts its layout and dialog changes with RunOnUiThread.
            Task.Run(() =>
            {
                // Show Prompt to user connection is in process.
                return ConnectToCameraStream();
            });
        }

        /// <summary>
        /// Pause and stop both close the connect spinner and stop the preview, so both are shut
        /// down whichever of the two callbacks runs.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            DismissCameraConnectionProgress();
            _CameraStreamView.StopPlay();
        }

        protected override void OnStop()
        {
            base.OnStop();
            DismissCameraConnectionProgress();
            _CameraStreamView.StopPlay();
        }

        /// <summary>
        /// The spinner is created here on the UI thread; the listener later relabels and dismisses
        /// it from its callbacks.
        /// </summary>
        private void CapturePhoto(object sender, EventArgs e)
        {
            _CaptureBtn.Enabled = false;
            ShowCapturingPhotoProgress();

            // A plain thread blocks on the camera call with Wait, keeping the UI thread free while
            // the listener waits for object-id, completion and error callbacks from the camera
            // library.
            new System.Threading.Thread(delegate()
            {
                // The listener receives the ids and services as they are at click time.
                TakePictureListener takePictureListener = new TakePictureListener(this, _CameraStreamView, _JobTmpId, _JobTaskTmpId, _TmpImageId,
                    _ObvavelCameraService, _JobService, _ImageService);
                Task.Run(() => _ObvavelCameraService.TakePicture(takePictureListener)).Wait();
            }).Start();
        }

        private void ShowCapturedImage()
        {
            _CameraStreamView.StopPlay();
        }

        /// <summary>
        /// The steps run in order: check device info, read the current exposure, show the connected
        /// layout, then request the live preview. A failed check or a missing exposure value shows
        /// the cannot-connect state and stops; a failed preview request shows it after the
        /// connected layout is already visible.
        /// </summary>
        private async Task ConnectToCameraStream()
        {
            ShowCameraConnectionProgress();

            if (!await CheckCameraConnection())
            {
                ShowCannotConnectToCamera();
                return;
            }

            // initialize Exposure Compensation seek bar to current value
            Java.Lang.Double ev = await Task.Run(() => _ObvavelCameraService.GetExposureCompensation());
            // A null exposure value is treated as a failed connection even though the device info
            // could be read.
            if (ev == null)
            {
                ShowCannotConnectToCamera();
                return;
            }
            int exposureCompensationValue = 0;
            // The camera's value is compared exactly against the table. A reported 0.3 matches
            // index 7, while a value not in the table leaves the bar at index 0, which is -2.0.
            for (int i = 0; i < EXPOSURE_COMPENSATION_VALUES.Length; i++)
            {
                if (EXPOSURE_COMPENSATION_VALUES[i].Equals(ev.DoubleValue()))
                    exposureCompensationValue = i;
            }
            // The false argument turns off animation; the resulting change has FromUser false, so
            // the seek bar handler does not send it back to the camera.
            _ExposureCompensationSeekBar.SetProgress(exposureCompensationValue, false);

            // Show Camera Live Stream
            RunOnUiThread(() =>
            {
                _UnableToConnectLayout.Visibility = ViewStates.Gone;
                _ConnectedLayout.Visibility = ViewStates.Visible;
            });

            // The connecting spinner stays up until the preview request returns, whether or not it
            // succeeds.
            Stream responseBodyStream = await Connect();
            DismissCameraConnectionProgress();

            if (responseBodyStream != null)
            {
                // The raw response body is wrapped as an MJPEG stream and handed to the view that
                // draws its frames.
                _CameraStreamView.SetSource(new MJpegInputStream(responseBodyStream));
            }
            else
            {
                ShowCannotConnectToCamera();
            }
        }

        /// <summary>
        /// Called for every failed connection step: it closes the spinner, swaps the connected
        /// layout for the unable-to-connect layout and shows an alert.
        /// </summary>
        private void ShowCannotConnectToCamera()
        {
            RunOnUiThread(() => {
                DismissCameraConnectionProgress();
                _UnableToConnectLayout.Visibility = ViewStates.Visible;
                _ConnectedLayout.Visibility = ViewStates.Gone;
            });
            var alert = new AlertDialog.Builder(this);
            alert.SetTitle("Could not connect to camera");
            alert.SetMessage("Ensure you have a network connection, and that a valid backend service URL is present in the app settings.");
            alert.SetNegativeButton("OK", (senderAlert, args) => { });
            RunOnUiThread(() => { alert.Show(); });
        }

        /// <summary>
        /// Any exception from the device info call is swallowed and counts as not connected, and so
        /// does a device that reports a blank model.
        /// </summary>
        private async Task<bool> CheckCameraConnection()
        {
            DeviceInfo deviceInfo = null;
            try
            {
                deviceInfo = await Task.Run(() => _ObvavelCameraService.GetDeviceInfo());
            }
            catch (Exception) { }

            return deviceInfo != null && !string.IsNullOrWhiteSpace(deviceInfo.Model);
        }

        /// <summary>
        /// Returns null instead of throwing when the live preview request fails; the caller turns
        /// null into the cannot-connect path.
        /// </summary>
        private async Task<Stream> Connect()
        {
            Stream stream = null;
            try
            {
                stream = await Task.Run(() => _ObvavelCameraService.GetLivePreview());
            }
            catch (Exception) {
            }

            return stream;
        }

        /// <summary>
        /// Each call creates a new dialog and overwrites the field, so the dismiss helper only
        /// reaches the latest one.
        /// </summary>
        private void ShowCameraConnectionProgress()
        {
            RunOnUiThread(() =>
            {
                _CameraConnectionProgress = new ProgressDialog(this);
                _CameraConnectionProgress.Indeterminate = true;
                _CameraConnectionProgress.SetProgressStyle(ProgressDialogStyle.Spinner);
                _CameraConnectionProgress.SetMessage("Connecting to camera. Please wait...");
                _CameraConnectionProgress.SetCancelable(false);
                _CameraConnectionProgress.Show();
            });
        }

        /// <summary>
        /// The dismissal is posted to the UI thread so background tasks can call this helper; it
        /// does nothing before the first dialog exists.
        /// </summary>
        private void DismissCameraConnectionProgress()
        {
            RunOnUiThread(() =>
            {
                if (_CameraConnectionProgress != null) _CameraConnectionProgress.Dismiss();
            });
        }

        /// <summary>
        /// This must run before the listener's callbacks, because they relabel and dismiss this
        /// same dialog.
        /// </summary>
        private void ShowCapturingPhotoProgress()
        {
            _PhotoProgress = new ProgressDialog(this);
            _PhotoProgress.Indeterminate = true;
            _PhotoProgress.SetProgressStyle(ProgressDialogStyle.Spinner);
            _PhotoProgress.SetMessage("Capturing photo. Please wait...");
            _PhotoProgress.SetCancelable(false);
            _PhotoProgress.Show();
        }

        private void ShowDownloadingPhotoProgress()
        {
            _PhotoProgress.SetMessage("Downloading photo. Please wait...");
        }

        private void ShowSavingPhotoProgress()
        {
            _PhotoProgress.SetMessage("Saving photo. Please wait...");
        }

        private void DismissCapturingPhotoProgress()
        {
            _PhotoProgress.Dismiss();
        }

        /// <summary>
        /// The Up button explicitly starts the edit screen or the image list instead of relying on
        /// parent navigation; the base handler still runs afterwards.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item != null)
            {
                int id = item.ItemId;
                if (id == Android.Resource.Id.Home)
                {
                    StartActivity(GetPropertyImageListIntent());
                }
            }

            return base.OnOptionsItemSelected(item);
        }
        
        /// <summary>
        /// A non-blank image id routes to the 360 edit screen with that id; otherwise the image
        /// list opens. The job and task ids are passed either way. For example, an id made only of
        /// spaces trims to length 0 and goes to the list.
        /// </summary>
        private Intent GetPropertyImageListIntent()
        {
            Intent intent;
            if (_TmpImageId != null && _TmpImageId.Trim().Length > 0)
            {
                intent = new Intent(this, typeof(Edit360PhotoActivity));
                intent.PutExtra(Resources.GetString(Resource.String.TmpImageIdExtra), _TmpImageId);
            }
            else
            {
                intent = new Intent(this, typeof(PropertyImageListActivity));
            }
            intent.PutExtra(Resources.GetString(Resource.String.JobTmpIdExtra), _JobTmpId);
            intent.PutExtra(Resources.GetString(Resource.String.JobTaskTmpIdExtra), _JobTaskTmpId);

            return intent;
        }

        /// <summary>
        /// Receives callbacks from the camera library and extends Java.Lang.Object so it can be
        /// passed to Java code. OnObjectChanged records the captured file id and OnCompleted uses
        /// that id to download, so the library has to report the id before completion.
        /// </summary>
        public class TakePictureListener : Java.Lang.Object, IHttpEventListener, IHttpDownloadListener
        {
            /// <summary>
            /// Written by OnObjectChanged and read by OnCompleted.
            /// </summary>
            public string _LatestCapturedFileId;

            private MJpegView _CameraStreamView;
            private IObvavelCameraWrapperService _ObvavelCameraService;
            private IJobService _JobService;
            private IImageService _ImageService;
            private Capture360PhotoActivity _Activity;

            private string _JobTmpId;
            private string _JobTaskTmpId;
            private string _TmpImageId;

            public TakePictureListener(Capture360PhotoActivity activity, MJpegView cameraStreamView, string jobTmpId, string jobTaskTmpId, string tmpImageId,
                IObvavelCameraWrapperService obvavelCameraService, IJobService jobService, IImageService imageService)
            {
                _Activity = activity;
                _CameraStreamView = cameraStreamView;
                _JobTmpId = jobTmpId;
                _JobTaskTmpId = jobTaskTmpId;
                _TmpImageId = tmpImageId;
                _ObvavelCameraService = obvavelCameraService;
                _JobService = jobService;
                _ImageService = imageService;
            }

            public void OnCheckStatus(bool newStatus)
            {
            }

            /// <summary>
            /// Runs on the library's callback thread rather than the UI thread, so the blocking
            /// GetImage call and the Result wait happen off the UI, and each dialog change is
            /// posted back. The orientation angles are copied onto the record returned by SaveImage
            /// before it is attached to the task.
            /// </summary>
            public void OnCompleted()
            {
                _Activity.RunOnUiThread(() => { _Activity.ShowDownloadingPhotoProgress(); });
                ImageData imageData;
                JobImage savedImage;
                try
                {
                    imageData = _ObvavelCameraService.GetImage(_LatestCapturedFileId, this);
                    _Activity.RunOnUiThread(() => { _Activity.ShowSavingPhotoProgress(); });

                    // Result blocks until the asynchronous save finishes; if it fails, its exception
                    // surfaces wrapped in an AggregateException.
                    savedImage = _ImageService.SaveImage(imageData.GetRawData(), true).Result;
                }
                catch (Exception e)
                {
                    // A failed download or save ends the capture as a camera error does.
                    OnError(e.Message);
                    return;
                }
                savedImage.roll = imageData.Roll.DoubleValue();
                savedImage.pitch = imageData.Pitch.DoubleValue();
                savedImage.yaw = imageData.Yaw.DoubleValue();
                _JobService.SaveImageToTask(_JobTmpId, _JobTaskTmpId, savedImage, _TmpImageId);

                _Activity.RunOnUiThread(() => {
                    _CameraStreamView.StopPlay();
                    _Activity.DismissCapturingPhotoProgress();
                    _Activity._CaptureBtn.Enabled = true;
                    // Opens the edit screen for the image that was just saved, keyed by its tmpID.
                    _Activity.StartActivity(GetEditPhotoIntent(savedImage));
                });
            }

            private Intent GetEditPhotoIntent(JobImage newJobImage)
            {
                Intent intent = new Intent(_Activity, typeof(Edit360PhotoActivity));
                intent.PutExtra(_Activity.Resources.GetString(Resource.String.JobTmpIdExtra), _JobTmpId);
                intent.PutExtra(_Activity.Resources.GetString(Resource.String.JobTaskTmpIdExtra), _JobTaskTmpId);
                intent.PutExtra(_Activity.Resources.GetString(Resource.String.TmpImageIdExtra), newJobImage.tmpID);
                return intent;
            }

            /// <summary>
            /// The error message is not shown to the user; the preview stops, the spinner
            /// closes and the capture button is enabled again.
            /// </summary>
            public void OnError(string errorMessage)
            {
                _Activity.RunOnUiThread(() => {
                    _CameraStreamView.StopPlay();
                    _Activity.DismissCapturingPhotoProgress();
                    _Activity._CaptureBtn.Enabled = true;
                });
            }

            /// <summary>
            /// Stores the file id the camera reports for the new capture, which OnCompleted needs
            /// in order to download it.
            /// </summary>
            public void OnObjectChanged(string latestCapturedFileId)
            {
                _LatestCapturedFileId = latestCapturedFileId;
            }

            /// <summary>
            /// Download size and progress callbacks are ignored because the spinner is
            /// indeterminate.
            /// </summary>
            public void OnDataReceived(int size)
            {
            }

            public void OnTotalSize(long totalSize)
            {
            }
        }
    }
}
