using Com.Obvavel.V2.Network;
using System;
using System.IO;

namespace Acquaint.Common.Droid.Camera
{
    /// <summary>
    /// Keeps the binding's Java types in its signatures, so callers still depend on the Obvavel
    /// binding.
    /// </summary>
    public interface IObvavelCameraWrapperService
    {
        DeviceInfo GetDeviceInfo();
        Stream GetLivePreview();
        /// <summary>
        /// Progress and completion arrive through the listener.
        /// </summary>
        HttpConnector.ShootResult TakePicture(IHttpEventListener listener);
        ImageData GetImage(string fileId, IHttpDownloadListener listener);
        Java.Lang.Double GetExposureCompensation();
        void SetExposureCompensation(double exposureCompensation);
    }
}
