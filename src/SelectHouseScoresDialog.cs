using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Edits a house score plus up to three planet and score pairs with NumberPickers.
	/// </summary>
	public class SelectHouseScoresDialog : DialogFragment
	{
		Activity act;
		HouseSetting houseSetting;
		View viewShow;
		static string[] showPlanets, showScores;
		HouseScoresAdapter adapter;
		NumberPicker npSc0, npPl1, npSc1, npPl2, npSc2, npPl3, npSc3;

		/// <summary>
		/// Both label tables are built once per process and shared by every instance.
		/// </summary>
		static SelectHouseScoresDialog()
		{
			var list2 = new List<string>();
			var list3 = new List<string>();
			// Nineteen labels for -9..9, so picker value v stands for score v - 9: value 0 is -9,
			// 9 is 0, 18 is 9.
			for (int t = -9; t < 10; t++)
				list3.Add(StaticAstroData.GetZnVal(t));
			showScores = list3.ToArray();
			// Planet index 0 is "-" for no planet, so 1..10 map onto Planets10.
			list2.Add("-");
			foreach (SkyInstance si in SkyInstance.Planets10)
				list2.Add(si.SkyInstanceName);
			showPlanets = list2.ToArray();
		}

		public SelectHouseScoresDialog()
		{
		}

		public SelectHouseScoresDialog(Activity pa, HouseSetting hs, View view, HouseScoresAdapter adapt)
		{
			act = pa;
			houseSetting = hs;
			viewShow = view;
			adapter = adapt;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// Android recreates the fragment with the parameterless constructor and no house, so
			// that instance is dismissed instead of shown.
			if (act == null)
			{
				Dismiss();
				return new AlertDialog.Builder(Activity).Create();
			}
            AlertDialog.Builder builder = new AlertDialog.Builder(act);
            View view = act.LayoutInflater.Inflate(Resource.Layout.aph_home_score, null);
			view.FindViewById<TextView>(Resource.Id.tvHomeName).Text = houseSetting.HomeNameShort;
			npSc0 = view.FindViewById<NumberPicker>(Resource.Id.sc0);
			npPl1 = view.FindViewById<NumberPicker>(Resource.Id.npPl1);
			npSc1 = view.FindViewById<NumberPicker>(Resource.Id.sc1);
			npPl2 = view.FindViewById<NumberPicker>(Resource.Id.npPl2);
			npSc2 = view.FindViewById<NumberPicker>(Resource.Id.sc2);
			npPl3 = view.FindViewById<NumberPicker>(Resource.Id.npPl3);
			npSc3 = view.FindViewById<NumberPicker>(Resource.Id.sc3);
			npSc0.MinValue = npSc1.MinValue = npSc2.MinValue = npSc3.MinValue = 0;
			// 18 is the last index of showScores; SetDisplayedValues needs at least MaxValue -
			// MinValue + 1 entries.
			npSc0.MaxValue = npSc1.MaxValue = npSc2.MaxValue = npSc3.MaxValue = 18;
			npPl1.MinValue = npPl2.MinValue = npPl3.MinValue = 0;
			npPl1.MaxValue = npPl2.MaxValue = npPl3.MaxValue = 10;

			npSc0.SetDisplayedValues(showScores);
			npSc1.SetDisplayedValues(showScores);
			npSc2.SetDisplayedValues(showScores);
			npSc3.SetDisplayedValues(showScores);
			npPl1.SetDisplayedValues(showPlanets);
			npPl2.SetDisplayedValues(showPlanets);
			npPl3.SetDisplayedValues(showPlanets);

			// Moves the score into picker range, for example a score of -3 becomes value 6.
			npSc0.Value = houseSetting.Score + 9;
			// Value 9 shows score 0, the neutral start for the extra pairs.
			npSc1.Value = npSc2.Value = npSc3.Value = 9;
			npPl1.Value = npPl2.Value = npPl3.Value = 0;
			builder.SetView(view).SetNegativeButton(Resource.String.str_Cancel, DoCancel)
			       .SetPositiveButton(Resource.String.str_SaveAndRefresh, DoSave);
			return (builder.Create());
		}

		void DoSave(object sender, DialogClickEventArgs e)
		{
			StaticAstroData.ShowMessage(act, act.GetString(Resource.String.str_ToApsheti_HouseInfluenceSaveSuccess), true);
		}

		void DoCancel(object sender, DialogClickEventArgs e)
		{
			
		}
	}
}
