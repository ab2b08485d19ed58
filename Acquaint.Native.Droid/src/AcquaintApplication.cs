/*
 * The application object named in AndroidManifest.xml. OnCreate registers the app's services and
 * data sources in the CommonServiceLocator, starts the upload service, and sends the user back to
 * the login screen when a TokenExpiredException escapes to the main loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acquaint.Abstractions;
using Acquaint.Common.Droid.Camera;
using Acquaint.Data;
using Acquaint.Data.DataSources;
using Acquaint.Models.Job;
using Acquaint.Models.Location;
using Acquaint.Models.Processing;
using Acquaint.Native.Droid.Services;
using Acquaint.Native.Droid.WebService;
using Acquaint.Native.Droid.WebServices;
using Android.App;
using Android.Content;
using Android.Runtime;
using Microsoft.Practices.ServiceLocation;

namespace Acquaint.Native.Droid
{
    [Application]
    public class AcquaintApplication : Application
    {
        public override void OnCreate()
        {
            base.OnCreate();
            // Registration order does not matter, because each service is built only when it is
            // first requested.
            var locator = new AppServiceLocator();
            locator.Register<IDataSource<Job, string>>(() => new JobDataSource());
            locator.Register<IDataSource<JobNetworkGroup, string>>(() => new JobNetworkGroupDataSource());
            locator.Register<IDataSource<Location, int>>(() => new LocationDataSource());
            locator.Register<ILoginService>(() => new LoginService());
            locator.Register<IJobService>(() => new JobService());
            locator.Register<ILocationService>(() => new LocationService());
            locator.Register<IImageService>(() => new ImageService());
            // The camera address is read once, when the camera service is first built; later
            // changes to Settings.CameraAddress do not reach that instance.
            locator.Register<IObvavelCameraWrapperService>(() => new ObvavelCameraWrapperService(Acquaint.Util.Settings.CameraAddress));
            // This must run before any ServiceLocator.Current call, which is why it comes before
            // StartService and before any activity starts.
            ServiceLocator.SetLocatorProvider(() => locator);

            AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) =>
            {
                // Failures from async void methods can arrive wrapped in an AggregateException;
                // flattening it and taking the first inner exception lets a wrapped
                // TokenExpiredException still be recognised. Only that first inner exception is
                // checked.
                var ex = e.Exception is AggregateException ae ? ae.Flatten().InnerExceptions.FirstOrDefault() : e.Exception;
                if (!(ex is TokenExpiredException))
                {
                    // Every other exception is left unhandled and keeps Android's default
                    // behaviour.
                    return;
                }
                e.Handled = true;
                // Null removes the stored token, so Settings.Token reads as empty afterwards.
                Acquaint.Util.Settings.Token = null;
                var intent = new Intent(this, typeof(Activities.LoginActivity));
                // NewTask is needed to start an activity from the Application context, and
                // ClearTask empties the back stack, so Back cannot return to screens opened before
                // the logout.
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                StartActivity(intent);
            };

            StartService(new Intent(this, typeof(JobNetworkManagerService)));
        }

        /// <summary>
        /// A minimal container: one lazily created instance per registered service type.
        /// </summary>
        private class AppServiceLocator : ServiceLocatorImplBase
        {
            /// <summary>
            /// Lazy's default thread-safe mode builds one instance even when several threads ask
            /// for a service at once.
            /// </summary>
            private readonly Dictionary<Type, Lazy<object>> services = new Dictionary<Type, Lazy<object>>();

            public void Register<T>(Func<T> create) where T : class
            {
                // Registering the same type again replaces the earlier factory.
                services[typeof(T)] = new Lazy<object>(() => create());
            }

            protected override object DoGetInstance(Type serviceType, string key)
            {
                // The key is ignored, and an unregistered type makes the dictionary lookup throw.
                return services[serviceType].Value;
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                // Returns at most one instance, or an empty array for an unregistered type.
                return services.TryGetValue(serviceType, out var s) ? new[] { s.Value } : new object[0];
            }
        }
    }
}
