/*
 * Checks on a background thread whether the RICOH THETA camera answers. It asks the camera wrapper
 * service for device info and returns true only when non-null info comes back.
 */
using Android.OS;
using Android.Util;
using Android.Widget;

using Microsoft.Practices.ServiceLocation;

using Acquaint.Common.Droid.Camera;

using Com.Obvavel.V2.Network;

namespace Acquaint.Native.Droid.Tasks.Camera.Obvavel
{
    /// <summary>
    /// https://obvavel.com/en/support/manual/s_plugin/
    /// </summary>
    public class CheckConnectionTask : AsyncTask<Java.Lang.Void, Java.Lang.Void, bool>
    {
        private IObvavelCameraWrapperService _ObvavelCameraService;

        public CheckConnectionTask()
        {
            // The wrapper service is resolved when the task is constructed, so it must already be
            // registered.
            this._ObvavelCameraService = ServiceLocator.Current.GetInstance<IObvavelCameraWrapperService>();
        }

        protected override bool RunInBackground(params Java.Lang.Void[] @params)
        {
            DeviceInfo deviceInfo = null;

            // Any exception counts as no connection: deviceInfo stays null and the result is
            // false.
            try
            {
                deviceInfo = this._ObvavelCameraService.GetDeviceInfo();
            }
            catch (System.Exception)
            { }

            return deviceInfo != null;
        }
    }
}
