/*
 * Adapts one HttpConnector, built from a camera IP address at construction, to
 * IObvavelCameraWrapperService; each method forwards to the matching connector call and returns
 * its result unchanged, and only SetExposureCompensation converts its argument first.
 */
using Com.Obvavel.V2.Network;
using System;
using System.IO;
using System.Net.Http;

namespace Acquaint.Common.Droid.Camera
{
    public class ObvavelCameraWrapperService : IObvavelCameraWrapperService
    {
        /// <summary>
        /// Created once in the constructor and shared by every call, so all requests target the
        /// same camera address.
        /// </summary>
        private HttpConnector _HttpConnector;

        public ObvavelCameraWrapperService(string cameraIpAddress)
        {
            _HttpConnector = new HttpConnector(cameraIpAddress);
        }

        public DeviceInfo GetDeviceInfo()
        {
            return _HttpConnector.LoadDeviceInfo();
        }

        public Stream GetLivePreview()
        {
            return _HttpConnector.LoadLivePreview();
        }

        public HttpConnector.ShootResult TakePicture(IHttpEventListener listener)
        {
            return _HttpConnector.TakePicture(listener);
        }

        public ImageData GetImage(string fileId, IHttpDownloadListener listener)
        {
            return _HttpConnector.GetImage(fileId, listener);
        }

        public Java.Lang.Double GetExposureCompensation()
        {
            return _HttpConnector.LoadExposureCompensation();
        }

        public void SetExposureCompensation(double exposureCompensation)
        {
            // The connector is given a Java.Lang.Double, so the C# double is wrapped before the
            // update.
            var java_exposureCompensation = new Java.Lang.Double(exposureCompensation);
            _HttpConnector.UpdateExposureCompensation(java_exposureCompensation);
        }
    }
}
