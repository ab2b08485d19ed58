// Stands in for Android.OS (Bundle, Build, AsyncTask, Handler, Looper, Binder): plain managed objects on the stand-in's main loop.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Host;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void PutString(string key, string value) => Values[key] = value;
        public string GetString(string key) => Values.TryGetValue(key, out var v) ? v as string : null;
        public void PutInt(string key, int value) => Values[key] = value;
        public int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public bool ContainsKey(string key) => Values.ContainsKey(key);
    }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, P = 28 }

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

    public sealed class Looper : Java.Lang.Object
    {
        public static Looper MainLooper { get; } = new Looper();
    }

    /// <summary>Posts work to the main loop, at once or after a delay.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        public Handler(Looper looper) { }
        public bool Post(Action action) { MainLoop.Instance.Enqueue(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { MainLoop.Instance.PostDelayed(action, delayMillis); return true; }
    }

    /// <summary>RunInBackground on the thread pool, OnPreExecute/OnPostExecute on the main loop.</summary>
    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        Task<TResult> task;
        protected virtual void OnPreExecute() { }
        protected abstract TResult RunInBackground(params TParams[] @params);
        protected virtual void OnPostExecute(TResult result) { }

        public AsyncTask<TParams, TProgress, TResult> Execute(params TParams[] @params)
        {
            var loop = MainLoop.Instance;
            OnPreExecute();
            loop.BeginBusy();
            task = Task.Run(() =>
            {
                try
                {
                    var r = RunInBackground(@params);
                    loop.Enqueue(() => OnPostExecute(r));
                    return r;
                }
                finally { loop.EndBusy(); }
            });
            return this;
        }

        public TResult Get() => task.Result;
        public Task<TResult> GetAsync() => task;
    }
}
