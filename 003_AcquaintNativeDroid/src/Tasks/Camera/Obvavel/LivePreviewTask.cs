/*
 * Declares a LivePreviewTask that opens the camera's live preview and feeds it to an MJpegView.
 */
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;

using Microsoft.Practices.ServiceLocation;

using Acquaint.Common.Droid.Camera;
using Com.Obvavel.V2.View;


using Com.Obvavel.V2.Network;
using static Com.Obvavel.V2.Network.HttpConnector;

namespace Acquaint.Native.Droid.Tasks.Camera.Obvavel
{
    public class LivePreviewTask : AsyncTask<Java.Lang.Void, Java.Lang.Void, System.IO.Stream>
    {
        private MJpegView _CameraStreamView;

        public LivePreviewTask() { }

        public LivePreviewTask(MJpegView cameraStreamView) { _CameraStreamView = cameraStreamView; }

        // Opens the camera's live preview; null when the camera does not answer.
        protected override System.IO.Stream RunInBackground(params Java.Lang.Void[] @params)
        {
            try { return ServiceLocator.Current.GetInstance<IObvavelCameraWrapperService>().GetLivePreview(); }
            catch (System.Exception) { return null; }
        }

        protected override void OnPostExecute(System.IO.Stream stream)
        {
            if (stream != null && _CameraStreamView != null) _CameraStreamView.SetSource(new MJpegInputStream(stream));
        }
    }
}
