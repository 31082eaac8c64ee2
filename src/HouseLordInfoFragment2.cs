using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Tab shown on the tablet layout for dual charts: two lists side by side, one per chart, each
    /// with its own adapter.
    /// </summary>
    public class HouseLordInfoFragment2 : AscMcVxInterpFragment
    {
        ListView lv1, lv2;
        HouseLordInfoAdapter houseAdapter2;
        List<LordHouseInfo> list1 = new List<LordHouseInfo>();
        List<LordHouseInfo> list2 = new List<LordHouseInfo>();

        public HouseLordInfoFragment2(Activity act)
        {
            var hd1 = StaticAstroData.Hb.GetHouseNameAngleFull;

            // Each of the 12 entries pairs a cusp with the next one; the twelfth wraps back to the
            // first, so it spans from the last cusp to the first.
            for (int i = 0; i < 12; i++)
            {
                var item = hd1.ElementAt(i);
                var item0 = i < 11 ? hd1.ElementAt(i + 1) : hd1.ElementAt(0);

                list1.Add(new LordHouseInfo(item.Key, item.Value, item0.Value, StaticAstroData.Eph, StaticAstroData.Hb, false));
            }

            var hd2 = StaticAstroData.Hb2.GetHouseNameAngleFull;

            for (int i = 0; i < 12; i++)
            {
                var item = hd2.ElementAt(i);
                var item0 = i < 11 ? hd2.ElementAt(i + 1) : hd2.ElementAt(0);

                list2.Add(new LordHouseInfo(item.Key, item.Value, item0.Value, StaticAstroData.Eph2, StaticAstroData.Hb2, true));
            }

            // The first adapter gets both lists; the second gets only the second chart's list and
            // a null second list, which marks it as the second chart.
            HouseAdapter = new HouseLordInfoAdapter(act, list1, list2);
            houseAdapter2 = new HouseLordInfoAdapter(act, list2, null);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is built once and reused, so the adapters and click handlers are attached
            // only once.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.ascmcvx_cusps_info, null);

                lv1 = view.FindViewById<ListView>(Resource.Id.listView1);
                lv2 = view.FindViewById<ListView>(Resource.Id.listView2);
                lv1.Adapter = HouseAdapter;
                lv2.Adapter = houseAdapter2;

                lv1.ItemClick += (sender, e) => HouseAdapter.SelectAndInterpretate(e.Position);
                lv2.ItemClick += (sender, e) => houseAdapter2.SelectAndInterpretate(e.Position);
            }

            return view;
        }
    }
}
