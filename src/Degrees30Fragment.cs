using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Horary tab of the 30-degree tables: the objects of each sign by degree (Degrees30View),
    /// scrolled.
    /// </summary>
    public class Degrees30Fragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                // The model fills the static rows the view draws.
                new Degrees30ViewModel();
                var table = new Degrees30View(Activity);
                // As the view measures: a cell is a glyph and two strokes; the sign icons, 30 degree
                // columns and the icons again across; the header, the signs' rows and the footer down.
                float size = StaticAstroData.Size + 2 * StaticAstroData.Thickness;
                table.SetMinimumWidth((int)(32 * size + StaticAstroData.Thickness));
                table.SetMinimumHeight((int)(2 * size + size * Degrees30ViewModel.Sizes.Sum() + StaticAstroData.Thickness));
                var scroll = new ScrollView(Activity);
                scroll.AddView(table);
                view = scroll;
            }
            return view;
        }
    }
}
