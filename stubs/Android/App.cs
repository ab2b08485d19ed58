// Stands in for Android.App (Application, Activity, Service, dialogs) and the support-library activity/fragment types
// (Android.Support.V4.App, Android.Support.V7.App). Lifecycle calls are made by Android.Host.DeviceHost on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    public class Application : ContextWrapper
    {
        /// <summary>The running application object (set by the host before OnCreate).</summary>
        public static Context Context { get; internal set; }
        public virtual void OnCreate() { }
    }

    public class Activity : ContextWrapper
    {
        internal View ContentView;
        internal bool Resumed;
        internal readonly Android.Support.V4.App.FragmentManager Fragments;

        public Activity() { Fragments = new Android.Support.V4.App.FragmentManager(this); }

        public Intent Intent { get; set; }
        public virtual string Title { get; set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public bool IsDestroyed { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformResume() { Resumed = true; OnResume(); Fragments.DispatchResume(); }
        internal void PerformPause() { if (!Resumed) return; Resumed = false; Fragments.DispatchPause(); OnPause(); }
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() { IsDestroyed = true; Fragments.DispatchDestroy(); }

        public void SetContentView(int layoutResId) => ContentView = new LayoutInflater(this).Inflate(layoutResId, null, false);
        public void SetContentView(View view) => ContentView = view;
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual void Finish() => DeviceHost.Finish(this);

        public void RunOnUiThread(Action action)
        {
            if (MainLoop.Instance.IsCurrent) action();
            else MainLoop.Instance.Enqueue(action);
        }
    }

    public class ActivityOptions : Java.Lang.Object
    {
        /// <summary>
        /// Ignores the activity and the shared elements and returns empty options with an empty
        /// bundle, so no scene transition runs, unlike Android, which builds shared-element
        /// transition options.
        /// </summary>
        public static ActivityOptions MakeSceneTransitionAnimation(Activity activity, params Android.Util.Pair[] sharedElements) => new ActivityOptions();
        public Bundle ToBundle() => new Bundle();
    }

    public enum StartCommandResult { Sticky = 1 }
    [Flags] public enum StartCommandFlags { }

    public abstract class Service : ContextWrapper
    {
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }
    }

    /// <summary>A dialog window; the host lists open dialogs on the screen and presses their buttons.</summary>
    public class Dialog : Java.Lang.Object
    {
        protected readonly Context context;
        public Dialog(Context context) { this.context = context; }
        public string Title { get; protected set; }
        public string Message { get; protected set; }
        public bool Cancelable { get; protected set; } = true;
        public virtual void SetMessage(string message) => Message = message;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public virtual void Show() => DeviceHost.ShowDialog(this);
        public void Dismiss() => DeviceHost.DismissDialog(this);
        internal Context Owner => context;
        internal virtual string Describe() => (Title ?? "") + (Message != null ? " | " + Message : "");
        internal virtual bool Press(string choice) => false;
    }

    public class AlertDialog : Dialog
    {
        internal readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new();

        protected AlertDialog(Context context) : base(context) { }

        internal override string Describe()
        {
            var s = base.Describe();
            if (Buttons.Count > 0) s += " [" + string.Join("] [", Buttons.Select(b => b.Text)) + "]";
            return s;
        }

        internal override bool Press(string choice)
        {
            var b = Buttons.FirstOrDefault(x => string.Equals(x.Text, choice, StringComparison.OrdinalIgnoreCase));
            if (b.Text == null) return false;
            Dismiss(); b.Handler?.Invoke(this, new DialogClickEventArgs()); return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler)); return this; }
            /// <summary>
            /// Adds to the same list as a positive button, so repeated calls add more buttons; in
            /// Android a second SetNegativeButton or SetPositiveButton call replaces the earlier
            /// button of that kind.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler)); return this; }
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        /// <summary>
        /// The style argument is ignored, so every progress dialog is described the same way
        /// whatever style is passed.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
        internal override string Describe() => "progress: " + base.Describe();
    }
}

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentManager SupportFragmentManager => Fragments;
    }

    public class Fragment : Java.Lang.Object
    {
        internal FragmentActivity host;
        internal int ContainerId;
        internal bool Resumed;
        public FragmentActivity Activity => host;
        public View View { get; internal set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
    }

    /// <summary>Replaces fragments in container views; a transaction runs on the main loop after Commit.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        readonly List<Fragment> added = new List<Fragment>();
        internal FragmentManager(Android.App.Activity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Attach(Fragment f, int containerId)
        {
            f.host = (FragmentActivity)activity; f.ContainerId = containerId;
            added.Add(f);
            var container = containerId == 0 ? null : activity.FindViewById(containerId) as ViewGroup;
            f.View = f.OnCreateView(new LayoutInflater(activity), container, null);
            if (f.View != null) container?.AddView(f.View);
            if (activity.Resumed) { f.Resumed = true; f.OnResume(); }
        }

        internal void Detach(Fragment f)
        {
            if (!added.Remove(f)) return;
            f.Resumed = false;
            if (f.View != null) (f.View.Parent as ViewGroup)?.RemoveView(f.View);
            f.View = null; f.host = null;
        }

        internal List<Fragment> InContainer(int id) => added.Where(f => f.ContainerId == id).ToList();
        internal void DispatchResume() { foreach (var f in added.ToList()) if (!f.Resumed) { f.Resumed = true; f.OnResume(); } }
        internal void DispatchPause() { foreach (var f in added) f.Resumed = false; }
        internal void DispatchDestroy() { foreach (var f in added.ToList()) Detach(f); }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            ops.Add(() =>
            {
                foreach (var f in manager.InContainer(containerViewId)) manager.Detach(f);
                manager.Attach(fragment, containerViewId);
            });
            return this;
        }
        /// <summary>
        /// The transaction runs later on the main loop and 0 is always returned, whereas Android
        /// returns a negative number when addToBackStack was not called and a back-stack id when it
        /// was.
        /// </summary>
        public int Commit() { MainLoop.Instance.Enqueue(() => { foreach (var op in ops) op(); }); return 0; }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public bool HomeAsUp { get; private set; }
        public void SetDisplayHomeAsUpEnabled(bool enabled) => HomeAsUp = enabled;
        /// <summary>
        /// Empty body, so nothing is enabled, unlike Android's ActionBar, which enables the home
        /// button.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { SupportActionBar = new ActionBar(); if (toolbar != null) toolbar.Bar = SupportActionBar; }
    }
}
