using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Shows the speed list; the view is inflated once and reused when the fragment's view is
    /// created again.
    /// </summary>
    public class SpeedFragment : FragmentView
    {
        private Activity act;
        
        public SpeedFragment(Activity activity)
        {
            act = activity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.speedlist, null);

                var listView = view.FindViewById<ListView>(Resource.Id.listView1);
                // The adapter reads the ephemeris and chart type when it is constructed, so the
                // list shows the chart as it was when the view was first built.
                listView.Adapter = new SpeedAdapter(act);
            }
            return view;
        }
    }
}
