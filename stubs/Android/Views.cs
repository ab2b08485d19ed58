// Stands in for Android.Views (View, ViewGroup, LayoutInflater, Window, menu items, touch events). No rendering or measuring:
// views keep their state and events; Invalidate marks a view for an OnDraw on a notional canvas done by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }

        /// <summary>Notional size of a view's canvas when the host draws it (no measuring).</summary>
        internal const int CanvasWidth = 1080, CanvasHeight = 720;
        internal bool Dirty;
        IOnClickListener clickListener;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }

        public event EventHandler Click;

        /// <summary>
        /// The listener and the Click event are kept apart here, so both run. In Xamarin.Android
        /// they share the view's single listener slot, so setting one replaces the other.
        /// </summary>
        public void SetOnClickListener(IOnClickListener listener) => clickListener = listener;
        public virtual bool PerformClick()
        {
            // A disabled view refuses the click in this stub. Android's performClick still calls
            // the listener on a disabled view, because the enabled check is made during touch
            // handling.
            if (!Enabled) return false;
            bool handled = Click != null || clickListener != null;
            Click?.Invoke(this, EventArgs.Empty);
            clickListener?.OnClick(this);
            return handled;
        }

        public View FindViewById(int id) => id == Id && id != 0 ? this : FindInChildren(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual View FindInChildren(int id) => null;

        public void Invalidate() => Dirty = true;
        public void PostInvalidate() => Dirty = true;

        protected virtual void OnDraw(Canvas canvas) { }
        internal void PerformDraw(Canvas canvas) { Dirty = false; OnDraw(canvas); }
        internal bool OverridesOnDraw => GetType().GetMethod("OnDraw", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).DeclaringType != typeof(View);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>The state the host prints for this view (text, checked, progress, image ...).</summary>
        internal virtual string Describe()
        {
            var own = GetType().GetMethod("ToString", Type.EmptyTypes).DeclaringType;
            return own != typeof(View) && own != typeof(Java.Lang.Object) && own != typeof(object) ? ToString() : "";
        }
    }

    public interface IViewParent { }

    public class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        // Like a layout pass: runs once after the current message, however often it is asked for before then.
        bool layoutPending;
        internal void PostLayoutPass(Action pass)
        {
            if (layoutPending) return;
            layoutPending = true;
            MainLoop.Instance.Enqueue(() => { layoutPending = false; pass(); });
        }

        /// <summary>
        /// A child that already has a parent is moved here. Android's addView throws
        /// IllegalStateException instead, so the child must first be removed from its old parent.
        /// </summary>
        public virtual void AddView(View child)
        {
            (child.Parent as ViewGroup)?.Children.Remove(child);
            Children.Add(child); child.Parent = this;
        }
        public void RemoveView(View child) { if (Children.Remove(child)) child.Parent = null; }
        public void RemoveAllViews() { foreach (var c in Children) c.Parent = null; Children.Clear(); }

        internal override View FindInChildren(int id)
        {
            foreach (var c in Children.ToList())
            {
                var v = c.FindViewById(id);
                if (v != null) return v;
            }
            return null;
        }
    }

    /// <summary>Builds views from the app's Resources/layout XML (see Android.Host.Inflater).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Inflater.Inflate(context, resource);
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }
    }

    [Flags] public enum WindowManagerFlags { DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// The body is empty, so the flags have no effect, whereas Android sets them on the
        /// window's layout attributes.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) { }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id) { ItemId = id; }
        public int ItemId { get; }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float x, y;
        MotionEvent(MotionEventActions action, float x, float y) { Action = action; this.x = x; this.y = y; }
        public MotionEventActions Action { get; }
        public float GetX() => x;
        public float GetY() => y;
        /// <summary>
        /// The down time, event time and meta state are dropped in this stub. Android's MotionEvent
        /// keeps them and reports them through its getters.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
    }
}

namespace Android.Support.V4.View
{
    public class ViewPager : Android.Views.ViewGroup
    {
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
    }
}
