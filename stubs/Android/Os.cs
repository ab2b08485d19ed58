// Stands in for Android.OS (Bundle, Build, AsyncTask, Binder): plain managed objects.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
    }

    public enum BuildVersionCodes { Lollipop = 21, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }

    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }

    /// <summary>The base of the app's camera tasks (CheckConnectionTask, ShootTask); nothing in the app runs one.</summary>
    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        protected abstract TResult RunInBackground(params TParams[] @params);
    }
}
