// Stand-in for Android.Views.View and ViewGroup (Mono.Android): a tree of views with ids, tags,
// visibility and click events; FindViewById<T> searches the tree. Drawing goes to OnDraw.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { CenterHorizontal = 1, Left = 3, CenterVertical = 16, Center = 17 }

    public enum MotionEventActions { Down = 0, Up = 1 }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action) { ActionMasked = action; }
        public MotionEventActions ActionMasked { get; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool FocusableInTouchMode { get; set; }
        public Drawable Background { get; set; }
        public Color? BackgroundColor { get; private set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Resources Resources => Context.Resources;
        /// <summary>
        /// Always null here; Android gives the window's token once the view is attached.
        /// </summary>
        public IBinder WindowToken => null;
        public ViewGroup Parent { get; internal set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>The view takes taps: it has a click or touch handler (buttons and fields take them anyway).</summary>
        public virtual bool Clickable => Click != null || Touch != null;

        public T FindViewById<T>(int id) where T : View { return (T)Find(id); }

        internal virtual View Find(int id) { return Id == id && id != 0 ? this : null; }

        public void ClearFocus() { }
        /// <summary>
        /// Always true here; Android returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus() { return true; }
        public void SetBackgroundColor(Color color) { BackgroundColor = color; }
        public void SetMinimumHeight(int minHeight) { }
        public void SetMinimumWidth(int minWidth) { }
        public void SetPadding(int left, int top, int right, int bottom) { }

        public virtual void Draw(Canvas canvas) { OnDraw(canvas); }
        protected virtual void OnDraw(Canvas canvas) { }

        /// <summary>A tap: touch down and up (a Touch handler may take it), then the click.</summary>
        public virtual bool PerformClick()
        {
            // Android's performClick calls only the click listener; here Touch handlers also get a
            // down and an up first, and can stop the click.
            if (Touch != null)
            {
                var down = new TouchEventArgs(true, new MotionEvent(MotionEventActions.Down));
                Touch(this, down);
                var up = new TouchEventArgs(true, new MotionEvent(MotionEventActions.Up));
                Touch(this, up);
                if (down.Handled || up.Handled) return true;
            }
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool PerformLongClick()
        {
            if (LongClick == null) return false;
            LongClick(this, new LongClickEventArgs(true));
            return true;
        }

        /// <summary>Takes the attributes a layout gives the view.</summary>
        internal virtual void Inflated(XmlAttributeSet attrs, Resources res)
        {
            if (attrs["android:id"] != null) Id = res.Identifier(attrs["android:id"]);
            if (attrs["android:tag"] != null) Tag = new Java.Lang.JavaString(res.Text(attrs["android:tag"]));
            if (attrs["android:enabled"] != null) Enabled = attrs["android:enabled"] == "true";
            switch (attrs["android:visibility"])
            {
                case "gone": Visibility = ViewStates.Gone; break;
                case "invisible": Visibility = ViewStates.Invisible; break;
            }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }

        public void AddView(View child)
        {
            // A child that already has a parent is moved here; Android throws
            // IllegalStateException instead.
            child.Parent?.RemoveView(child);
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveView(View view)
        {
            if (view != null && children.Remove(view)) view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in children) child.Parent = null;
            children.Clear();
        }

        internal override View Find(int id)
        {
            View found = base.Find(id);
            for (int i = 0; found == null && i < children.Count; i++) found = children[i].Find(id);
            return found;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class ContextThemeWrapper : ContextWrapper { }

    [Flags]
    public enum WindowManagerFlags { Fullscreen = 1024 }

    [Flags]
    public enum SoftInput { StateAlwaysHidden = 3 }

    /// <summary>The activity's window: its flags and keyboard mode are inert.</summary>
    public class Window : Java.Lang.Object
    {
        public void AddFlags(WindowManagerFlags flags) { }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
        public void SetSoftInputMode(SoftInput mode) { }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }

    [Flags]
    public enum ShowFlags { Forced = 2 }

    /// <summary>The soft keyboard: inert.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }
}
