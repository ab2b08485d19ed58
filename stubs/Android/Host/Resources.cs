// Stands in for Android's resource system and LayoutInflater internals: resource names<->ids by reflection over the app's
// Resource class (nested Id, Layout, String, Drawable), strings from Resources/values/*.xml, views built from Resources/layout XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace Android.Host
{
    internal static class ResourceTable
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        internal static XNamespace AndroidNs => A;
        static Dictionary<string, Dictionary<string, int>> ids = new();
        static Dictionary<int, (string Type, string Name)> names = new();
        static Dictionary<string, string> strings = new();
        internal static string AppDir;

        internal static void Init(Assembly app, string appDir)
        {
            AppDir = appDir;
            ids = new(); names = new(); strings = new();
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null)
                ?? throw new InvalidOperationException("no Resource class in " + app.GetName().Name);
            foreach (var nested in resource.GetNestedTypes())
            {
                var type = nested.Name.ToLowerInvariant();
                var map = ids[type] = new Dictionary<string, int>();
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int v = (int)f.GetValue(null);
                    map[f.Name] = v;
                    names.TryAdd(v, (type, f.Name));
                }
            }
            var values = Path.Combine(appDir, "Resources", "values");
            if (Directory.Exists(values))
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                    foreach (var s in XDocument.Load(file).Root.Elements("string"))
                        strings[(string)s.Attribute("name")] = s.Value.Replace("\\'", "'").Replace("\\n", "\n").Replace("\\\"", "\"");
        }

        internal static int Id(string type, string name) =>
            ids.TryGetValue(type, out var m) && m.TryGetValue(name, out var v) ? v : 0;
        internal static string Name(int id) => names.TryGetValue(id, out var n) ? n.Name : id.ToString();

        internal static string GetString(int id)
        {
            if (names.TryGetValue(id, out var n) && strings.TryGetValue(n.Name, out var s)) return s;
            // This throws a plain Exception whose message only names Resources$NotFoundException,
            // so a catch for Resources.NotFoundException, the type Android throws, does not match
            // here.
            throw new Exception("Resources$NotFoundException: String resource ID #0x" + id.ToString("x"));
        }

        internal static string LayoutPath(int id)
        {
            if (!names.TryGetValue(id, out var n) || n.Type != "layout") throw new Exception("Resources$NotFoundException: layout ID #0x" + id.ToString("x"));
            return Path.Combine(AppDir, "Resources", "layout", n.Name + ".xml");
        }

        internal static string DrawablePath(int id)
        {
            if (!names.TryGetValue(id, out var n)) return null;
            // Folders are tried in this fixed order and the first file found wins, while Android
            // chooses among density folders by the device's screen density.
            foreach (var dir in new[] { "drawable", "mipmap", "drawable-hdpi", "drawable-xhdpi", "mipmap-hdpi" })
            {
                var d = Path.Combine(AppDir, "Resources", dir);
                if (!Directory.Exists(d)) continue;
                var f = Directory.GetFiles(d, n.Name + ".*").FirstOrDefault();
                if (f != null) return f;
            }
            return null;
        }
    }

    internal sealed class AttributeSet : Java.Lang.Object, Android.Util.IAttributeSet { }

    internal static class Inflater
    {
        static readonly Dictionary<string, Type> known = new(StringComparer.Ordinal)
        {
            ["android.support.v7.widget.RecyclerView"] = typeof(Android.Support.V7.Widget.RecyclerView),
            ["android.support.v7.widget.Toolbar"] = typeof(Android.Support.V7.Widget.Toolbar),
            ["android.support.v4.widget.SwipeRefreshLayout"] = typeof(Android.Support.V4.Widget.SwipeRefreshLayout),
            ["android.support.design.widget.FloatingActionButton"] = typeof(Android.Support.Design.Widget.FloatingActionButton),
            ["com.google.android.gms.maps.MapView"] = typeof(Android.Gms.Maps.MapView),
            ["ffimageloading.views.ImageViewAsync"] = typeof(FFImageLoading.Views.ImageViewAsync),
        };
        static readonly Dictionary<string, Type> resolved = new();

        internal static View Inflate(Context context, int layoutId)
        {
            var path = ResourceTable.LayoutPath(layoutId);
            var doc = XDocument.Load(path);
            return Build(context, doc.Root);
        }

        static Type Resolve(string tag)
        {
            lock (resolved)
            {
                if (resolved.TryGetValue(tag, out var t)) return t;
                if (!known.TryGetValue(tag, out t))
                {
                    t = typeof(View).Assembly.GetType("Android.Widget." + tag);
                    if (t == null)
                    {
                        var slash = tag.Replace('.', '/');
                        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            Type[] types;
                            try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                            t = types.FirstOrDefault(x => typeof(View).IsAssignableFrom(x) &&
                                x.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false) is { } r && (r.Name == tag || r.Name == slash));
                            if (t != null) break;
                        }
                    }
                }
                if (t == null) Console.Error.WriteLine("inflater: unknown view tag " + tag);
                resolved[tag] = t;
                return t;
            }
        }

        static View Create(Type t, Context context) =>
            (View)t.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) }).Invoke(new object[] { context, new AttributeSet() });

        static View Build(Context context, XElement e)
        {
            var type = Resolve(e.Name.LocalName);
            // An unknown tag becomes a FrameLayout or a plain View here, where Android's
            // LayoutInflater throws an InflateException.
            if (type == null) type = e.HasElements ? typeof(Android.Widget.FrameLayout) : typeof(View);
            var view = Create(type, context);
            Apply(view, e);
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                    group.AddView(Build(context, child));
            return view;
        }

        static void Apply(View view, XElement e)
        {
            var A = ResourceTable.AndroidNs;
            string Attr(string name) => (string)e.Attribute(A + name);
            var id = Attr("id");
            if (id != null)
            {
                var name = id.Substring(id.IndexOf('/') + 1);
                view.Id = ResourceTable.Id("id", name);
                if (view.Id == 0) Console.Error.WriteLine("inflater: id " + name + " is not in Resource.Id");
            }
            // Only visibility "gone" is applied, so "invisible" leaves the view visible.
            if (Attr("visibility") == "gone") view.Visibility = ViewStates.Gone;
            if (Attr("enabled") == "false") view.Enabled = false;
            if (view is Android.Widget.TextView tv)
            {
                var text = Attr("text");
                // A text value such as "@string/name" is set as that literal text here, while
                // Android resolves the reference to the string.
                if (text != null) tv.Text = text;
                tv.Hint = Attr("hint");
                if (view is Android.Widget.EditText et && (Attr("inputType") ?? "").IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0) et.Password = true;
            }
            if (view is Android.Widget.ProgressBar pb)
            {
                if (int.TryParse(Attr("max"), out var max)) pb.Max = max;
                if (int.TryParse(Attr("progress"), out var p)) pb.Progress = p;
            }
        }
    }
}
