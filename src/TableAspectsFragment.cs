using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Phone tab of the aspect table: TableAspectsView at the size of its grid, scrolled.
    /// </summary>
    public class TableAspectsFragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                var table = new TableAspectsView(Activity);
                // Square cells 1.4 symbols wide, as the view draws them; a dual chart with
                // "AspectsBetween" above 1 stacks the base chart's grid one symbol below the first.
                float pace = StaticAstroData.SizeAsp * 1.4f, line = StaticAstroData.Thickness;
                float height = table.HeightCount * pace + line;
                if (StaticAstroData.IsDualChart && SettingsDataContext.Sdc["AspectsBetween"].ObjToInt() > 1)
                    height = 2 * height + StaticAstroData.SizeAsp;
                table.SetMinimumWidth((int)(table.WidthCount * pace + 2 * line));
                table.SetMinimumHeight((int)(height + line));
                var scroll = new ScrollView(Activity);
                scroll.AddView(table);
                view = scroll;
            }
            return view;
        }
    }
}
