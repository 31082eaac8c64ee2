// Stand-in for Android.Widget layouts and images (Mono.Android): the layouts only hold their
// children; images hold what they show.
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }
        public void SetGravity(GravityFlags gravity) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    /// <summary>Named by the app in an alias only.</summary>
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>What the view shows: a resource id, a bitmap or a Uri.</summary>
        public object Image { get; private set; }

        public void SetImageBitmap(Bitmap bm) { Image = bm; }
        public void SetImageResource(int resId) { Image = resId; }
        public void SetImageURI(Android.Net.Uri uri) { Image = uri; }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }

        public override bool Clickable => true;
    }
}
