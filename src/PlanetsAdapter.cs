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
using System.Diagnostics;
using Java.Text;
using Java.Util;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// класс, заполняюший spinner названиями планет
	/// </summary>
	public class PlanetsAdapter : BaseAdapter<Planet>
	{
		Activity act;
		/// <summary>
		/// Text shown in the empty first item when allowEmpty is set.
		/// </summary>
		static string dash = " -";
		bool allowEmpty;
		public PlanetsAdapter (Activity context, bool allowNull = false)
		{			
			this.act = context;
			allowEmpty = allowNull;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		/// <summary>
		/// With allowEmpty, position 0 returns Planet.Earth as the marker for no planet; later
		/// positions are shifted down by one.
		/// </summary>
		public override Planet this [int position] {
			get { 
				if (allowEmpty) 
				{
					if (position == 0) 
						return Planet.Earth;
					var item = SkyInstance.ListLords[position - 1];
					return item.PlanetEnum;
				} 
				else {
					var item = SkyInstance.ListLords[position];
					return item.PlanetEnum;
				}
			}
		}

		/// <summary>
		/// One extra slot for the empty item, so positions run from 0 to ListLords.Count inclusive.
		/// </summary>
		public override int Count {
			get {
				if (allowEmpty)
					return SkyInstance.ListLords.Count + 1;
				return SkyInstance.ListLords.Count;
			}
		}

		/// <summary>
		/// по позиции возвращаем view с картинкой планеты;
		/// если разрешен пустой элемент, первым показывается знак тире,
		/// а после него планета с индексом на единицу меньше позиции
		/// </summary>
		public override AC.Views.View GetView (int position, AC.Views.View convertView, AC.Views.ViewGroup parent)
		{
			View view;
			// The empty item uses a text layout instead of the image layout used by planets.
			if (allowEmpty) {
				if (position == 0) {
					view = act.LayoutInflater.Inflate (Resource.Layout.text_item, null);
					view.FindViewById<TextView> (Resource.Id.spinnerText).Text = dash;
					return view;
				}
			}
			// Subtracting one keeps ListLords in range: position 1 maps to the first lord.
			var item = allowEmpty ? SkyInstance.ListLords [position - 1] : SkyInstance.ListLords [position];								
			view = act.LayoutInflater.Inflate (Resource.Layout.img_items, null);
			view.FindViewById<ImageView> (Resource.Id.ivZod).SetImageResource (item.GetResourceId());
		    return view;
		}
	}
}
