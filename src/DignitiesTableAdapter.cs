using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using Java.Lang;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Adapter for the dignities table: first-chart rows, then second-chart rows, each followed by
    /// its Asc and Mc.
    /// </summary>
    public class DignitiesTableAdapter : BaseAdapter<TableValuesRow>
    {
        Activity act;
		int blueCount;
        static string dv = ":";
        static string nl = "\n";
        /// <summary>
        /// Letters of the inFull label grouped into runs, one run per row, shown down a side
        /// column.
        /// </summary>
        static List<string> inFullPro = new List<string>();

        List<TableValuesRow> list = new List<TableValuesRow>();
        List<View> views = new List<View>();

        static DignitiesTableAdapter()
        {
            // Spaces are dropped, then repeated adjacent letters are joined, e.g. "aab c" gives
            // "aa", "b", "c". The starting ' ' never matches because spaces are already gone.
            string lbl = Application.Context.GetString(Resource.String.inFull).Replace(" ", string.Empty);
            char curChr = ' ';
            foreach (char chr in lbl)
            {
                if (object.Equals(curChr, chr))
                    inFullPro[inFullPro.Count - 1] += chr.ToString();
                else
                    inFullPro.Add(chr.ToString());
                curChr = chr;
            }
        }

        public DignitiesTableAdapter(Activity context, bool isHorar)
        {
            this.act = context;
            // In horary mode only one chart is listed, the first or the second by ChartTypes, so
            // every row counts as below blueCount.
            if (isHorar)
            {
                if (StaticAstroData.ChartTypes == 0)
                {
                    list.AddRange(SkyInstanceNameValue.ListInstanceUse.Select(s => new TableValuesRow(s, StaticAstroData.Eph, true)));
                    list.Add(new TableValuesRow(House.Asc, StaticAstroData.Hb.HousesGroup.Asc, StaticAstroData.Eph, true));
                    list.Add(new TableValuesRow(House.Mc, StaticAstroData.Hb.HousesGroup.Mc, StaticAstroData.Eph, true));

                }
                else
                {
                    list.AddRange(SkyInstanceNameValue2.ListInstanceUse2.Select(s => new TableValuesRow(s, StaticAstroData.Eph2, true)));
                    list.Add(new TableValuesRow(House.Asc, StaticAstroData.Hb2.HousesGroup.Asc, StaticAstroData.Eph2, true));
                    list.Add(new TableValuesRow(House.Mc, StaticAstroData.Hb2.HousesGroup.Mc, StaticAstroData.Eph2, true));
                }
                blueCount = list.Count;
            }
            else
            {
                list.AddRange(SkyInstanceNameValue.ListInstanceUse.Select(s => new TableValuesRow(s, StaticAstroData.Eph)));
                list.Add(new TableValuesRow(House.Asc, StaticAstroData.Hb.HousesGroup.Asc, StaticAstroData.Eph));
                list.Add(new TableValuesRow(House.Mc, StaticAstroData.Hb.HousesGroup.Mc, StaticAstroData.Eph));
                // Rows at or past blueCount belong to the second chart and are drawn blue.
                blueCount = list.Count;

                if (StaticAstroData.IsDualChart)
                {
                    list.AddRange(SkyInstanceNameValue2.ListInstanceUse2.Select(s => new TableValuesRow(s, StaticAstroData.Eph2)));
                    list.Add(new TableValuesRow(House.Asc, StaticAstroData.Hb2.HousesGroup.Asc, StaticAstroData.Eph2));
                    list.Add(new TableValuesRow(House.Mc, StaticAstroData.Hb2.HousesGroup.Mc, StaticAstroData.Eph2));
                } 
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override TableValuesRow this[int position]
        {
            get { return list[position]; }
        }
        public override int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// Each row view is built once and cached by position. convertView is ignored, so the rows
        /// before a position are built first.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position < views.Count)
                return views[position];
            while (views.Count < position)
                GetView(views.Count, null, parent);

            TableValuesRow row = list[position];

            View view = act.LayoutInflater.Inflate(Resource.Layout.TableValuesRow, null);
            TextView txtValue = view.FindViewById<TextView>(Resource.Id.txtValue);
			
			if (row.Instance != null)
			{
				// Fills the value only when the layout already holds default text.
				if (!string.IsNullOrEmpty(txtValue.Text))
				{
					txtValue.Text = row.ValueShow;
					view.FindViewById<ImageView>(Resource.Id.imgCurZod).SetImageResource(row.Zodiak.ResourceId);
				}
			}
			else
			{
				view.FindViewById<ImageView>(Resource.Id.imgCon).Visibility = ViewStates.Gone;
				// Cusp rows with empty layout text show only the house name.
				if (string.IsNullOrEmpty(txtValue.Text))
				{
					if (!string.IsNullOrEmpty(row.HouseName))
						txtValue.Text = row.HouseName;
				}
				else
				{
					if (!string.IsNullOrEmpty(row.HouseName))
						txtValue.Text = row.HouseName + row.ValueShow;
					view.FindViewById<ImageView>(Resource.Id.imgCurZod).SetImageResource(row.Zodiak.ResourceId);
				}
			}

			// Second-chart rows use the alternate icon, ResourceId2.
			if (position >= blueCount)
			{
				StaticAstroData.SetTextBlue(txtValue);
				if (row.Instance != null)
					view.FindViewById<ImageView>(Resource.Id.imgCon).SetImageResource(row.Instance.Instance.ResourceId2);
			}
			else
			{
				if(row.Instance != null)
					view.FindViewById<ImageView>(Resource.Id.imgCon).SetImageResource(row.Instance.Instance.GetResourceId());
			}
		
			// Id 0 means no ruler for that dignity, so the image keeps its layout default.
			if (row.IdObitel > 0)
				view.FindViewById<ImageView>(Resource.Id.imgObitel).SetImageResource(row.IdObitel);
			if (row.IdExalt > 0)
				view.FindViewById<ImageView>(Resource.Id.imgExaltat).SetImageResource(row.IdExalt);
			if (row.IdTrip > 0)
				view.FindViewById<ImageView>(Resource.Id.imgTriplic).SetImageResource(row.IdTrip);
			if (row.IdTerm > 0)
				view.FindViewById<ImageView>(Resource.Id.imgTerm).SetImageResource(row.IdTerm);
			if (row.IdPhas > 0)
				view.FindViewById<ImageView>(Resource.Id.imgFasa).SetImageResource(row.IdPhas);
			if (row.IdIzgnan > 0)
				view.FindViewById<ImageView>(Resource.Id.imgIzgnanie).SetImageResource(row.IdIzgnan);
			if (row.IdPaden > 0)
				view.FindViewById<ImageView>(Resource.Id.imgPadenie).SetImageResource(row.IdPaden);
			// Only planet rows have a score to show.
			if (row.ListApheticInfo != null)
			{
				TextView txtPoints = view.FindViewById<TextView>(Resource.Id.txtPoints);
				txtPoints.Text = row.ValueShowEsset;
				txtPoints.SetTextColor(row.ValEssColor);
			}

			// Only the first rows carry a piece of the side label; rows past the run count get
			// none.
			if (position < inFullPro.Count)
				view.FindViewById<TextView>(Resource.Id.txtInFullPro).Text = inFullPro[position];
            
			views.Add(view);
			return view;
		}

		/// <summary>
		/// Cusp rows have no info list, so tapping them does nothing. That check also keeps
		/// row.Instance from being null here.
		/// </summary>
		public void ShowInfo(int n)
		{
			TableValuesRow row = list[n];
			if (row.ListApheticInfo != null)
			{
				string msg = act.GetString(Resource.String.essence) + dv;
				foreach (string inf in row.ListApheticInfo)
					msg += nl + inf;
				msg += nl + nl + act.GetString(Resource.String.strInFullPro) + dv + nl + act.GetString(Resource.String.inFull);

				new AlertDialog.Builder(act)
					.SetPositiveButton("OK", (sender, args) => { })
					.SetMessage(msg)
					.SetTitle(row.Instance.Instance.SkyInstanceName)
					.Show();
			}
		}
    }
}
