using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;


namespace AstrologicalChartsFree {
    /// <summary>
    /// Tablet screen showing two charts side by side, each list with its own adapter and selection.
    /// </summary>
    public class ObjectsInfoTabletFragment : FragmentView {
        
        public ObjectDetailedInfoAdapter Adapter1 { get; private set; }
        public ObjectDetailedInfoAdapter Adapter2 { get; private set; }

        public ObjectsInfoTabletFragment(Activity act) : base() {
            Adapter1 = new ObjectDetailedInfoAdapter(act);
            // The second adapter reads the second chart's list and uses blue text.
            Adapter2 = new ObjectDetailedInfoAdapter(act, true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            // The view is built once and reused on later calls, so the list handlers are attached
            // only once.
            if (view == null) {
                view = inflater.Inflate(Resource.Layout.objInfoTabletFragmentLayout, null);

                ListView lv1 = view.FindViewById<ListView>(Resource.Id.listViewObjInfoPl);
                lv1.Adapter = Adapter1;

                TextView tv1Time = view.FindViewById<TextView>(Resource.Id.tvTimePl);
                tv1Time.Text = "Gmt = " + StaticAstroData.Eph.DateId.ToString();

                TextView tv1StarTime = view.FindViewById<TextView>(Resource.Id.tvStarTimePl);
                tv1StarTime.Text = GetString(Resource.String.starTime) + " = " + StaticAstroData.ToTimeSpan(StaticAstroData.Hb.StarTime);

                lv1.ItemClick += (sender, e) => {
                    Adapter1.SetSelection(e.Position);
                };

                ListView lv2 = view.FindViewById<ListView>(Resource.Id.listViewObjInfoDir);
                lv2.Adapter = Adapter2;

                TextView tv2Time = view.FindViewById<TextView>(Resource.Id.tvTimeDir);
                tv2Time.Text = "Gmt = " + StaticAstroData.Eph2.DateId.ToString();
            
                TextView textView2StarTime = view.FindViewById<TextView>(Resource.Id.tvStarTimeDir);

                // For chart types 6 to 8 the second chart shows no star time, so the label is
                // hidden instead of filled.
                if (StaticAstroData.ChartTypes >= 6 && StaticAstroData.ChartTypes <= 8) {
                    textView2StarTime.Visibility = ViewStates.Gone;
                }
                else {
                    textView2StarTime.Text = GetString(Resource.String.starTime) + " = " + StaticAstroData.ToTimeSpan(StaticAstroData.Hb2.StarTime);
                }

                StaticAstroData.SetTextBlue(tv2Time);
                StaticAstroData.SetTextBlue(textView2StarTime);

                lv2.ItemClick += (sender, e) => {
                    Adapter2.SetSelection(e.Position);
                };
            }
            return view;
        }
    }
}
