// Stand-in for Android.Graphics.Drawables (Mono.Android): drawables hold their values; drawing is inert.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal int ResourceId;
        /// <summary>
        /// Bounds are ignored, unlike Android.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape shape) { Shape = shape; }
        public Shapes.Shape Shape { get; }
        public Paint Paint { get; } = new Paint();
        public void Draw(Canvas canvas) { }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public class Shape : Java.Lang.Object { }
    public class OvalShape : Shape { }
}
