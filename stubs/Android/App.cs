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
        public bool Exported { get; set; }
        public string Name { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool Debuggable { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : ContextWrapper
    {
        public Application() { }
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        /// <summary>The running application object (set by the host before OnCreate).</summary>
        public static Context Context { get; internal set; }
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
    }

    public class Activity : ContextWrapper
    {
        internal View ContentView;
        internal Activity ResultTarget;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Resumed;
        internal readonly Android.Support.V4.App.FragmentManager Fragments;

        public Activity() { Fragments = new Android.Support.V4.App.FragmentManager(this); }

        public Intent Intent { get; set; }
        public Application Application => Application.Context as Application;
        public virtual string Title { get; set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public bool IsDestroyed { get; internal set; }
        public bool IsFinishing { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { Resumed = true; OnResume(); Fragments.DispatchResume(); }
        internal void PerformPause() { if (!Resumed) return; Resumed = false; Fragments.DispatchPause(); OnPause(); }
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() { IsDestroyed = true; Fragments.DispatchDestroy(); OnDestroy(); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void SetContentView(int layoutResId) => ContentView = new LayoutInflater(this).Inflate(layoutResId, null, false);
        public void SetContentView(View view) => ContentView = view;
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void StartActivityForResult(Intent intent, int requestCode) => DeviceHost.StartActivity(this, intent, null, requestCode);
        public override void StartActivity(Intent intent) => DeviceHost.StartActivity(this, intent, null, -1);
        public void SetResult(Result resultCode) { ResultCode = resultCode; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() { IsFinishing = true; DeviceHost.Finish(this); }

        public void RunOnUiThread(Action action)
        {
            if (MainLoop.Instance.IsCurrent) action();
            else MainLoop.Instance.Enqueue(action);
        }
    }

    public class ActivityOptions : Java.Lang.Object
    {
        public static ActivityOptions MakeSceneTransitionAnimation(Activity activity, params Android.Util.Pair[] sharedElements) => new ActivityOptions();
        public Bundle ToBundle() => new Bundle();
    }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }
        public void StopSelf() => DeviceHost.StopService(GetType());
    }

    /// <summary>A dialog window; the host lists open dialogs on the screen and presses their buttons.</summary>
    public class Dialog : Java.Lang.Object
    {
        protected readonly Context context;
        public Dialog(Context context) { this.context = context; }
        public string Title { get; protected set; }
        public string Message { get; protected set; }
        public bool Cancelable { get; protected set; } = true;
        public bool IsShowing { get; private set; }
        public void SetTitle(string title) => Title = title;
        public virtual void SetMessage(string message) => Message = message;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public virtual void Show() { IsShowing = true; DeviceHost.ShowDialog(this); }
        public void Dismiss() { IsShowing = false; DeviceHost.DismissDialog(this); }
        public void Cancel() => Dismiss();
        internal Context Owner => context;
        internal virtual string Describe() => (Title ?? "") + (Message != null ? " | " + Message : "");
        internal virtual bool Press(string choice) => false;
    }

    public class AlertDialog : Dialog
    {
        internal readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler, int Which)> Buttons = new();
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemsHandler;

        protected AlertDialog(Context context) : base(context) { }

        internal override string Describe()
        {
            var s = base.Describe();
            if (Items != null) s += " | items: " + string.Join(", ", Items);
            if (Buttons.Count > 0) s += " [" + string.Join("] [", Buttons.Select(b => b.Text)) + "]";
            return s;
        }

        internal override bool Press(string choice)
        {
            var b = Buttons.FirstOrDefault(x => string.Equals(x.Text, choice, StringComparison.OrdinalIgnoreCase));
            if (b.Text != null) { Dismiss(); b.Handler?.Invoke(this, new DialogClickEventArgs(b.Which)); return true; }
            int i = Items == null ? -1 : Array.FindIndex(Items, x => string.Equals(x, choice, StringComparison.OrdinalIgnoreCase));
            if (i < 0 && Items != null && int.TryParse(choice, out var n) && n >= 0 && n < Items.Length) i = n;
            if (i >= 0) { Dismiss(); ItemsHandler?.Invoke(this, new DialogClickEventArgs(i)); return true; }
            return false;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -1)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -2)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler, -3)); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.Items = items; dialog.ItemsHandler = handler; return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        internal override string Describe() => "progress: " + base.Describe();
        public static ProgressDialog Show(Context context, string title, string message)
        {
            var d = new ProgressDialog(context); d.Title = title; d.Message = message; d.Show(); return d;
        }
    }
}

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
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
        public Context Context => host;
        public Bundle Arguments { get; set; }
        public View View { get; internal set; }
        public bool IsAdded => host != null;
        public string Tag { get; internal set; }
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Instance;
        public string GetString(int resId) => Resources.GetString(resId);
        public void StartActivity(Intent intent) => host.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => host.StartActivityForResult(intent, requestCode);
        public FragmentManager FragmentManager => host?.SupportFragmentManager;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data) { }
    }

    /// <summary>Adds, replaces and removes fragments in container views; transactions run on the main loop after Commit.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        readonly List<Fragment> added = new List<Fragment>();
        readonly Stack<List<Action>> backStack = new Stack<List<Action>>();
        internal FragmentManager(Android.App.Activity activity) { this.activity = activity; }

        public IList<Fragment> Fragments => added.ToList();
        public int BackStackEntryCount => backStack.Count;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.ContainerId == id);
        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);
        public bool ExecutePendingTransactions() { return true; }
        public bool PopBackStackImmediate()
        {
            if (backStack.Count == 0) return false;
            foreach (var undo in Enumerable.Reverse(backStack.Pop())) undo();
            return true;
        }
        public void PopBackStack() => MainLoop.Instance.Enqueue(() => PopBackStackImmediate());

        internal void Attach(Fragment f, int containerId, string tag)
        {
            f.host = (FragmentActivity)activity; f.ContainerId = containerId; f.Tag = tag;
            added.Add(f);
            f.OnAttach(activity);
            f.OnCreate(null);
            var container = containerId == 0 ? null : activity.FindViewById(containerId) as ViewGroup;
            f.View = f.OnCreateView(new LayoutInflater(activity), container, null);
            if (f.View != null) { container?.AddView(f.View); f.OnViewCreated(f.View, null); }
            f.OnActivityCreated(null);
            f.OnStart();
            if (activity.Resumed) { f.Resumed = true; f.OnResume(); }
        }

        internal void Detach(Fragment f)
        {
            if (!added.Remove(f)) return;
            if (f.Resumed) { f.Resumed = false; f.OnPause(); }
            f.OnStop();
            if (f.View != null) { (f.View.Parent as ViewGroup)?.RemoveView(f.View); f.OnDestroyView(); }
            f.OnDestroy(); f.OnDetach();
            f.View = null; f.host = null;
        }

        internal void Run(List<Func<Action>> ops, bool addToBackStack)
        {
            var undos = new List<Action>();
            foreach (var op in ops) undos.Add(op());
            if (addToBackStack) backStack.Push(undos);
        }

        internal List<Fragment> InContainer(int id) => added.Where(f => f.ContainerId == id).ToList();
        internal void DispatchResume() { foreach (var f in added.ToList()) if (!f.Resumed) { f.Resumed = true; f.OnResume(); } }
        internal void DispatchPause() { foreach (var f in added.ToList()) if (f.Resumed) { f.Resumed = false; f.OnPause(); } }
        internal void DispatchDestroy() { foreach (var f in added.ToList()) Detach(f); }
        internal bool HandleBack() => PopBackStackImmediate();
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Func<Action>> ops = new List<Func<Action>>();
        bool backStack;
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() => { manager.Attach(fragment, containerViewId, tag); return () => manager.Detach(fragment); });
            return this;
        }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            ops.Add(() =>
            {
                var old = manager.InContainer(containerViewId);
                var oldTags = old.Select(f => f.Tag).ToList();
                foreach (var f in old) manager.Detach(f);
                manager.Attach(fragment, containerViewId, tag);
                return () => { manager.Detach(fragment); for (int i = 0; i < old.Count; i++) manager.Attach(old[i], containerViewId, oldTags[i]); };
            });
            return this;
        }
        public FragmentTransaction Remove(Fragment fragment)
        {
            ops.Add(() => { var id = fragment.ContainerId; var tag = fragment.Tag; manager.Detach(fragment); return () => manager.Attach(fragment, id, tag); });
            return this;
        }
        public FragmentTransaction AddToBackStack(string name) { backStack = true; return this; }
        public FragmentTransaction SetTransition(int transit) => this;
        public int Commit() { MainLoop.Instance.Enqueue(() => manager.Run(ops, backStack)); return 0; }
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNow() => manager.Run(ops, backStack);
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }
        public bool HomeAsUp { get; private set; }
        public void SetDisplayHomeAsUpEnabled(bool enabled) => HomeAsUp = enabled;
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowTitleEnabled(bool enabled) { }
        public void Show() { }
        public void Hide() { }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        internal Android.Support.V7.Widget.Toolbar Toolbar;
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { Toolbar = toolbar; SupportActionBar = new ActionBar(); if (toolbar != null) toolbar.Bar = SupportActionBar; }
    }
}
