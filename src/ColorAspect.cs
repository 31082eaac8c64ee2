using Android.Graphics;

namespace AstrologicalChartsFree;
/// <summary>
/// Fixed palette for aspect lines. Id equals list index, which the adapter's swatch ids 0 to 7 rely
/// on.
/// </summary>
public class ColorAspect {
    public static readonly System.Collections.Generic.List<ColorAspect> ListColorAspect;

    static ColorAspect() {
        var _listColorAspect = new System.Collections.Generic.List<ColorAspect>();

        _listColorAspect.Add(new ColorAspect(0, Color.Yellow));
        _listColorAspect.Add(new ColorAspect(1, Color.Orange));
        _listColorAspect.Add(new ColorAspect(2, Color.DeepPink));
        _listColorAspect.Add(new ColorAspect(3, Color.Red));
        _listColorAspect.Add(new ColorAspect(4, Color.Aqua));
        // A darker green than the named Green constant, giving the RGB value (0, 126, 0).
        _listColorAspect.Add(new ColorAspect(5, Color.Rgb(0, 126, 0)));
        _listColorAspect.Add(new ColorAspect(6, Color.Purple));
        _listColorAspect.Add(new ColorAspect(7, Color.Blue));

        ListColorAspect = _listColorAspect;
    }

    public ColorAspect(int id, Color color) {
        Id = id;
        ColorAsp = color;
    }

    public int Id { get; private set; }
    public Color ColorAsp { get; private set; }
}
