using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace AstrologicalChartsFree {
    /// <summary>
    /// Tablet screen pairing the planet list with the house-lord list of the first chart.
    /// </summary>
    public class ObjectsInfoTablet0Fragment : AscMcVxInterpFragment {

        public ObjectDetailedInfoAdapter PlanetAdapter { get; private set; }

        private ListView lvObj;
        private ListView lvHouse;

        public ObjectsInfoTablet0Fragment(Activity act) : base() {
            PlanetAdapter = new ObjectDetailedInfoAdapter(act);
            // HouseAdapter is declared on the base class; it must be set before OnCreateView
            // assigns it to the list.
            HouseAdapter = new HouseLordInfoAdapter(act, false, false);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            // Built once; repeated calls return the same view without adding handlers again.
            if (view == null) {
                view = inflater.Inflate(Resource.Layout.objInfoTablet0FragmentLayout, null);

                lvObj = view.FindViewById<ListView>(Resource.Id.t0ListViewObjInfo);
                lvObj.Adapter = PlanetAdapter;

                var tvTime = view.FindViewById<TextView>(Resource.Id.t0TvStarTime);
                tvTime.Text = GetString(Resource.String.starTime) + " = " + StaticAstroData.ToTimeSpan(StaticAstroData.Hb.StarTime);

                lvHouse = view.FindViewById<ListView>(Resource.Id.t0LvHouse);
                lvHouse.Adapter = HouseAdapter;

                lvObj.ItemClick += (sender, e) => {
                    PlanetAdapter.SetSelection(e.Position);
                };

                lvHouse.ItemClick += (sender, e) => {
                    HouseAdapter.SelectAndInterpretate(e.Position);
                };
            }
            return view;
        }
    }
}
