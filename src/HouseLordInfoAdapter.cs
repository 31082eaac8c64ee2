using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Java.Lang;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Row layout: position 0 is the Asc/Mc header, 1 to 12 are the houses, 13 is the Vertex row;
	/// in dual mode 14 to 27 repeat this for the second chart.
	/// </summary>
	public class HouseLordInfoAdapter : BaseAdapter<int>
	{
		Activity act;
		public List<LordHouseInfo> Objects { get; private set; }
		public List<LordHouseInfo> Objects2 { get; private set; }
		Color backgroundColor;
		Color selectColor;
		/// <summary>
		/// -1 means nothing is selected yet.
		/// </summary>
		public int SelectedIndex { get; private set; } = -1;
		public bool IsDual { get; private set; }
		public bool IsSecond { get; private set; }
		bool showGmtDate;
		/// <summary>
		/// Rows are created once and cached by position; GetView builds any earlier row first.
		/// </summary>
		List<View> views = new List<View>();

		List<IdTitle> ascMcList1, vxList1;
		List<IdTitle> ascMcList2, vxList2;

		protected HouseLordInfoAdapter(Activity context)
		{
			act = context;

			if (StaticAstroData.IsDarkMode)
			{
				backgroundColor = Color.Black;
				selectColor = Color.DarkGray;
			}
			else
			{
				backgroundColor = Color.White;
				selectColor = Color.LightGray;
			}
		}

		public HouseLordInfoAdapter(Activity context, List<LordHouseInfo> list, List<LordHouseInfo> list2) : this(context)
		{
			Objects = list;
			// A null second list means this adapter shows only the second chart, so both lists
			// point at the same data.
			if (list2 == null)
			{
				IsSecond = true;
				Objects2 = list;
			}
			else
			{
				Objects2 = list2;
			}
			showGmtDate = true;
		}

		public HouseLordInfoAdapter(Activity context, bool isDual, bool showDate = true) : this(context)
		{
			this.IsDual = isDual;
			this.showGmtDate = showDate;

			var hd1 = StaticAstroData.Hb.GetHouseNameAngleFull;
			Objects = new List<LordHouseInfo>();

			// Same cusp pairing as elsewhere: the twelfth house ends at the first cusp.
			for (int i = 0; i < 12; i++)
			{
				var item = hd1.ElementAt(i);
				var item0 = i < 11 ? hd1.ElementAt(i + 1) : hd1.ElementAt(0);

				Objects.Add(new LordHouseInfo(item.Key, item.Value, item0.Value, StaticAstroData.Eph, StaticAstroData.Hb, false));
			}

			// In single mode both lists are the same, so second-half lookups still find data.
			Objects2 = Objects;

			if (isDual)
			{
				var hdd = StaticAstroData.Hb2.GetHouseNameAngleFull;
				Objects2 = new List<LordHouseInfo>();

				for (int i = 0; i < 12; i++)
				{
					var item2 = hdd.ElementAt(i);
					var item20 = i < 11 ? hdd.ElementAt(i + 1) : hdd.ElementAt(0);

					Objects2.Add(new LordHouseInfo(item2.Key, item2.Value, item20.Value, StaticAstroData.Eph2, StaticAstroData.Hb2, true));
				}
			}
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
			// 14 rows per chart: header, 12 houses, Vertex row.
			get { return IsDual ? 28 : 14; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Cached rows are returned without regard to convertView, so each position keeps its
			// own view and its click handlers.
			if (views.Count > position)
			{
				return views[position];
			}
			else
			{
				// Rows before position are built first, so each row is cached at its own position.
				while (views.Count < position)
					GetView(views.Count, null, parent);
				// Positions from 14 up belong to the second chart, as does every row of an adapter
				// built only for the second chart.
				bool second = IsSecond || position > 13;

				if ((position > 0 && position < 13) || (position > 14 && position < 27))
				{
					// Subtract the header rows: position 1 maps to index 0, position 15 maps to
					// index 0 of the second list.
					LordHouseInfo info = position > 14 ? Objects2[position - 15] : Objects[position - 1];
					var vwi = act.LayoutInflater.Inflate(Resource.Layout.lord_house, null);
					var lay = vwi.FindViewById<LinearLayout>(Resource.Id.layout1);

					vwi.SetBackgroundColor(backgroundColor);
					var nameTV = vwi.FindViewById<TextView>(Resource.Id.nameHome);
					nameTV.Text = info.NameHouse;

					var valTV = vwi.FindViewById<TextView>(Resource.Id.valueHome);
					valTV.Text = info.ValueShow;

					var imgZ = vwi.FindViewById<ImageView>(Resource.Id.imgZodiak);
					imgZ.SetImageResource(info.ZodResId);

					if (info.IsSecond)
					{
						StaticAstroData.SetTextBlue(valTV);
						StaticAstroData.SetTextBlue(nameTV);
					}

					foreach (var planet in info.PlanetLords)
					{
						var vwp = act.LayoutInflater.Inflate(Resource.Layout.table_dignitet, null);
						ImageView imgP = vwp.FindViewById<ImageView>(Resource.Id.imgPlanet);

						if (info.IsSecond)
						{
							imgP.SetImageResource(planet.Key.ResourceId2);
						}
						else
						{
							imgP.SetImageResource(planet.Key.GetResourceId());
						}

						TextView dignTV = vwp.FindViewById<TextView>(Resource.Id.dignitet);
						dignTV.Text = planet.Value.ToString();
						ImageView imgZ2 = vwp.FindViewById<ImageView>(Resource.Id.imgZodiak);
						var zod = StaticAstroData.GetZodiac(info.IsSecond ? planet.Key.Value2 : planet.Key.Value);
						imgZ2.SetImageResource(zod.ResourceId);

						if (info.IsSecond)
						{
							StaticAstroData.SetTextBlue(dignTV);
						}

						lay.AddView(vwp);
					}

					views.Add(vwi);
					return vwi;
				}
				else if ((second && (position == 0 || position == 14)) || (!second && position == 0))
				{
					View v;
					if (second)
					{
						v = act.LayoutInflater.Inflate(Resource.Layout.asc_mc, null);
						var gmt = v.FindViewById<TextView>(Resource.Id.textGmt);
						SetGmtText(StaticAstroData.Eph2, gmt, true);

						var ascMc = v.FindViewById<TextView>(Resource.Id.textAscMc);
						SetAscMcLink(StaticAstroData.Hb2.HousesGroup, ascMc, true);
					}
					else
					{
						v = act.LayoutInflater.Inflate(Resource.Layout.asc_mc, null);
						// The date is always shown for dual charts, even if the caller turned it
						// off.
						if (showGmtDate || IsDual)
						{
							var gmt = v.FindViewById<TextView>(Resource.Id.textGmt);
							SetGmtText(StaticAstroData.Eph, gmt);
						}

						var ascMc = v.FindViewById<TextView>(Resource.Id.textAscMc);
						SetAscMcLink(StaticAstroData.Hb.HousesGroup, ascMc);
					}

					views.Add(v);
					return v;
				}
				else
				{
					var vw = act.LayoutInflater.Inflate(Resource.Layout.vx_as, null);

					if (second)
					{
						var ascMc = vw.FindViewById<TextView>(Resource.Id.textVxAs);
						SetVertexLink(StaticAstroData.Hb2, ascMc, true);
					}
					else
					{
						var ascMc = vw.FindViewById<TextView>(Resource.Id.textVxAs);
						SetVertexLink(StaticAstroData.Hb, ascMc);
					}

					views.Add(vw);
					return vw;
				}
			}
		}

		public void SelectAndInterpretate(int index)
		{
			// Only house rows can be selected; header and Vertex rows are ignored.
			if ((index > 0 && index < 13) || (index > 14 && index < 27))
			{
				bool isSecond = IsSecond || index > 14;

				// Relies on the selected row still being in the cache, which holds because rows
				// are never removed from it.
				if (SelectedIndex > -1)
				{
					views[SelectedIndex].SetBackgroundColor(backgroundColor);
				}

				views[index].SetBackgroundColor(selectColor);
				SelectedIndex = index;

				// For chart types 1 and 4 the second chart's house rows can be highlighted but
				// open no interpretations.
				if (!isSecond || (isSecond && StaticAstroData.ChartTypes != 1 && StaticAstroData.ChartTypes != 4))
				{
					LordHouseInfo info = index > 14 ? Objects2[index - 15] : Objects[index - 1];
					var l = info.GetIdsList();

					if (l != null)
					{
						InterpretationsActivity.ListIdTitle = l;
						InterpretationsActivity.SelectedObject = info;
						// The activity gets the whole list for the chart that was tapped, so it
						// can move between that chart's houses.
						InterpretationsActivity.ListObjects = isSecond ? Objects2.Select(s => (IGetIdsList)s).ToList() : Objects.Select(s => (IGetIdsList)s).ToList();
						act.StartActivity(typeof(InterpretationsActivity));
					}
				}
			}
		}

		public List<IdTitle> GetAscMcList(double valAsc, Zodiac zodAsc, double valMc, Zodiac zodMc, bool isSecond)
		{
			// Each chart's list is built once and then reused; later calls ignore the arguments.
			if ((!isSecond && ascMcList1 == null) ||
				(isSecond && ascMcList2 == null))
			{
				List<IdTitle> c = new List<IdTitle>();

				// The second chart's own sign entries are added only for chart types 2, 3 and 9.
				if (!isSecond || (isSecond &&
						((StaticAstroData.ChartTypes > 1 &&
						StaticAstroData.ChartTypes < 4) ||
						StaticAstroData.ChartTypes == 9)))
				{
					int interpType = StaticAstroData.GetInterpType(isSecond);
					string sInterpType = string.Empty;

					// Types up to 2 get no prefix on the title.
					if (interpType > 2)
					{
						sInterpType = TextHelper.GetChartType(interpType);
					}

					c.Add(new IdTitle("Asc." + zodAsc.Zodiak, sInterpType + "Asc" + Zodiac.Inv + zodAsc.NameShow, interpType));
					c.Add(new IdTitle("Mc." + zodMc.Zodiak, sInterpType + "Mc" + Zodiac.Inv + zodMc.NameShow, interpType));
				}

				// For the second chart, its Asc and Mc are placed in the first chart's houses.
				if (isSecond)
				{
					var hsAsc = StaticAstroData.Hb.GetHouseSetting(valAsc);
					var hsMc = StaticAstroData.Hb.GetHouseSetting(valMc);

					// Type 2 gets synastry entries with type 2; other types use the "Asc.0"/"Mc.0"
					// ids and GetInterpType2.
					if (StaticAstroData.ChartTypes == 2)
					{
						c.Add(new IdTitle("Asc." + ((int)hsAsc.Home),
							TextHelper.Synastry + "Asc" + Zodiac.Inv + hsAsc.HomeNamePadeg + TextHelper.Partner, 2));

						c.Add(new IdTitle("Mc." + ((int)hsMc.Home),
							TextHelper.Synastry + "Mc" + Zodiac.Inv + hsMc.HomeNamePadeg + TextHelper.Partner, 2));
					}
					else
					{
						int interpType2 = StaticAstroData.GetInterpType2(true);
						c.Add(new IdTitle("Asc.0" + ((int)hsAsc.Home), "Asc" + TextHelper.GetChartType2(interpType2)
							+ Zodiac.Inv + hsAsc.HomeNamePadeg + TextHelper.Natala, interpType2));

						c.Add(new IdTitle("Mc.0" + ((int)hsMc.Home), "Mc" + TextHelper.GetChartType2(interpType2)
							+ Zodiac.Inv + hsMc.HomeNamePadeg + TextHelper.Natala, interpType2));
					}
				}
				else if (StaticAstroData.ChartTypes == 2 ||
						(StaticAstroData.ChartTypes == 9 && !StaticAstroData.HideNatalInReturnProgres))
				{
					var hsAsc2 = StaticAstroData.Hb2.GetHouseSetting(valAsc);
					var hsMc2 = StaticAstroData.Hb2.GetHouseSetting(valMc);

					if (StaticAstroData.ChartTypes == 2)
					{
						c.Add(new IdTitle("Asc." + ((int)hsAsc2.Home),
							TextHelper.Synastry + "Asc" + Zodiac.Inv + hsAsc2.HomeNamePadeg + TextHelper.Partner, 2));

						c.Add(new IdTitle("Mc." + ((int)hsMc2.Home),
							TextHelper.Synastry + "Mc" + Zodiac.Inv + hsMc2.HomeNamePadeg + TextHelper.Partner, 2));
					}
					else
					{
						// Type 9 uses the "Asc0."/"Mc0." ids with interpretation type 90.
						c.Add(new IdTitle("Asc0." + ((int)hsAsc2.Home),
							TextHelper.Natal + " Asc" + Zodiac.Inv + hsAsc2.HomeNamePadeg + TextHelper.GetChartType2(90), 90));

						c.Add(new IdTitle("Mc0." + ((int)hsMc2.Home),
							TextHelper.Natal + " Mc" + Zodiac.Inv + hsMc2.HomeNamePadeg + TextHelper.GetChartType2(90), 90));
					}
				}

				if (isSecond)
				{
					ascMcList2 = c;
				}
				else
				{
					ascMcList1 = c;
				}
			}

			return isSecond ? ascMcList2 : ascMcList1;
		}

		public List<IdTitle> GetVxList(double valVx, Zodiac zodVx, HouseSetting hsVx, bool isSecond)
		{
			// Cached per chart, like the Asc/Mc lists.
			if ((!isSecond && vxList1 == null) ||
				(isSecond && vxList2 == null))
			{
				List<IdTitle> c = new List<IdTitle>();
				string vx = Android.App.Application.Context.GetString(Resource.String.interp_vx);

				if (!isSecond || (isSecond &&
						((StaticAstroData.ChartTypes > 1 &&
						StaticAstroData.ChartTypes < 4) || 
						StaticAstroData.ChartTypes == 9)))
				{
					int interpType = StaticAstroData.GetInterpType(isSecond);
					string sInterpType = string.Empty;
					if (interpType > 2)
					{
						sInterpType = TextHelper.GetChartType(interpType);
					}

					c.Add(new IdTitle("Vx." + zodVx.Zodiak, sInterpType + vx + Zodiac.Inv + zodVx.NameShow, interpType));
					// The Vertex gets two entries: one for its sign and one for its own house.
					c.Add(new IdTitle("Vx." + ((int)hsVx.Home), sInterpType+ vx + Zodiac.Inv + hsVx.HomeNamePadeg, interpType));
				}

				if (isSecond)
				{
					// The second chart's Vertex is placed in the first chart's houses.
					var hsVx2 = StaticAstroData.Hb.GetHouseSetting(valVx);

					if (StaticAstroData.ChartTypes == 2)
					{
						c.Add(new IdTitle("Vx." + ((int)hsVx2.Home),
							TextHelper.Synastry + vx + Zodiac.Inv + hsVx2.HomeNamePadeg + TextHelper.Partner, 2));
					}
					else
					{
						int interpType2 = StaticAstroData.GetInterpType2(true);
						c.Add(new IdTitle("Vx.0" + ((int)hsVx2.Home), vx + TextHelper.GetChartType2(interpType2)
							+ Zodiac.Inv + hsVx2.HomeNamePadeg + TextHelper.Natala, interpType2));
					}
				}
				else if (StaticAstroData.ChartTypes == 2 ||
					(StaticAstroData.ChartTypes == 9 && !StaticAstroData.HideNatalInReturnProgres))
				{
					var hsVx3 = StaticAstroData.Hb2.GetHouseSetting(valVx);

					if (StaticAstroData.ChartTypes == 2)
					{
						c.Add(new IdTitle("Vx." + ((int)hsVx3.Home),
							TextHelper.Synastry + vx + Zodiac.Inv + hsVx3.HomeNamePadeg + TextHelper.Partner, 2));
					}
					else
					{
						c.Add(new IdTitle("Vx0." + ((int)hsVx3.Home),
							TextHelper.Natal + ' ' + vx + Zodiac.Inv + hsVx3.HomeNamePadeg + TextHelper.GetChartType2(90), 90));
					}
				}

				if (isSecond)
				{
					vxList2 = c;
				}
				else
				{
					vxList1 = c;
				}
			}

			return isSecond ? vxList2 : vxList1;
		}

		public void SetAscMcLink(Houses hg, TextView tv, bool second = false)
		{
			if (second)
			{
				StaticAstroData.SetTextBlue(tv);
			}

			InfoResult irAsc = StaticAstroData.ToDegreeMinuteZod(hg.Asc);
			InfoResult irMc = StaticAstroData.ToDegreeMinuteZod(hg.Mc);
			string txt = "Asc " + irAsc.Value + irAsc.Zod.Symvol + " Mc " + irMc.Value + irMc.Zod.Symvol;

			// Only tappable where GetAscMcList would add entries; otherwise the text is shown
			// plain, without an underline.
			if (!second || (second &&
							((StaticAstroData.ChartTypes > 1 && StaticAstroData.ChartTypes < 4)) ||
							StaticAstroData.ChartTypes == 9))
			{
				var s = new SpannableString(txt);
				s.SetSpan(new UnderlineSpan(), 0, txt.Length, 0);
				tv.TextFormatted = s;

				// Adds a handler each time it is called, so each row view must go through this
				// only once, which the row cache ensures.
				tv.Click += delegate
				{
					InterpretationsActivity.ListIdTitle = GetAscMcList(hg.Asc, irAsc.Zod, hg.Mc, irMc.Zod, second);
					act.StartActivity(typeof(InterpretationsActivity));
					NotifyDataSetChanged();
				};
			}
			else
			{
				tv.Text = txt;
			}
		}

		public void SetVertexLink(HomesBase hb, TextView tv, bool second = false)
		{
			if (second)
			{
				StaticAstroData.SetTextBlue(tv);
			}
			// The Vertex row has a fixed text size in dip.
			tv.SetTextSize(Android.Util.ComplexUnitType.Dip, 14f);

			InfoResult irVx = StaticAstroData.ToDegreeMinuteZod(hb.HousesGroup.Vx);
			InfoResult irAx = StaticAstroData.ToDegreeMinuteZod(hb.HousesGroup.Ax);
			var hsVx = hb.GetHouseSetting(hb.HousesGroup.Vx);

			string txt = "Vx " + irVx.Value + irVx.Zod.Symvol + hsVx.HomeNameShort + " Ax " +
							irAx.Value + irAx.Zod.Symvol;
			// Same tappability rule as the Asc/Mc link.
			if (!second || (second &&
							((StaticAstroData.ChartTypes > 1 && StaticAstroData.ChartTypes < 4)) ||
							StaticAstroData.ChartTypes == 9))
			{
				var s = new SpannableString(txt);
				s.SetSpan(new UnderlineSpan(), 0, txt.Length, 0);
				tv.TextFormatted = s;

				tv.Click += delegate
				{
					InterpretationsActivity.ListIdTitle = GetVxList(hb.HousesGroup.Vx, irVx.Zod, hsVx, second);
					act.StartActivity(typeof(InterpretationsActivity));
					NotifyDataSetChanged();
				};
			}
			else
			{
				tv.Text = txt;
			}
		}

		public void SetGmtText(EphemeridesMidle eph, TextView tv, bool second = false)
		{
			if (second)
			{
				StaticAstroData.SetTextBlue(tv);
			}

			tv.Text = "Gmt " + StaticAstroData.ToStringOptimal(eph.DateId);
		}
	}
}
