// Stands in for Android.Widget and the support-library widgets (RecyclerView, SwipeRefreshLayout, Toolbar,
// FloatingActionButton): views keeping their state and events; list adapters create and bind every row so the host can print them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Text.Method
{
    /// <summary>Nothing uses it; an app file imports its namespace.</summary>
    public class ScrollingMovementMethod : Java.Lang.Object { }
}

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Text
        {
            get => text;
            set => text = value ?? "";
        }
        public string Hint { get; set; }
        public Color HintTextColor { get; private set; }
        public void SetHintTextColor(Color color) => HintTextColor = color;
        internal override string Describe()
        {
            var s = "\"" + Text + "\"";
            if (Text.Length == 0 && !string.IsNullOrEmpty(Hint)) s += " hint=\"" + Hint + "\"";
            if (HintTextColor == Color.Red) s += " hint-red";
            return s;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal bool Password;
        internal override string Describe() => Password ? "\"" + new string('*', Text.Length) + "\"" : base.Describe();
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs()); }
        }
        /// <summary>
        /// Unlike Android's CompoundButton, this refuses a disabled button and always returns true.
        /// The real one toggles regardless of the enabled state and returns whether a listener
        /// handled the click.
        /// </summary>
        public override bool PerformClick() { if (!Enabled) return false; Checked = !Checked; base.PerformClick(); return true; }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public class CheckedChangeEventArgs : EventArgs { }
        internal override string Describe() => (Checked ? "[on]" : "[off]") + (Text.Length > 0 ? " " + base.Describe() : "");
    }

    public class Switch : CompoundButton { public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>What the view shows: "drawable/NAME", "file:PATH", "url:URL" or a bitmap size.</summary>
        public string ImageSource { get; internal set; }
        public void SetImageResource(int resId) => ImageSource = resId == 0 ? null : "drawable/" + ResourceTable.Name(resId);
        internal override string Describe() => ImageSource == null ? "image: none" : "image: " + ImageSource;
    }

    public class ImageButton : ImageView { public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class LinearLayout : ViewGroup { public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class ProgressBar : View
    {
        int progress;
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Lowering Max leaves a larger Progress as it is in this stub, whereas Android's setMax
        /// clamps the current progress down to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;
        public int Progress { get => progress; set => SetProgress(value, false); }
        public virtual void SetProgress(int value, bool animate) => SetProgressInternal(value, false);
        internal virtual void SetProgressInternal(int value, bool fromUser) { progress = Math.Max(0, Math.Min(Max, value)); }
        internal override string Describe() => "progress " + Progress + "/" + Max;
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        internal override void SetProgressInternal(int value, bool fromUser)
        {
            var before = Progress;
            base.SetProgressInternal(value, fromUser);
            // A user change raises ProgressChanged even when the value stays the same. Android
            // calls onProgressChanged only when the progress actually changes.
            if (Progress != before || fromUser) ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(Progress, fromUser));
        }
        internal void SetFromUser(int value) => SetProgressInternal(value, true);
        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress, bool fromUser) { Progress = progress; FromUser = fromUser; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    public enum ToastLength { Short = 0 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => DeviceHost.ShowToast(text);
    }

    public interface IExpandableListAdapter { }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
    {
        internal event Action Changed;
        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract int GetChildrenCount(int groupPosition);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>Shows every group expanded: group rows with their child rows, rebuilt when the adapter notifies.</summary>
    public class ExpandableListView : ListView
    {
        BaseExpandableListAdapter adapter;
        internal readonly List<(View Group, List<View> Children)> Rows = new();
        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetAdapter(IExpandableListAdapter listAdapter)
        {
            adapter = (BaseExpandableListAdapter)listAdapter;
            adapter.Changed += () => PostLayoutPass(Rebuild);
            PostLayoutPass(Rebuild);
        }

        void Rebuild()
        {
            var old = Rows.ToList();
            Rows.Clear(); RemoveAllViews();
            for (int g = 0; g < adapter.GroupCount; g++)
            {
                var gv = adapter.GetGroupView(g, true, g < old.Count ? old[g].Group : null, this);
                var children = new List<View>();
                int n = adapter.GetChildrenCount(g);
                for (int c = 0; c < n; c++)
                    children.Add(adapter.GetChildView(g, c, c == n - 1, g < old.Count && c < old[g].Children.Count ? old[g].Children[c] : null, this));
                Rows.Add((gv, children));
                AddView(gv); foreach (var cv in children) AddView(cv);
            }
        }

        internal void ClickRow(int index)
        {
            int i = 0;
            for (int g = 0; g < Rows.Count; g++)
            {
                if (i++ == index) { Rows[g].Group.PerformClick(); return; }
                for (int c = 0; c < Rows[g].Children.Count; c++)
                    if (i++ == index) { Rows[g].Children[c].PerformClick(); return; }
            }
            throw new ArgumentException("no row " + index);
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        internal Android.Support.V7.App.ActionBar Bar;
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override string Describe() => "\"" + Bar?.Title + "\"" + (Bar != null && Bar.HomeAsUp ? " [up]" : "");
    }

    /// <summary>Creates and binds a holder for every item (no recycling window), so each row can be read and clicked.</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        internal readonly List<ViewHolder> Holders = new List<ViewHolder>();
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// The layout manager is ignored, so rows are built even without one. RecyclerView lays out
        /// and shows nothing until a layout manager is set.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }
        public void SetAdapter(Adapter a)
        {
            adapter = a;
            a.Changed += () => PostLayoutPass(Rebind);
            PostLayoutPass(Rebind);
        }

        void Rebind()
        {
            int n = adapter.ItemCount;
            while (Holders.Count > n) { RemoveView(Holders[Holders.Count - 1].ItemView); Holders.RemoveAt(Holders.Count - 1); }
            for (int i = 0; i < n; i++)
            {
                if (i >= Holders.Count || Holders[i] == null)
                {
                    // The view type is always 0 in this stub, whereas RecyclerView asks the
                    // adapter's GetItemViewType for each position before creating a holder.
                    var h = adapter.OnCreateViewHolder(this, 0);
                    Holders.Insert(i, h);
                    AddView(h.ItemView);
                }
                adapter.OnBindViewHolder(Holders[i], i);
            }
            Children.Clear(); foreach (var h in Holders) { Children.Add(h.ItemView); h.ItemView.Parent = this; }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal event Action Changed;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public void NotifyDataSetChanged() => Changed?.Invoke();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }
}

namespace Android.Support.V7.Widget.Helper
{
    /// <summary>Nothing uses it; an app file imports its namespace.</summary>
    public class ItemTouchHelper : Java.Lang.Object { }
}

namespace Android.Support.V4.Widget
{
    /// <summary>The host's `tap` on it fires Refresh, as a pull gesture would.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        public override bool PerformClick()
        {
            if (!Enabled || Refresh == null) return false;
            Refreshing = true; Refresh(this, EventArgs.Empty); return true;
        }
        internal override string Describe() => Refreshing ? "refreshing" : "";
    }
}

namespace Android.Support.Design.Widget
{
    public class FloatingActionButton : Android.Widget.ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Nothing uses it; three app files import its namespace.</summary>
    public static class ContextCompat { }
}
