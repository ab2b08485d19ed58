// Stands in for Android.Content (Context, Intent, services, Resources) and Android.Content.PM.
using System;
using System.Collections.Generic;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    [Flags] public enum ActivityFlags { NewTask = 0x10000000, ClearTask = 0x8000 }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Res.Resources Resources => Res.Resources.Instance;
        public string GetString(int resId) => Resources.GetString(resId);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return Android.Net.ConnectivityManager.Instance;
                case LayoutInflaterService: return new Android.Views.LayoutInflater(this);
                // Any other service name gives null here, while Android returns its matching
                // system service.
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => DeviceHost.StartActivity(intent);
        /// <summary>
        /// The options bundle is dropped, so any transition options have no effect, unlike Android.
        /// </summary>
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);

        public ComponentName StartService(Intent intent) => DeviceHost.StartService(intent);
    }

    public class ContextWrapper : Context { }

    /// <summary>What StartService returns; the app does not read it.</summary>
    public sealed class ComponentName : Java.Lang.Object { }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action, Android.Net.Uri data) { Action = action; Data = data; }

        public Type Component { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; } = new Bundle();

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent PutExtra(string name, string value) { Extras.Values[name] = value; return this; }
        public string GetStringExtra(string name) => Extras.Values.TryGetValue(name, out var v) ? v?.ToString() : null;

        public override string ToString()
        {
            var parts = new List<string>();
            if (Component != null) parts.Add(Component.FullName);
            if (Action != null) parts.Add(Action);
            if (Data != null) parts.Add(Data.ToString());
            foreach (var kv in Extras.Values)
                parts.Add(kv.Key + "=" + kv.Value);
            return string.Join(" ", parts);
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's resources: strings from Resources/values/*.xml, names from the app's Resource class.</summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        public string GetString(int id) => ResourceTable.GetString(id);
    }
}

namespace Android.Content.PM
{
    /// <summary>Nothing uses it; an app file imports its namespace.</summary>
    public enum ScreenOrientation { }
}
