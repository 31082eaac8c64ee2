using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    //Класс для рабочего листа
    public class AntisesConjRow
    {
        /// <summary>
        /// Aspect entries 20 and 21 are used as antiscion and contra-antiscion; they depend on the
        /// order of Aspect.ListAspect.
        /// </summary>
        static Aspect aspAntis = Aspect.ListAspect[20];
        static Aspect aspContrAntis = Aspect.ListAspect[21];

        public SkyInstanceNameValue Instance { get; private set;}
        public string AntisValue { get; private set;}
		public Zodiac AntisZod { get; private set;}
        public string AntisHouse { get; private set;}
        public int[] AntisConj { get; private set;}
        public string CantisValue { get;private set;}
		public Zodiac CantisZod { get; private set;}
		public string CantisHouse { get; private set;}
        public int[] CantisConj { get; private set;}

		/// <summary>
		/// Set by the adapter before rows are built; the constructor reads whichever list matches
		/// the point's chart.
		/// </summary>
		public static IEnumerable<SkyInstanceNameValue> Instances { get; set;}
        public static IEnumerable<SkyInstanceNameValue> Instances2 { get; set;}

        /// <summary>
        /// Works out one point's antiscion and contra-antiscion and the points and cusps it falls
        /// on.
        /// </summary>
        public AntisesConjRow(SkyInstanceNameValue inst, bool horar = false)
        {
            Instance = inst;
            // Mirror axes: 90 for the antiscion and 0 for the contra-antiscion.
            double dualAntis = StaticAstroData.GetAntis(inst.Value, 90);
            double dualContrAntis = StaticAstroData.GetAntis(inst.Value, 0);
            InfoResult infoAntis = StaticAstroData.ToDegreeMinuteZod(dualAntis);
            InfoResult infoContrAntis = StaticAstroData.ToDegreeMinuteZod(dualContrAntis);
            AntisValue = infoAntis.Value;
            CantisValue = infoContrAntis.Value;
			AntisZod = infoAntis.Zod;
			CantisZod = infoContrAntis.Zod;

            List<int> resAntis = new List<int>();
        	List<int> resContrAntis = new List<int>();
            foreach (SkyInstanceNameValue inst2 in inst.IsSecond ? AntisesConjRow.Instances2 : AntisesConjRow.Instances)
            {
                if (aspAntis.IsAspecting(inst.Value, inst2.Value, inst.Instance.PlanetEnum, inst2.Instance.PlanetEnum).IsAspecting)
                {
                    // Horary rows use the planet's own icon, other charts the icon stored on the
                    // value.
                    if(horar)
                        resAntis.Add(inst2.Instance.GetResourceId());
                    else
                        resAntis.Add(inst2.ResId);
                }

                if (aspContrAntis.IsAspecting(inst.Value, inst2.Value, inst.Instance.PlanetEnum, inst2.Instance.PlanetEnum).IsAspecting)
                {
                    if (horar)
                        resContrAntis.Add(inst2.Instance.GetResourceId());
                    else
                        resContrAntis.Add(inst2.ResId);
                }
            }

            HomesBase hb = inst.IsSecond ? StaticAstroData.Hb2 : StaticAstroData.Hb;
            double[] CurHouses = hb.AllHoses;

            // The Asc and Mc are checked apart only when they are not already the 1st and 10th
            // cusps; a cusp match in the loop below overwrites them.
            if (!hb.IsAscIsOne) 
            {
                if (aspAntis.IsAspecting(inst.Value, hb.HousesGroup.Asc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
                    AntisHouse = "As";
                if (aspContrAntis.IsAspecting(inst.Value, hb.HousesGroup.Asc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
                    CantisHouse = "As";
            }
            if (!hb.IsMcIsTen)
            {
                if (aspAntis.IsAspecting(inst.Value, hb.HousesGroup.Mc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
                    AntisHouse = "Mc";
                if (aspContrAntis.IsAspecting(inst.Value, hb.HousesGroup.Mc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
                    CantisHouse = "Mc";
            }
            
            int i = 0;
			foreach (double value in CurHouses)
            {
                // Only the first 12 entries map to house names; if several match, the last one
                // wins.
                if (aspAntis.IsAspecting(inst.Value, value, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting && i < 12)
					AntisHouse = HouseSetting.ListHouseSettings[i].HomeNameShort;
				if (aspContrAntis.IsAspecting(inst.Value, value, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting && i < 12)
					CantisHouse = HouseSetting.ListHouseSettings[i].HomeNameShort;
				i++;
            }

            // Left null when nothing matches, which the adapter checks for.
            if (resAntis.Any())
				AntisConj = resAntis.ToArray();
            if (resContrAntis.Any())
                CantisConj = resContrAntis.ToArray();
        }
    }

    //Класс фрагмента
	public class AntisesConjFragment : FragmentView
    {
        Activity act;

        public AntisesConjFragment(Activity activity)
        {
            this.act = activity;
        }

  		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			if (view == null)
			{
				//Events and setters
				view = inflater.Inflate(Resource.Layout.AntisConjTableFragment, null);
				ListView lst = view.FindViewById<ListView>(Resource.Id.lstAntisConj);
				lst.Adapter = new AntisesConjAdapter(act);
				// The speed header is shown only on tablets with a single chart, matching when
				// speeds are loaded.
				if (!StaticAstroData.IsTablet || StaticAstroData.ChartTypes > 1)
					view.FindViewById<TextView>(Resource.Id.txtForTablet).Visibility = ViewStates.Gone; 
			}
			return view;
		}
	}

    //Непосредственно адаптер
	public class AntisesConjAdapter : BaseAdapter<AntisesConjRow>
    {
        Activity act;
		int blueCount;
        List<AntisesConjRow> list = new List<AntisesConjRow>();
        List<View> views = new List<View>();

        EphemeridesMidle eph;
		static string mask = "0.00";
		static string pers = "%";
		Dictionary<Planet, float> dictPlanetAvgSpeed;

        public AntisesConjAdapter(Activity context)
        {
            this.act = context;

            // ChartTypes 0 and 1 are single charts built in horary mode; 2 and above list the
            // first chart, then the second when it is a dual chart.
            if (StaticAstroData.ChartTypes < 2)
            {
                if (StaticAstroData.ChartTypes == 0)
                {
                    AntisesConjRow.Instances = SkyInstanceNameValue.ListInstanceUse;
                    list.AddRange(AntisesConjRow.Instances.Select(s => new AntisesConjRow(s, true)));
                }
                else
                {
					AntisesConjRow.Instances2 = SkyInstanceNameValue2.ListInstanceUse2;
					list.AddRange(AntisesConjRow.Instances2.Select(s => new AntisesConjRow(s, true)));
				}
				blueCount = list.Count;
				// Speeds are loaded only on tablets; phones get a separate speed tab instead.
				if(StaticAstroData.IsTablet)
				{
					eph = StaticAstroData.ChartTypes == 1 ? StaticAstroData.Eph2 : StaticAstroData.Eph;
					if(AstroDataContext.IsHelioCentr)
						dictPlanetAvgSpeed = SpeedAdapter.GetDictPlanetAvgSpeed(true);
					else
						dictPlanetAvgSpeed = SpeedAdapter.GetDictPlanetAvgSpeed(false);
				}
            }
            else
            {
				AntisesConjRow.Instances = SkyInstanceNameValue.ListInstanceUse;
                list.AddRange(AntisesConjRow.Instances.Select(s => new AntisesConjRow(s, false)));
                blueCount = list.Count;

                if (StaticAstroData.IsDualChart)
                {
					AntisesConjRow.Instances2 = SkyInstanceNameValue2.ListInstanceUse2;
					list.AddRange(AntisesConjRow.Instances2.Select(s => new AntisesConjRow(s, false)));
                }
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override AntisesConjRow this[int position]
        {
            get { return list[position]; }
        }
        public override int Count
        {
            get { return list.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < views.Count)
                return views[position];
            // Rows before position are built first, so each row is cached at its own position.
            while (views.Count < position)
                GetView(views.Count, null, parent);

            AntisesConjRow row = list[position];
            View view = act.LayoutInflater.Inflate(Resource.Layout.AntisConjTableRow, null);

            TextView txtAntisValue = view.FindViewById<TextView>(Resource.Id.txtAntisValue);
            txtAntisValue.Text = row.AntisValue;
            view.FindViewById<ImageView>(Resource.Id.imgAntisZod).SetImageResource(row.AntisZod.ResourceId);
            LinearLayout llAntisConj = view.FindViewById<LinearLayout>(Resource.Id.llAntisConj);
            if (row.AntisConj != null)
                AddImages(row.AntisConj, llAntisConj);
            if (!string.IsNullOrEmpty(row.AntisHouse))
                llAntisConj.AddView(GetTextHouse(position, row.AntisHouse));

            TextView txtCantisValue = view.FindViewById<TextView>(Resource.Id.txtCantisValue);
            txtCantisValue.Text = row.CantisValue;
            view.FindViewById<ImageView>(Resource.Id.imgCantisZod).SetImageResource(row.CantisZod.ResourceId);
            LinearLayout llCantisConj = view.FindViewById<LinearLayout>(Resource.Id.llCantisConj);
			if (row.CantisConj != null)
				AddImages(row.CantisConj, llCantisConj);
            if (!string.IsNullOrEmpty(row.CantisHouse))
				llCantisConj.AddView(GetTextHouse(position, row.CantisHouse));

            if (position >= blueCount)
            {
                view.FindViewById<ImageView>(Resource.Id.imgCon).SetImageResource(row.Instance.Instance.ResourceId2);
                StaticAstroData.SetTextBlue(txtAntisValue);
                StaticAstroData.SetTextBlue(txtCantisValue);
            }
            else
                view.FindViewById<ImageView>(Resource.Id.imgCon).SetImageResource(row.Instance.Instance.GetResourceId());

            // eph stays null unless speeds were loaded, which keeps the dictionary from being read
            // while null.
            if (eph != null && dictPlanetAvgSpeed.ContainsKey(row.Instance.Instance.PlanetEnum))
            {
                float curSpeed = eph.GetSpeed(row.Instance.Instance);
                float avgSpeed = dictPlanetAvgSpeed[row.Instance.Instance.PlanetEnum];
                view.FindViewById<TextView>(Resource.Id.txtSpeed).Text = StaticAstroData.ToPlusMinusDegreeMinuteSecond(curSpeed);
                // Speed as a share of the average, e.g. 0.5 against an average of 1 gives
                // "50.00%". A negative current speed gives a negative share.
                view.FindViewById<TextView>(Resource.Id.txtSpeedPercent).Text = ((100 * curSpeed / avgSpeed).ToString(mask)) + pers;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.txtSpeed).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.txtSpeedPercent).Visibility = ViewStates.Gone;
            }
			
            views.Add(view);
            return view;
        }

		/// <summary>
		/// A text label for a touched cusp, in the row's chart colour, sized to sit beside the
		/// planet icons.
		/// </summary>
		TextView GetTextHouse(int pos, string text)
		{
			TextView txtAC = new TextView(act);
			txtAC.SetTextSize(Android.Util.ComplexUnitType.Dip, 18);
		    if (pos < blueCount)
				StaticAstroData.SetTextColor(txtAC);
		    else
				StaticAstroData.SetTextBlue(txtAC);
			txtAC.Text = text;
			txtAC.Gravity = GravityFlags.CenterVertical;
			txtAC.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			return txtAC;
		}

        public void AddImages(int[] imgIds, LinearLayout ll)
        {
            foreach (int id in imgIds)
            {
                View vm = act.LayoutInflater.Inflate(Resource.Layout.PlanetImage, null);
                vm.FindViewById<ImageView>(Resource.Id.imgCon).SetImageResource(id);
                ll.AddView(vm);
            }
        }

    }
}
