using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Phone tab of the house cusps, their lords and Asc/Mc/Vx: one list holding both charts of a
    /// dual chart (HouseLordInfoFragment2 is the tablet's two-list twin).
    /// </summary>
    public class HouseLordInfoFragment : AscMcVxInterpFragment
    {
        public HouseLordInfoFragment(Activity act, bool dualChart)
        {
            HouseAdapter = new HouseLordInfoAdapter(act, dualChart);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Built once, so the click handler is attached only once.
            if (view == null)
            {
                var lv = new ListView(Activity);
                lv.Id = Resource.Id.listView1;
                lv.Adapter = HouseAdapter;
                lv.ItemClick += (sender, e) => HouseAdapter.SelectAndInterpretate(e.Position);
                view = lv;
            }
            return view;
        }
    }
}
