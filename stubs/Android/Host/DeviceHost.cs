// Stands in for the Android device: starts the app named by its AndroidManifest.xml, keeps the activity back stack,
// services, dialogs, toasts and outside intents, runs host commands on the main loop and prints the screen as text.
using System;
using System.Threading;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public static class DeviceHost
    {
        static readonly object gate = new object();
        static MainLoop loop;
        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> events = new List<string>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly HashSet<Type> noHistory = new HashSet<Type>();
        static int startId;

        /// <summary>Loads appDir/AndroidManifest.xml and appDir/Resources, creates the Application, then launches the launcher activity.</summary>
        public static void Start(Assembly app, string appDir)
        {
            if (loop != null) Stop();
            Process = new CancellationTokenSource();
            ResourceTable.Init(app, appDir);
            var manifest = XDocument.Load(Path.Combine(appDir, "AndroidManifest.xml"));
            var A = ResourceTable.AndroidNs;
            var application = manifest.Root.Element("application");
            Type Find(string name) => name == null ? null : app.GetType(name);
            Type launcher = null;
            foreach (var act in application?.Elements("activity") ?? Enumerable.Empty<XElement>())
            {
                var t = Find((string)act.Attribute(A + "name"));
                if (t == null) { Console.Error.WriteLine("manifest: no activity type " + (string)act.Attribute(A + "name")); continue; }
                if ((string)act.Attribute(A + "noHistory") == "true") noHistory.Add(t);
                if (act.Descendants("action").Any(x => (string)x.Attribute(A + "name") == "android.intent.action.MAIN") &&
                    act.Descendants("category").Any(x => (string)x.Attribute(A + "name") == "android.intent.category.LAUNCHER"))
                    launcher = t;
            }
            if (launcher == null) throw new InvalidOperationException("the manifest names no MAIN/LAUNCHER activity");
            // An application name that matches no type falls back to the plain Application class
            // here; on Android a manifest naming a class that cannot be loaded makes the app fail
            // to start.
            var appType = Find((string)application?.Attribute(A + "name")) ?? typeof(Application);

            loop = new MainLoop(OnCrash);
            MainLoop.Instance = loop;
            Android.Net.ConnectivityManager.Online = true;
            loop.Send(_ =>
            {
                var instance = (Application)Activator.CreateInstance(appType);
                Application.Context = instance;
                instance.OnCreate();
                // The first intent carries only the launcher component; on Android the launcher's
                // intent also has action MAIN and category LAUNCHER, so code reading Intent.Action
                // in the first activity sees a different value here.
                Launch(new Intent(instance, launcher));
            }, null);
            loop.WaitIdle();
        }

        /// <summary>The app's process: cancelled when the host stops, which ends the app's Java threads.</summary>
        internal static CancellationTokenSource Process = new CancellationTokenSource();

        public static void Stop()
        {
            var l = loop;
            if (l == null) return;
            try
            {
                l.Send(_ =>
                {
                    foreach (var a in stack.ToList().AsEnumerable().Reverse()) { try { a.PerformPause(); a.PerformStop(); a.PerformDestroy(); } catch (Exception) { } }
                    foreach (var s in services.Values.ToList()) { try { s.OnDestroy(); } catch (Exception) { } }
                }, null);
            }
            catch (Exception) { }
            l.Stop();
            Process.Cancel();
            lock (gate) { stack.Clear(); dialogs.Clear(); events.Clear(); services.Clear(); noHistory.Clear(); }
            loop = null; MainLoop.Instance = null;
        }

        static void OnCrash(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException { InnerException: { } inner }) e = inner;
            if (Android.Runtime.AndroidEnvironment.Raise(e)) return;
            lock (gate) events.Add("crash: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine("crash: " + e);
        }

        /// <summary>An exception that escaped a background thread the stand-in runs (Java.Lang.Thread).</summary>
        internal static void Crash(Exception e) { if (loop != null) loop.Enqueue(() => OnCrash(e)); else Console.Error.WriteLine(e); }

        static Activity Top { get { lock (gate) return stack.LastOrDefault(); } }

        // ---- activities ----
        internal static void StartActivity(Intent intent)
        {
            // Intents without an Activity component are only recorded as an event line and never
            // matched against the manifest's intent filters, where Android would resolve them or
            // throw ActivityNotFoundException.
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
            {
                lock (gate) events.Add("intent: " + intent);
                return;
            }
            loop.Enqueue(() => Launch(intent));
        }

        static void Launch(Intent intent)
        {
            var prev = Top;
            // ClearTask is the only intent flag read here, and launch modes are not read at all,
            // so ClearTop, SingleTop and NewTask start a fresh instance on top of the stack.
            if ((intent.Flags & ActivityFlags.ClearTask) != 0)
            {
                foreach (var old in stack.ToList()) Destroy(old, old == prev);
                prev = null;
            }
            var a = (Activity)Activator.CreateInstance(intent.Component);
            a.Intent = intent;
            prev?.PerformPause();
            lock (gate) stack.Add(a);
            a.PerformCreate(null);
            a.PerformResume();
            if (prev != null && stack.Contains(prev))
            {
                prev.PerformStop();
                if (noHistory.Contains(prev.GetType())) Destroy(prev, false);
            }
        }

        static void Destroy(Activity a, bool running)
        {
            if (running) a.PerformPause();
            a.PerformStop();
            a.PerformDestroy();
            lock (gate) { stack.Remove(a); dialogs.RemoveAll(d => d.Owner == a); }
        }

        internal static void Finish(Activity a) => loop.Enqueue(() =>
        {
            if (!stack.Contains(a)) return;
            bool wasTop = a == Top;
            Destroy(a, wasTop && a.Resumed);
            var top = Top;
            if (wasTop && top != null && !top.Resumed) top.PerformResume();
        });

        // ---- services ----
        static Service GetService(Type t)
        {
            if (!services.TryGetValue(t, out var s))
            {
                // The service is created without Service.OnCreate being called, while Android
                // calls OnCreate once before the first OnStartCommand.
                s = (Service)Activator.CreateInstance(t);
                services[t] = s;
            }
            return s;
        }

        internal static ComponentName StartService(Intent intent)
        {
            var t = intent.Component;
            loop.Enqueue(() => GetService(t).OnStartCommand(intent, 0, ++startId));
            // The returned ComponentName is always empty, whereas Android returns the name of the
            // service that was started.
            return new ComponentName();
        }

        // ---- dialogs, toasts ----
        internal static void ShowDialog(Dialog d) { lock (gate) { dialogs.Remove(d); dialogs.Add(d); } }
        internal static void DismissDialog(Dialog d) { lock (gate) dialogs.Remove(d); }
        /// <summary>
        /// A toast is kept only as an event line that the next screen print shows once and then
        /// clears, with no display duration as on Android.
        /// </summary>
        internal static void ShowToast(string text) { lock (gate) events.Add("toast: " + text); }
        static Dialog TopDialog { get { lock (gate) return dialogs.LastOrDefault(); } }

        /// <summary>Runs one host command on the main loop, lets the app settle, and returns the screen text.</summary>
        public static string Execute(string command)
        {
            if (loop == null) return "error: not started";
            command = (command ?? "").Trim();
            var sp = command.IndexOf(' ');
            var verb = sp < 0 ? command : command.Substring(0, sp);
            var rest = sp < 0 ? "" : command.Substring(sp + 1).Trim();
            string error = null;
            if (verb == "quit") { Stop(); return "bye"; }
            if (verb == "wait")
            {
                double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var secs);
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, secs)));
            }
            else if (verb == "network")
                Android.Net.ConnectivityManager.Online = rest != "off";
            else if (verb != "screen" && verb != "")
            {
                try { loop.Send(_ => error = Run(verb, rest), null); }
                catch (Exception e) { OnCrash(e); }
            }
            loop.WaitIdle();
            string screen = null;
            loop.Send(_ => { DrawDirty(); screen = Screen(); }, null);
            return error == null ? screen : "error: " + error + "\n" + screen;
        }

        static string Run(string verb, string rest)
        {
            var args = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var top = Top;
            switch (verb)
            {
                case "tap":
                {
                    var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) return "tap needs an id";
                    int n = parts.Length > 1 && int.TryParse(parts[1], out var k) ? k : 0;
                    var v = FindVisible(parts[0], n);
                    if (v == null) return "no visible view " + rest;
                    if (!v.Enabled) return parts[0] + " is disabled";
                    if (!v.PerformClick()) return parts[0] + " has no click handler";
                    return null;
                }
                case "type":
                {
                    if (args.Length == 0) return "type needs an id";
                    var v = FindVisible(args[0], 0);
                    var text = args.Length > 1 ? args[1] : "";
                    if (v == null) return "no visible view " + args[0];
                    if (!v.Enabled) return args[0] + " is disabled";
                    switch (v)
                    {
                        case SeekBar sb: if (!int.TryParse(text, out var p)) return "not a number: " + text; sb.SetFromUser(p); break;
                        case CompoundButton cb: cb.Checked = text == "on" || text == "true" || text == "1"; break;
                        case TextView tv: tv.Text = text; break;
                        default: return args[0] + " takes no text";
                    }
                    return null;
                }
                case "row":
                {
                    var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 2 || !int.TryParse(parts[1], out var n)) return "row needs an id and a number";
                    var v = FindVisible(parts[0], 0);
                    switch (v)
                    {
                        case Android.Support.V7.Widget.RecyclerView rv:
                            if (n < 0 || n >= rv.Holders.Count) return "no row " + n;
                            rv.Holders[n].ItemView.PerformClick(); return null;
                        case ExpandableListView ev: ev.ClickRow(n); return null;
                        default: return "no list " + parts[0];
                    }
                }
                case "touch":
                {
                    var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 3) return "touch needs an id, x and y";
                    var v = FindVisible(parts[0], 0);
                    if (v == null) return "no visible view " + parts[0];
                    float x = float.Parse(parts[1], CultureInfo.InvariantCulture), y = float.Parse(parts[2], CultureInfo.InvariantCulture);
                    DrawDirty();
                    // Events go straight to the view's OnTouchEvent rather than through
                    // dispatchTouchEvent as on Android, so parents get no chance to intercept and
                    // touch listeners are not called on that path.
                    v.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, 0));
                    v.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, x, y, 0));
                    return null;
                }
                case "back":
                {
                    var d = TopDialog;
                    // Back on a cancelable dialog only dismisses it, whereas Android calls cancel,
                    // which also fires the dialog's cancel listener.
                    if (d != null) { if (d.Cancelable) d.Dismiss(); return null; }
                    if (top == null) return "no activity";
                    top.OnBackPressed();
                    return null;
                }
                case "dialog":
                {
                    var d = TopDialog;
                    if (d == null) return "no dialog";
                    return d.Press(rest) ? null : "dialog has no " + rest;
                }
                case "menu":
                {
                    if (top == null) return "no activity";
                    int id = rest == "home" || rest == "up" ? Android.Resource.Id.Home : ResourceTable.Id("id", rest);
                    if (id == 0) return "no menu item " + rest;
                    top.OnOptionsItemSelected(new MenuItem(id));
                    return null;
                }
                default: return "unknown command " + verb;
            }
        }

        // ---- screen ----
        static IEnumerable<View> Walk(View v, bool visibleOnly)
        {
            if (v == null || (visibleOnly && v.Visibility != ViewStates.Visible)) yield break;
            yield return v;
            if (v is ViewGroup g)
                foreach (var c in g.Children.ToList())
                    foreach (var d in Walk(c, visibleOnly)) yield return d;
        }

        static View FindVisible(string idName, int n)
        {
            int id = ResourceTable.Id("id", idName);
            if (id == 0) return null;
            return Walk(Top?.ContentView, true).Where(v => v.Id == id).Skip(n).FirstOrDefault();
        }

        static void DrawDirty()
        {
            foreach (var v in Walk(Top?.ContentView, true).ToList())
                if (v.Dirty && v.OverridesOnDraw)
                {
                    using var bm = new SkiaSharp.SKBitmap(View.CanvasWidth, View.CanvasHeight);
                    try { v.PerformDraw(new Android.Graphics.Canvas(new Android.Graphics.Bitmap(bm))); }
                    catch (Exception e) { OnCrash(e); }
                }
                else v.Dirty = false;
        }

        static string Screen()
        {
            var sb = new StringBuilder();
            var top = Top;
            if (top == null) sb.Append("activity: none\n");
            else
            {
                sb.Append("activity: ").Append(top.GetType().Name);
                var title = (top as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar?.Title ?? top.Title;
                if (!string.IsNullOrEmpty(title)) sb.Append(" \"").Append(title).Append('"');
                sb.Append('\n');
                Print(sb, top.ContentView, 1);
            }
            lock (gate)
            {
                foreach (var d in dialogs) sb.Append(d is ProgressDialog ? "" : "dialog: ").Append(d.Describe()).Append('\n');
                foreach (var e in events) sb.Append(e).Append('\n');
                events.Clear();
            }
            return sb.ToString().TrimEnd('\n');
        }

        static void Print(StringBuilder sb, View v, int depth)
        {
            if (v == null) return;
            bool shown = v.Id != 0;
            if (shown) Line(sb, v, depth, null);
            if (v.Visibility != ViewStates.Visible) return;
            int inner = shown ? depth + 1 : depth;
            switch (v)
            {
                case Android.Support.V7.Widget.RecyclerView rv:
                    for (int i = 0; i < rv.Holders.Count; i++)
                    {
                        sb.Append(new string(' ', 2 * inner)).Append('[').Append(i).Append("]\n");
                        PrintRow(sb, rv.Holders[i].ItemView, inner + 1);
                    }
                    return;
                case ExpandableListView ev:
                    int n = 0;
                    foreach (var (group, children) in ev.Rows)
                    {
                        sb.Append(new string(' ', 2 * inner)).Append('[').Append(n++).Append("] group\n");
                        PrintRow(sb, group, inner + 1);
                        foreach (var c in children)
                        {
                            sb.Append(new string(' ', 2 * inner + 2)).Append('[').Append(n++).Append("] child\n");
                            PrintRow(sb, c, inner + 2);
                        }
                    }
                    return;
            }
            if (v is ViewGroup g)
                foreach (var c in g.Children.ToList()) Print(sb, c, inner);
        }

        static void PrintRow(StringBuilder sb, View row, int depth)
        {
            if (row.Id == 0 && !(row is ViewGroup)) { Line(sb, row, depth, "-"); return; }
            Print(sb, row, depth);
        }

        static void Line(StringBuilder sb, View v, int depth, string name)
        {
            sb.Append(new string(' ', 2 * depth)).Append(name ?? ResourceTable.Name(v.Id)).Append(' ').Append(v.GetType().Name);
            if (v.Visibility == ViewStates.Gone) sb.Append(" gone");
            if (!v.Enabled) sb.Append(" disabled");
            string state;
            try { state = v.Describe(); } catch (Exception e) { state = "(" + e.GetType().Name + ")"; }
            if (!string.IsNullOrEmpty(state)) sb.Append(' ').Append(state.Replace("\n", "\\n"));
            sb.Append('\n');
        }
    }
}
