using Android.App;
using AC = Android;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Webkit;
using Android.Graphics.Drawables;
using Java.Nio.Channels;
using Java.Nio;
using Java.Interop;
using Java.Lang;
using Android.Provider;
using Android.Database;
using Android.Net;
using Android.Util;
using Android.Locations;
using Android.Net.Wifi;
using Android.Net.Wifi.P2p;
using Android.Telephony;
using Android.Media;
using Android.Hardware;
using Android.Bluetooth;
using Android.Support.V4.Widget;
using V4A = Android.Support.V4.App;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Method;
using Java.Lang.Reflect;
using Java.IO;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Java.Text;
using Java.Util;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Stationary adapter
	/// заполняет ListView списком смен направления движения планеты
	/// </summary>
	public class DirectionChangeAdapter : BaseAdapter<StateCicleDate>
	{
		/// <summary>
		/// The list is kept by reference; changes made to it elsewhere show up in the rows.
		/// </summary>
		List<StateCicleDate> listItems;
		Activity act;
		/// <summary>
		/// Inflated rows are kept at the index of the position they were built for.
		/// </summary>
		List<View> listViews = new List<View>();
		public DirectionChangeAdapter (Activity context, List<StateCicleDate> items)
		{			
			act = context;
			listItems = items;
		}
		public override long GetItemId (int position)
		{
			return position;
		}

    public override StateCicleDate this[int position] 
    { 
      get { return listItems[position]; }
    }

    public override int Count 
    { 
      get { return listItems.Count; }
    }

		public override AC.Views.View GetView (int position, AC.Views.View convertView, AC.Views.ViewGroup parent)
		{
			// Reuses and refills the row cached for this position; otherwise a new row is inflated.
			View view = position < listViews.Count ? listViews[position] : null;
			var item = listItems [position];
			if (view == null)
				view = act.LayoutInflater.Inflate (Resource.Layout.state_planet_item, null);
			// The degree field shows DateShow and the date field shows GmtValueShow, mapped as the
			// layout ids stand.
			view.FindViewById<TextView> (Resource.Id.tvPlanetState).Text = item.State;
			view.FindViewById<TextView> (Resource.Id.tvDegree).Text = item.DateShow;
			view.FindViewById<TextView> (Resource.Id.tvDate).Text = item.GmtValueShow;
			view.FindViewById<TextView> (Resource.Id.tvType).Text = item.Value;
			view.FindViewById<ImageView> (Resource.Id.ivZod).SetImageResource (item.ZodResId);
			if (position == listViews.Count)
				listViews.Add (view);
			return view;
		}
	}
}
