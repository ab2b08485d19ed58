// Part of the Forms platform stand-in: starts a Forms Application on the main loop, answers DisplayAlert/DisplayActionSheet from typed input,
// runs typed commands on named elements and prints the current page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Forms.Host
{
    public sealed class FormsPlatform
    {
        MainLoop loop;
        Application app;
        Page shown;
        AlertArguments alert;
        ActionSheetArguments sheet;
        readonly List<string> crashes = new List<string>();
        static bool registered;

        /// <summary>Starts the app made by createApp; platform is Device.RuntimePlatform (env FORMS_PLATFORM, default GTK).</summary>
        public string Start(Func<Application> createApp, string platform = null)
        {
            platform ??= Environment.GetEnvironmentVariable("FORMS_PLATFORM") ?? Device.GTK;
            loop = new MainLoop(e => { lock (crashes) crashes.Add(e.ToString()); });
            Device.PlatformServices = new PlatformServices(loop, platform);
            if (!registered) { DependencyService.Register<ISystemResourcesProvider, SystemResources>(); registered = true; }
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => alert = a);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => sheet = a);
            loop.Invoke(() =>
            {
                app = createApp();
                app.SendStart();
                return 0;
            });
            return Settle();
        }

        public void Stop()
        {
            if (loop == null) return;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            loop.Invoke(() => { Application.ClearCurrent(); return 0; });
            loop.Stop();
            loop = null;
        }

        bool WaitingForUser() => alert != null || sheet != null;

        /// <summary>Lets the app finish its work, sends Appearing/Disappearing when the visible page changed, and prints the screen.</summary>
        string Settle()
        {
            for (int i = 0; i < 10; i++)
            {
                loop.WaitIdle(WaitingForUser);
                bool changed = loop.Invoke(() =>
                {
                    var top = VisiblePage();
                    if (top == shown) return false;
                    shown?.SendDisappearing();
                    shown = top;
                    // A shown page is on the platform: its pending alerts and sheets go out.
                    if (top != null) top.IsPlatformEnabled = true;
                    top?.SendAppearing();
                    return true;
                });
                if (!changed) break;
            }
            return loop.Invoke(Screen);
        }

        Page VisiblePage()
        {
            Page p = app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage;
            while (p is IPageContainer<Page> c && c.CurrentPage != null) p = c.CurrentPage;
            return p;
        }

        public string Execute(string command)
        {
            if (loop == null) return "stopped";
            var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string verb = parts[0].ToLowerInvariant();
            string error = null;
            switch (verb)
            {
                case "screen": break;
                case "quit": Stop(); return "bye";
                case "wait":
                    System.Threading.Thread.Sleep((int)(double.Parse(parts.ElementAtOrDefault(1) ?? "1", CultureInfo.InvariantCulture) * 1000));
                    break;
                case "sheet":
                case "alert":
                    error = loop.Invoke(() => Answer(command.Trim().Substring(parts[0].Length).Trim()));
                    break;
                case "back":
                    error = loop.Invoke(Back);
                    break;
                case "tap":
                case "type":
                case "row":
                    if (parts.Length < 2) { error = "usage: " + verb + " NAME ..."; break; }
                    if (WaitingForUser()) { error = "a dialog is open: answer it with sheet CHOICE"; break; }
                    error = loop.Invoke(() =>
                    {
                        var target = Find(VisiblePage(), parts[1]);
                        if (target == null) return "no element named " + parts[1];
                        string arg = parts.Length > 2 ? parts[2] : "";
                        return verb == "tap" ? Tap(target) : verb == "type" ? TypeText(target, arg) : Row(target, arg);
                    });
                    break;
                default:
                    error = "unknown command; use screen, tap NAME, type NAME TEXT, row NAME N, sheet CHOICE, back, wait S, quit";
                    break;
            }
            var screen = Settle();
            return error == null ? screen : "error: " + error + "\n" + screen;
        }

        string Answer(string choice)
        {
            if (alert != null)
            {
                var a = alert;
                bool accept = choice == a.Accept;
                if (!accept && choice != a.Cancel) return "alert buttons are: " + string.Join(", ", new[] { a.Accept, a.Cancel }.Where(b => b != null));
                alert = null;
                a.SetResult(accept);
                return null;
            }
            if (sheet != null)
            {
                var s = sheet;
                var buttons = s.Buttons.ToList();
                string result = null;
                if (choice == s.Cancel || choice == s.Destruction || buttons.Contains(choice)) result = choice;
                else if (int.TryParse(choice, out int n) && n >= 0 && n < buttons.Count) result = buttons[n];
                else return "no such choice: " + choice;
                sheet = null;
                s.SetResult(result == s.Cancel ? null : result);
                return null;
            }
            return "no dialog is open";
        }

        string Back()
        {
            if (WaitingForUser()) return "a dialog is open: answer it with sheet CHOICE";
            var modal = app.NavigationProxy.ModalStack.LastOrDefault();
            var top = modal ?? app.MainPage;
            if (top.SendBackButtonPressed()) return null;
            if (modal != null) { app.MainPage.Navigation.PopModalAsync(); return null; }
            return "nothing to go back to";
        }

        /// <summary>Named elements of a page: its fields holding elements (x:Name fields of XAML pages, named fields of code pages).</summary>
        static List<KeyValuePair<string, Element>> Named(Page page)
        {
            var list = new List<KeyValuePair<string, Element>>();
            for (var t = page.GetType(); t != null && t.Assembly != typeof(Page).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && !f.Name.Contains('<') && f.GetValue(page) is Element e)
                        list.Add(new KeyValuePair<string, Element>(f.Name, e));
            return list;
        }

        static Element Find(Page page, string name) => Named(page).FirstOrDefault(kv => kv.Key == name).Value;

        static string Tap(Element e)
        {
            switch (e)
            {
                case Button b: b.SendClicked(); return null;
                case MenuItem m: ((IMenuItemController)m).Activate(); return null;
                case InputView:
                    var v = (VisualElement)e;
                    v.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    v.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    return null;
                case View view:
                    var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (taps.Count == 0) return "nothing happens on tapping it";
                    foreach (var t in taps) t.SendTapped(view);
                    return null;
            }
            return "cannot tap it";
        }

        static string TypeText(Element e, string text)
        {
            switch (e)
            {
                case InputView i: i.Text = text; return null;
            }
            return "cannot type into it";
        }

        static string Row(Element e, string arg)
        {
            if (!int.TryParse(arg, out int n) || n < 0) return "row needs a number from 0";
            switch (e)
            {
                case ListView lv:
                    if (n >= Items(lv).Count) return "no row " + n;
                    lv.NotifyRowTapped(n, null);
                    return null;
                case Map map:
                    if (n >= map.Pins.Count) return "no pin " + n;
                    map.Pins[n].SendTap();
                    return null;
                case Picker p:
                    if (n >= p.Items.Count) return "no item " + n;
                    p.SelectedIndex = n;
                    return null;
            }
            return "it has no rows";
        }

        static List<object> Items(ListView lv) => lv.ItemsSource == null ? new List<object>() : lv.ItemsSource.Cast<object>().ToList();

        static bool Shown(Element e)
        {
            for (var x = e; x != null && !(x is Page); x = x.Parent)
                if (x is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        static string Source(ImageSource s) => s switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            null => "",
            _ => s.GetType().Name
        };

        static string F(double d) => d.ToString("0.#####", CultureInfo.InvariantCulture);

        string Screen()
        {
            var sb = new StringBuilder();
            foreach (var line in Outbox.Drain()) sb.AppendLine(line);
            lock (crashes) { foreach (var c in crashes) sb.AppendLine("crash: " + c); crashes.Clear(); }
            var page = VisiblePage();
            sb.AppendLine($"page: {page.GetType().Name} \"{page.Title}\"" + (app.NavigationProxy.ModalStack.Count > 0 ? " (modal)" : ""));
            var named = Named(page);
            var toolbar = page.ToolbarItems.Select(t => named.FirstOrDefault(kv => kv.Value == t).Key ?? t.Text);
            if (page.ToolbarItems.Count > 0) sb.AppendLine("toolbar: " + string.Join(" | ", toolbar));
            foreach (var kv in named)
            {
                var e = kv.Value;
                if (e is ToolbarItem) continue;
                string line = $"{kv.Key} {e.GetType().Name} {(Shown(e) ? "visible" : "hidden")}";
                switch (e)
                {
                    case Label l: line += $" text=\"{l.Text}\""; break;
                    case Button b: line += $" text=\"{b.Text}\""; break;
                    case InputView i: line += $" text=\"{i.Text}\""; break;
                    case Image im: line += " source=" + Source(im.Source); break;
                    case Picker p: line += $" selected={p.SelectedIndex} \"{p.SelectedItem}\" items={p.Items.Count}"; break;
                    case ActivityIndicator a: line += " running=" + a.IsRunning; break;
                }
                sb.AppendLine(line);
                if (e is ListView lv)
                {
                    var items = Items(lv);
                    for (int i = 0; i < items.Count; i++) sb.AppendLine($"  [{i}] {RowText(lv, items[i])}");
                }
                if (e is Map map)
                {
                    if (map.VisibleRegion != null)
                        sb.AppendLine($"  region: {F(map.VisibleRegion.Center.Latitude)},{F(map.VisibleRegion.Center.Longitude)} radius {F(map.VisibleRegion.Radius.Meters)} m");
                    for (int i = 0; i < map.Pins.Count; i++)
                        sb.AppendLine($"  pin [{i}] {map.Pins[i].Label} ({F(map.Pins[i].Position.Latitude)},{F(map.Pins[i].Position.Longitude)})");
                }
            }
            if (alert != null) sb.AppendLine($"alert: \"{alert.Title}\" \"{alert.Message}\" buttons: {string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}");
            if (sheet != null)
            {
                var buttons = sheet.Buttons.ToList();
                sb.AppendLine($"sheet: \"{sheet.Title}\" cancel: {sheet.Cancel}");
                for (int i = 0; i < buttons.Count; i++) sb.AppendLine($"  ({i}) {buttons[i]}");
            }
            return sb.ToString();
        }

        /// <summary>The row's cell built from the list's item template and bound to the item.</summary>
        static string RowText(ListView lv, object item)
        {
            var content = lv.ItemTemplate?.CreateContent();
            if (content is DataTemplate) content = null;
            switch (content)
            {
                case TextCell tc: tc.BindingContext = item; return tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail);
            }
            return item?.ToString();
        }
    }
}
