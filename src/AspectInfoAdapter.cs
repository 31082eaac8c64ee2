using System;
using System.Collections.Generic;

using Android.Widget;
using Android.Views;
using Android.Graphics;

using Android.App;
using System.Linq;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Builds one view per position and caches it in DictViews. Selection highlighting works by
    /// changing the background of those cached views.
    /// </summary>
    public class AspectInfoAdapter : BaseAdapter<RowAspectInfo>
    {

        Activity act;			
        public List<RowAspectInfo> AspectRows  {get; private set;}
        /// <summary>
        /// Keeps the list in its original build order so that SetOrder(false) can restore it. The
        /// sorts make new lists, so this one is left unchanged.
        /// </summary>
        List<RowAspectInfo> aspRowsTemp;

        public int SelectedIndex {get; set;} = -1;

        public Dictionary<int, View> DictViews { get; private set; } = new Dictionary<int, View>();

        Color backgroundColor, selectColor;

        public AspectInfoAdapter(Activity context, bool byOrb) 
        {		
            act = context;
            AspectRows = new List<RowAspectInfo>();

            // Rows of the second chart come first, then the main chart's rows.
            if (StaticAstroData.IsDualChart)
            {
                foreach (var asp in StaticAstroData.ListAspectInfo2)
                {
                    AspectRows.Add(asp.GetVisualisation(null));
                }
            }

            foreach (var asp in StaticAstroData.ListAspectInfo)
            {
                AspectRows.Add(asp.GetVisualisation(null));
            }

            aspRowsTemp = AspectRows;

            if (byOrb)
            {
                AspectRows = AspectRows.OrderBy(o => o.Orb).ToList();
            }

            if (StaticAstroData.IsDarkMode)
            {
                backgroundColor = Android.Graphics.Color.Black;
                selectColor = Android.Graphics.Color.DarkGray;
            }
            else
            {
                backgroundColor = Android.Graphics.Color.White;
                selectColor = Android.Graphics.Color.LightGray;
            }
		} 

        /// <summary>
        /// Cached views and the selection are dropped because positions now map to different rows.
        /// With any date present, the sort is by date instead of by orb. Rows without a date then
        /// sort first as MinValue.
        /// </summary>
        public void SetOrder(bool byOrb)
        {
            DictViews.Clear();
            SelectedIndex = -1;

            if (byOrb)
            {
                if (AspectRows.Any(a => a.AspectGmtDate > DateTime.MinValue))
                {
                    AspectRows = AspectRows.OrderBy(o => o.AspectGmtDate).ToList();
                }
                else AspectRows = AspectRows.OrderBy(o => o.Orb).ToList();
            }
            else
            {
                // Only the first constructor sets aspRowsTemp. For adapters built by the other
                // constructors, unchecking keeps the current order.
                if (aspRowsTemp != null)
                {
                    AspectRows = aspRowsTemp;
                }
            }
        }


        /// <summary>
        /// These constructors filter by object, instance pair or house. They apply no orb ordering
        /// and leave aspRowsTemp null.
        /// </summary>
        public AspectInfoAdapter(Activity context, SkyInstanceNameValue inst) 
        {		
            act = context;		
            AspectRows = new List<RowAspectInfo>();

            if (StaticAstroData.IsDualChart)
            {
                foreach (var asp in StaticAstroData.ListAspectInfo2)
                {
                    if (asp.IsEqualInstance(inst))
                    {					
                        AspectRows.Add(asp.GetVisualisation(inst));
                    }
                }
            }

            foreach (var asp in StaticAstroData.ListAspectInfo)
            {
                if (asp.IsEqualInstance(inst))
                {
                    AspectRows.Add(asp.GetVisualisation(inst));
                }
            }
		} 

        public AspectInfoAdapter(Activity context, SkyInstance inst) 
        {		
            act = context;		
            AspectRows = new List<RowAspectInfo>();

            if (StaticAstroData.IsDualChart)
            {
                foreach (var asp in StaticAstroData.ListAspectInfo2)
                {
                    if (asp.IsEqualInstances(inst))
                    {					
                        AspectRows.Add(asp.GetVisualisation(null));
                    }
                }
            }

            foreach (var asp in StaticAstroData.ListAspectInfo)
            {
                if (asp.IsEqualInstances(inst))
                {
                    AspectRows.Add(asp.GetVisualisation(null));
                }
            }

		} 


        public AspectInfoAdapter(Activity context, HouseSetting inst) 
        {		
            act = context;		
            AspectRows = new List<RowAspectInfo>();

            if (StaticAstroData.IsDualChart)
            {
                foreach (var asp in StaticAstroData.ListAspectInfo2)
                {
                    if (asp.IsEqualHouse(inst))
                    {					
                        AspectRows.Add(asp.GetVisualisation(null));
                    }
                }
            }

            foreach (var asp in StaticAstroData.ListAspectInfo)
            {
                if (asp.IsEqualHouse(inst))
                {
                    AspectRows.Add(asp.GetVisualisation(null));
                }
            }
		} 


        #region implemented abstract members of BaseAdapter

        public override long GetItemId(int position)
        {
            return position;
        }

        public override RowAspectInfo this[int position]
        {
            get{ return AspectRows[position]; }
        }

        public override int Count 
        {
            get{ return AspectRows.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent) 
        {

            // convertView is ignored. A cached view is returned as is, so selection colour and
            // contents stay until DictViews is cleared.
            if (DictViews.ContainsKey(position)) return DictViews[position];
            RowAspectInfo item = AspectRows[position];

            View view = act.LayoutInflater.Inflate(Resource.Layout.LayAspectInfoItem, null);
            view.SetBackgroundColor(backgroundColor);

            view.FindViewById<ImageView>(Resource.Id.imgPlanetInfo).SetImageResource(item.ResObject1);

            if (string.IsNullOrEmpty(item.AspectTag))
            {
                view.FindViewById<ImageView>(Resource.Id.imgAspectInfo).SetImageResource(item.AspectSymvol);
                view.FindViewById<TextView>(Resource.Id.tvTagInfo).Visibility = ViewStates.Gone;
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.imgAspectInfo).Visibility = ViewStates.Gone;
                var tag = view.FindViewById<TextView>(Resource.Id.tvTagInfo);
                tag.Text = item.AspectTag;
                tag.SetTextColor(item.ColorBrush);
            }

            if (item.Instance2 == null)
            {
                view.FindViewById<ImageView>(Resource.Id.imgPlanetInfo2).Visibility = ViewStates.Gone;
                var tv2 = view.FindViewById<TextView>(Resource.Id.tvPlanetInfo2);
                tv2.Text = item.NameObject2;

                if (item.HouseSecond)
                {
                    tv2.SetTextColor(Android.Graphics.Color.Blue);
                }
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.imgPlanetInfo2).SetImageResource(item.ResObject2);
                view.FindViewById<TextView>(Resource.Id.tvPlanetInfo2).Visibility = ViewStates.Gone;
            }

            view.FindViewById<TextView>(Resource.Id.tvInnerDate).Text = item.DateWork;
            view.FindViewById<TextView>(Resource.Id.tvAspInfo).Text = item.AspectValue;

            // The period row stays hidden until the second date pass sets PeriodDateWork.
            if (item.PeriodDateWork != null)
            {
                var tvPeriodAsp = view.FindViewById<TextView>(Resource.Id.tvPeriodAsp);
                tvPeriodAsp.Visibility = ViewStates.Visible;
                tvPeriodAsp.Text = item.PeriodDateWork;
            }

            DictViews.Add(position, view);
            return view;
        }

        #endregion

        void GoToInterpretation()
        {
            var item = SelectedObject;
            if (item != null)
            {
                List<IdTitle> list =  item.GetIdsList();
                if (list != null && item.AllowInterp)
                {
                    InterpretationsActivity.ListIdTitle = list;
                    InterpretationsActivity.SelectedObject = item;
                    // The interpretation screen gets the selected row and every row that allows
                    // interpretation, in the current order, for paging.
                    InterpretationsActivity.ListObjects = this.AspectRows.Where(a => a.AllowInterp).Select(s => (IGetIdsList)s).ToList();
                        
                    act.StartActivity(typeof(InterpretationsActivity));
                }
                else Toast.MakeText(act, act.GetString(Resource.String.incorrectOrb), ToastLength.Long).Show();
            }
        }

        public RowAspectInfo SelectedObject
        {
            get
            {	
                if (SelectedIndex > -1)
                {
                    return AspectRows[SelectedIndex];
                }
                return null;
            }
        }

        public void SetSelection(int index)
        {
            // SetSelection assumes both positions already have cached views. It relies on
            // ItemClick only firing for positions that GetView has built.
            if (SelectedIndex > -1) DictViews[SelectedIndex].SetBackgroundColor(backgroundColor);
            DictViews[index].SetBackgroundColor(selectColor);
            SelectedIndex = index;
            GoToInterpretation();
        }
	}
}
