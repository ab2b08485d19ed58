/*
 * An Android service that runs a single background loop: every 30 seconds it checks for a
 * connected network. If one is present, it loads all queued JobNetworkGroup records and passes
 * each one in turn to the job service. Both dependencies come from the service locator on first
 * use and are then cached in fields. A repeated start command reuses a live loop thread, and
 * binding returns a binder that exposes this service instance.
 */
using System;
using Microsoft.Practices.ServiceLocation;
using System.Linq;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Runtime;
using Android.Support.V4.Content;

using Acquaint.Abstractions;
using Acquaint.Models.Processing;
using Acquaint.Native.Droid.WebServices;
using System.Collections.Generic;


namespace Acquaint.Native.Droid.Services
{
    [Service]
    public class JobNetworkManagerService : Service
    {
        private IDataSource<JobNetworkGroup, string> _JobNetworkGroupDataSource;

        /// <summary>
        /// This resolves the data source on the first call and returns the cached instance after
        /// that. The locator must already be configured by the time the loop first finds a network.
        /// </summary>
        private IDataSource<JobNetworkGroup, string> GetJobNetworkGroupDataSource()
        {
            if ( _JobNetworkGroupDataSource == null )
            {
                _JobNetworkGroupDataSource = ServiceLocator.Current.GetInstance<IDataSource<JobNetworkGroup, string>>();
            }

            return _JobNetworkGroupDataSource;
        }

        private IJobService _JobService;

        private IJobService GetJobService()
        {
            if( _JobService == null )
            {
                _JobService = ServiceLocator.Current.GetInstance<IJobService>();
            }

            return _JobService;
        }

        Java.Lang.Thread processingThread;
        IBinder binder;
        volatile bool destroyed;

        public override StartCommandResult OnStartCommand( Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId )
        {
            // A start command that arrives while the loop is alive returns early, so each service
            // instance has only one processing thread.
            if( processingThread != null && processingThread.IsAlive ) {
                return StartCommandResult.Sticky;
            }

            processingThread = new Java.Lang.Thread( () =>
            {
                while( !destroyed ) {
                    System.Console.WriteLine( "starting sync" );
                    var networkInfo = ( ( ConnectivityManager ) GetSystemService( ConnectivityService ) ).ActiveNetworkInfo;
                    if( networkInfo != null && networkInfo.IsConnected ) {
                        try {
                            // Result blocks this worker thread until the data source returns, and the
                            // items are then copied into a list.
                            List<JobNetworkGroup> itemsToUpload = new List<JobNetworkGroup>( GetJobNetworkGroupDataSource().GetItems().Result );
                            System.Console.WriteLine( "found " + itemsToUpload.Count );
                            if( itemsToUpload.Count != 0 ) {
                                foreach( var item in itemsToUpload ) {
                                    // Wait makes uploads run strictly one after another: the next
                                    // group starts only when this one completes.
                                    GetJobService().ProcessJobNetworkGroup( item ).Wait();
                                }
                            }
                        } catch( Exception ) {
                            // A failed load or upload ends only this pass; the queue is tried again
                            // on the next one.
                        }
                    }

                    // The 30-second pause runs every pass, whether or not a network was found or
                    // anything was uploaded.
                    Java.Lang.Thread.Sleep( 30000 );
                }
            } );
            processingThread.Start();

            // Sticky asks Android to recreate the service if the system kills it.
            return StartCommandResult.Sticky;
        }

        public override IBinder OnBind( Intent intent )
        {
            binder = new JobNetworkItemManagerServiceBinder( this );
            return binder;
        }

        public override void OnDestroy()
        {
            System.Console.WriteLine( "DESTROYING" );
            base.OnDestroy();
            if( processingThread != null && processingThread.IsAlive ) {
                // Dispose only frees the Java peer; the flag ends the loop after its current pass.
                destroyed = true;
                processingThread.Dispose();
            }
        }

    }
}
