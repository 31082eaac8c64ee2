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
using System.Diagnostics;
using Java.Text;
using Java.Util;

namespace AstrologicalChartsFree
{
	/// <summary>Адаптер для заполнения списка строками
	/// </summary>
	public class StringAdapter : BaseAdapter<string>
	{
		List<string> lines;
		Activity act;
		/// <summary>
		/// Black serves as the marker for no custom color, so an explicit black is never applied.
		/// </summary>
		Android.Graphics.Color textColor = Color.Black;
		/// <summary>
		/// Chains to the two-argument constructor first, then overrides the color.
		/// </summary>
		public StringAdapter (Activity context, List<string> items, Color color):this(context,items)
		{
			textColor = color;
		}

		#region BaseAdapter

		public StringAdapter (Activity context, List<string> items)
		{			
			act = context;
			lines = items;
		}
		public override long GetItemId (int position)
		{
			return position;
		}

    public override string this[int position] 
    { 
      get { return lines[position]; }
    }

    public override int Count 
    { 
      get { return lines.Count; }
    }

		public override AC.Views.View GetView (int position, AC.Views.View convertView, AC.Views.ViewGroup parent)
		{
			var item = lines[position];
			// Recycled views are reused; each one gets its text reset.
			convertView = convertView ?? act.LayoutInflater.Inflate (Resource.Layout.text_item, null);
			var tv = convertView.FindViewById<TextView> (Resource.Id.spinnerText);
			tv.Text = item;

			// The color is set only when not black, so rows with the default keep the layout's
			// text color.
			if (textColor != Color.Black)
				tv.SetTextColor (textColor);
			return convertView;
		}
		#endregion
	}


}
