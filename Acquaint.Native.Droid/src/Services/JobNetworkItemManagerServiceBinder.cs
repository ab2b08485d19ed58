/*
 * The binder that OnBind returns. A bound client in the same process calls
 * GetJobNetworkItemManagerService to reach the service instance directly.
 */
using Android.OS;
using Java.Lang;

namespace Acquaint.Native.Droid.Services
{
    public class JobNetworkItemManagerServiceBinder : Binder
    {
        readonly JobNetworkManagerService service;

        public JobNetworkItemManagerServiceBinder( JobNetworkManagerService service )
        {
            this.service = service;
        }

        public JobNetworkManagerService GetJobNetworkItemManagerService()
        {
            return service;
        }
    }
}
