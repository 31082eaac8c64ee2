using System.Collections.Generic;
using System.Linq;
using Android.Graphics;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Palette of the wheel's house lines: the settings "HousesColor" and "HousesColor2" hold an
    /// index into it. The colours are those of the aspect lines (ColorAspect).
    /// </summary>
    public class ColorAdapter
    {
        public static readonly List<Color> Colors = ColorAspect.ListColorAspect.Select(c => c.ColorAsp).ToList();
    }
}
