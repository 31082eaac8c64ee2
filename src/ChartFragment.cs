using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Annotation;
using Android.Graphics;
using Android.Support.V4.App;

namespace AstrologicalChartsFree
{
    public class ChartFragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is built once and reused, so later calls return the same circle view; the
            // device type is only checked on the first call.
            if (view == null)
            {
                // Tablet is checked before phablet, so a device flagged as both gets the tablet
                // view.
                if (StaticAstroData.IsTablet)
                {
                    view = new ZodiacCircleTabletView(Activity);
                }
                else if (StaticAstroData.IsFablet)
                {
                    view = new ZodiacCircleFabletView(Activity);

                }
                else
                    view = new ZodiacCircleView(Activity);
            }
            return view;
        }
    }
}
