/*
 * Declares an AsyncTask for a THETA camera shot, whose background step returns null. A nested HTTP
 * event listener records the ID of the latest captured file when the camera reports a changed
 * object.
 */
using Android.OS;

using Com.Obvavel.V2.Network;
using static Com.Obvavel.V2.Network.HttpConnector;

namespace Acquaint.Native.Droid.Tasks.Camera.Obvavel
{
    public class ShootTask : AsyncTask<Java.Lang.Void, Java.Lang.Void, ShootResult>
    {
        public ShootTask() { }

        protected override ShootResult RunInBackground(params Java.Lang.Void[] @params)
        {
            return null;
        }

        class CaptureListener : Java.Lang.Object, IHttpEventListener
        {
            /// <summary>
            /// Set by OnObjectChanged, together with ImageAdd.
            /// </summary>
            private string LatestCapturedFileId;
            private bool ImageAdd;

            public void OnCheckStatus(bool NewStatus)
            {
                
            }

            /// <summary>
            /// Stores the reported file ID and sets ImageAdd to true; the other three callbacks
            /// have empty bodies.
            /// </summary>
            public void OnObjectChanged(string LatestCapturedFileId)
            {
                this.ImageAdd = true;
                this.LatestCapturedFileId = LatestCapturedFileId;
            }

            public void OnCompleted()
            {
            }

            public void OnError(string p0)
            {
            }
        }
    }
}
