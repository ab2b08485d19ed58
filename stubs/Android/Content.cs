// Stands in for Android.Content (Context, Intent, services, SharedPreferences, Resources) and Android.Content.PM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }
    [Flags] public enum Bind { None = 0, AutoCreate = 1 }
    [Flags] public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, ClearTask = 0x8000, SingleTop = 0x20000000, NoHistory = 0x40000000 }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Res.Resources Resources => Res.Resources.Instance;
        public virtual Context ApplicationContext => Android.App.Application.Context;
        public string GetString(int resId) => Resources.GetString(resId);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return Android.Net.ConnectivityManager.Instance;
                case LayoutInflaterService: return new Android.Views.LayoutInflater(this);
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => DeviceHost.StartActivity(this, intent, null, -1);
        public virtual void StartActivity(Intent intent, Bundle options) => StartActivity(intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public ComponentName StartService(Intent intent) => DeviceHost.StartService(intent);
        public bool StopService(Intent intent) => DeviceHost.StopService(intent);
        public bool BindService(Intent intent, IServiceConnection connection, Bind flags) => DeviceHost.BindService(intent, connection);
        public void UnbindService(IServiceConnection connection) => DeviceHost.UnbindService(connection);

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);
    }

    public class ContextWrapper : Context { }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string className) { ClassName = className; }
        public string ClassName { get; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        public Intent() { }
        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri data) { Action = action; Data = data; }

        public Type Component { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; } = new Bundle();

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetType(string type) { MimeType = type; return this; }
        public string MimeType { get; private set; }

        public Intent PutExtra(string name, string value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, long value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { Extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, double value) { Extras.Values[name] = value; return this; }
        public string GetStringExtra(string name) => Extras.Values.TryGetValue(name, out var v) ? v?.ToString() : null;
        public int GetIntExtra(string name, int defaultValue) => Extras.Values.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public long GetLongExtra(string name, long defaultValue) => Extras.Values.TryGetValue(name, out var v) && v is long i ? i : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.Values.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => Extras.Values.TryGetValue(name, out var v) && v is double d ? d : defaultValue;
        public bool HasExtra(string name) => Extras.Values.ContainsKey(name);

        public static Intent CreateChooser(Intent target, string title) => target;

        public override string ToString()
        {
            var parts = new List<string>();
            if (Component != null) parts.Add(Component.FullName);
            if (Action != null) parts.Add(Action);
            if (Data != null) parts.Add(Data.ToString());
            if (MimeType != null) parts.Add("type=" + MimeType);
            foreach (var kv in Extras.Values)
                parts.Add(kv.Key + "=" + (kv.Value is string[] a ? string.Join(",", a) : kv.Value));
            return string.Join(" ", parts);
        }
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    /// <summary>A preferences file: JSON under the app's data folder (shared_prefs/NAME.json).</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly object gate = new object();
        readonly string path;
        Dictionary<string, System.Text.Json.JsonElement> values;
        readonly Dictionary<string, object> pending = new Dictionary<string, object>();
        bool clear;

        SharedPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, System.Text.Json.JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, System.Text.Json.JsonElement>();
        }

        internal static SharedPreferences Open(string name)
        {
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Acquaint", "shared_prefs");
            Directory.CreateDirectory(dir);
            lock (gate) return new SharedPreferences(Path.Combine(dir, name + ".json"));
        }

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) && v.ValueKind == System.Text.Json.JsonValueKind.String ? v.GetString() : defValue;
        public int GetInt(string key, int defValue) => values.TryGetValue(key, out var v) && v.ValueKind == System.Text.Json.JsonValueKind.Number ? v.GetInt32() : defValue;
        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var v) && (v.ValueKind == System.Text.Json.JsonValueKind.True || v.ValueKind == System.Text.Json.JsonValueKind.False) ? v.GetBoolean() : defValue;
        public bool Contains(string key) => values.ContainsKey(key);
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value) { pending[key] = value; return this; }
        public ISharedPreferencesEditor PutInt(string key, int value) { pending[key] = value; return this; }
        public ISharedPreferencesEditor PutBoolean(string key, bool value) { pending[key] = value; return this; }
        public ISharedPreferencesEditor Remove(string key) { pending[key] = null; return this; }
        public ISharedPreferencesEditor Clear() { clear = true; return this; }
        public void Apply() => Commit();
        public bool Commit()
        {
            lock (gate)
            {
                if (clear) values.Clear();
                foreach (var kv in pending)
                    if (kv.Value == null) values.Remove(kv.Key);
                    else values[kv.Key] = System.Text.Json.JsonSerializer.SerializeToElement(kv.Value);
                pending.Clear(); clear = false;
                File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(values));
            }
            return true;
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
        public class NotFoundException : Exception { public NotFoundException(string message) : base(message) { } }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, KeyboardHidden = 0x20 }
}
