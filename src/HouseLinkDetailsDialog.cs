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
	/// Shows the planets, rulers and significators of the two houses behind one link cell, and the
	/// aspect rows that connect them.
	/// </summary>
	public class HouseLinkDetailsDialog : DialogFragment
	{
		Activity act;
		public HouseLinkCell InfoCell { get; set; }

		public HouseLinkDetailsDialog()
		{
		}

		public HouseLinkDetailsDialog(Activity pa, HouseLinkCell cell)
		{
			act = pa;
			InfoCell = cell;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// Android recreates the fragment with the parameterless constructor and no cell, so
			// that instance is dismissed instead of shown.
			if (act == null)
			{
				Dismiss();
				return new AlertDialog.Builder(Activity).Create();
			}
			AlertDialog.Builder builder = new AlertDialog.Builder(act);
			View view = act.LayoutInflater.Inflate(Resource.Layout.house_link_details_dialog, null);
			// HouseNumber is 1-based while ListHouseSettings is 0-based, so house 1 reads index 0.
			view.FindViewById<TextView>(Resource.Id.tvFromName).Text = HouseSetting.ListHouseSettings[InfoCell.HouseLinkInfo1.HouseNumber - 1].HomeNameShort;
			FillPlanets(view.FindViewById<LinearLayout>(Resource.Id.pnlPlanetsFrom), InfoCell.HouseLinkInfo1.ListObjInHouse);
			FillPlanets(view.FindViewById<LinearLayout>(Resource.Id.pnlRFrom), InfoCell.HouseLinkInfo1.ListRulers);
			// Significator rows appear only when RulersUsingType is 1; every other mode hides
			// their caption.
			if (LinksHousesViewModel.RulersUsingType == 1)
				FillPlanets(view.FindViewById<LinearLayout>(Resource.Id.pnlSFrom), InfoCell.HouseLinkInfo1.ListSignifs);
			else
				view.FindViewById<TextView>(Resource.Id.tvSignFrom).Visibility = ViewStates.Gone;

			// A cell that links a house to itself hides the whole "to" block, so the same house is
			// not listed twice.
			if (InfoCell.HouseLinkInfo1.HouseNumber == InfoCell.HouseLinkInfo2.HouseNumber)
				view.FindViewById<LinearLayout>(Resource.Id.llTo).Visibility = ViewStates.Gone;
			else
			{
				view.FindViewById<TextView>(Resource.Id.tvToName).Text = HouseSetting.ListHouseSettings[InfoCell.HouseLinkInfo2.HouseNumber - 1].HomeNameShort;
				FillPlanets(view.FindViewById<LinearLayout>(Resource.Id.pnlPlanetsTo), InfoCell.HouseLinkInfo2.ListObjInHouse);
				FillPlanets(view.FindViewById<LinearLayout>(Resource.Id.pnlRTo), InfoCell.HouseLinkInfo2.ListRulers);
				if (LinksHousesViewModel.RulersUsingType == 1)
					FillPlanets(view.FindViewById<LinearLayout>(Resource.Id.pnlSTo), InfoCell.HouseLinkInfo2.ListSignifs);
				else
					view.FindViewById<TextView>(Resource.Id.tvSignTo).Visibility = ViewStates.Gone;
			}
			// With neither aspect links nor text links the list gets no adapter; both kinds of rows
			// are served by the same adapter.
			if (InfoCell.ListAspectLinks.Any() || InfoCell.ListTextLinks.Any())
				view.FindViewById<ListView>(Resource.Id.listViewOptsHouse).Adapter = new LinkAspectAdapter(act, InfoCell);
            builder.SetView(view);
			return (builder.Create());
		}

		void FillPlanets(LinearLayout ll, List<SkyInstance> list)
		{
			// A null or empty list leaves the panel without children.
			if ((list != null) && (list.Any()))
			{
				foreach (SkyInstance obj in list)
				{
					View col = act.LayoutInflater.Inflate(Resource.Layout.pl_asp_col2, null);
					col.FindViewById<ImageView>(Resource.Id.imgRes).SetImageResource(obj.GetResourceId());

					ll.AddView(col);
				}
			}
		}

		/// <summary>
		/// Text links come first, then aspect links, so a position below ListTextLinks.Count is a
		/// text row and the rest are offset by that count.
		/// </summary>
		public class LinkAspectAdapter : BaseAdapter<int>
		{
			Activity act;
			HouseLinkCell hlc;
			/// <summary>
			/// Rows are built once and cached by position; convertView is ignored, so a cached row
			/// always returns the data it was built from.
			/// </summary>
			List<View> listViews = new List<View>();

			public LinkAspectAdapter(Activity context, HouseLinkCell houseLink)
			{
				act = context;
				hlc = houseLink;
			}

			public override long GetItemId(int position)
			{
				return position;
			}

			public override int this[int position]
			{
				get { return position; }
			}

			public override int Count
			{
				get { return hlc.ListTextLinks.Count + hlc.ListAspectLinks.Count; }
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				// Rows before position are built first, so each row is cached at its own position.
				if (position < listViews.Count)
					return listViews[position];
				while (listViews.Count < position)
					GetView(listViews.Count, null, parent);
				View row = act.LayoutInflater.Inflate(Resource.Layout.options_house_link_row, null);
				ImageView img0 = row.FindViewById<ImageView>(Resource.Id.imgInstance);
				ImageView img1 = row.FindViewById<ImageView>(Resource.Id.imgInstance2);
				ImageView img2 = row.FindViewById<ImageView>(Resource.Id.imgSymvol);
				TextView t = row.FindViewById<TextView>(Resource.Id.textTag);
				TextView t2 = row.FindViewById<TextView>(Resource.Id.nameInstance2);
				TextView txt = row.FindViewById<TextView>(Resource.Id.textInfo);
				if (position < hlc.ListTextLinks.Count)
				{
					HouseLinkLine hll = hlc.ListTextLinks[position];
					t2.Visibility = t.Visibility = img1.Visibility = img2.Visibility = ViewStates.Gone;
					img0.SetImageResource(hll.Instance.GetResourceId());
					txt.Text = hll.TextRul;
				}
				else
				{
					RowAspectInfo info = hlc.ListAspectLinks[position - hlc.ListTextLinks.Count];
					img0.SetImageResource(info.ResObject1);

					if (string.IsNullOrEmpty(info.AspectTag))
					{
						img2.SetImageResource(info.AspectSymvol);
						t.Visibility = ViewStates.Gone;
					}
					else
					{
						img2.Visibility = ViewStates.Gone;
						t.Text = info.AspectTag;
						t.SetTextColor(info.ColorBrush);
					}
					// An aspect partner without an instance has no icon, so its name is shown as
					// text instead.
					if (info.Instance2 == null)
					{
						img1.Visibility = ViewStates.Gone;
						t2.Text = info.NameObject2;
					}
					else
					{
						img1.SetImageResource(info.ResObject2);
						t2.Visibility = ViewStates.Gone;
					}
					txt.Text = info.DateWork;
				}
				listViews.Add(row);
				return row;
			}
		}
	}
}
