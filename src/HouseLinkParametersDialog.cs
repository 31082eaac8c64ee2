using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using System;
using System.Collections.Generic;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Lets the user pick one of four ruler modes; saving recalculates the link data and redraws
	/// the existing cell views in place.
	/// </summary>
	public class HouseLinkParametersDialog : DialogFragment
	{
		Activity act;
		ListView lv;
		CheckBox chb;
		LinksHousesViewModel lhvm;
		int newSelectedIndex;
		List<string> titles = new List<string>();
		List<List<View>> listCellsViews;

		public HouseLinkParametersDialog()
		{
		}

		public HouseLinkParametersDialog(Activity pa, LinksHousesViewModel vm, List<List<View>> listCells)
		{
			act = pa;
			lhvm = vm;
			listCellsViews = listCells;
			// The order of these titles is the RulersUsingType value, so index 1 is the mode that
			// shows significators.
			titles.Add(act.GetString(Resource.String.str_RulerModern));
			titles.Add(act.GetString(Resource.String.str_RulerTraditional));
			titles.Add(act.GetString(Resource.String.str_UsingRulersOfHouses1));
			titles.Add(act.GetString(Resource.String.str_UsingRulersOfHouses2));
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// Android recreates the fragment with the parameterless constructor and no model, so
			// that instance is dismissed instead of shown.
			if (act == null)
			{
				Dismiss();
				return new AlertDialog.Builder(Activity).Create();
			}
			var builder = new AlertDialog.Builder(act);
			View view = act.LayoutInflater.Inflate(Resource.Layout.houseLinkparameters, null);
			chb = view.FindViewById<CheckBox>(Resource.Id.checkBoxIsCurrent);
			chb.CheckedChange += Chb_CheckedChange;
			lv = view.FindViewById<ListView>(Resource.Id.listViewOpts);
			lv.Adapter = new ArrayAdapter<string>(act, Android.Resource.Layout.SimpleListItemChecked, titles);
			lv.ChoiceMode = ChoiceMode.Single;
			lv.SetSelection(LinksHousesViewModel.RulersUsingType);
			lv.SetItemChecked(LinksHousesViewModel.RulersUsingType, true);
			// Starts at the current mode so that saving without a click keeps it.
			newSelectedIndex = LinksHousesViewModel.RulersUsingType;
			lv.ItemClick += lv_ItemClick;

			builder.SetView(view).SetNegativeButton(Resource.String.str_Cancel, DoCancel)
			       .SetPositiveButton(Resource.String.str_SaveAndRefresh, DoSave);

			return (builder.Create());
		}

		void Chb_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			if (chb.Checked)
				StaticAstroData.ShowMessage(act, act.GetString(Resource.String.str_ToSetup_LinksHousesIsCurrentNew), true);
		}

		void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			newSelectedIndex = e.Position;
		}

		void DoSave(object sender, DialogClickEventArgs e)
		{
			// Clearing the box raises CheckedChange, and the message appears only when the box is
			// checked, so no message is shown here.
			chb.Checked = false;
			LinksHousesViewModel.RulersUsingType = newSelectedIndex;
			lhvm.InitData();
			int t = 0;
			// listCellsViews must have the same rows and columns as ListCells after InitData,
			// otherwise the indexing throws.
			foreach (List<HouseLinkCell> row in lhvm.ListCells)
			{
				List<View> listRow = listCellsViews[t];
				int p = 0;
				foreach (HouseLinkCell cell in row)
				{
					View vcell = listRow[p];
					cell.SetValuesToView(vcell);
					p++;
				}
				t++;
			}
		}

		void DoCancel(object sender, DialogClickEventArgs e)
		{
			
		}
	}
}
