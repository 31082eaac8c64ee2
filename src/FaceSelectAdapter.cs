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
	/// тригон adapter
	/// </summary>
	public class TriplicAdapter : ZodiacBaseAdapter
	{
		#region .ctor
		public TriplicAdapter (Activity context):base()
		{
			this.act = context;
		}
		#endregion
		#region BaseAdapter implement
		public override AC.Views.View GetView (int position, AC.Views.View convertView, AC.Views.ViewGroup parent)
		{
			var item = Zodiac.zodiacs[position];
			// даже если есть convertView, мы все равно заполняем новый контрол
			View view = act.LayoutInflater.Inflate(Resource.Layout.zodiact_row, null);

			// Устанавливаем картинку
			view.FindViewById<ImageView>(Resource.Id.ivZod).SetImageResource (item.ResourceId);

			var sp1 = view.FindViewById<Spinner>(Resource.Id.sp1);
			var sp2 = view.FindViewById<Spinner>(Resource.Id.sp2);
			var sp3 = view.FindViewById<Spinner>(Resource.Id.sp3);
			// Day and night spinners have no empty item, so position equals the planet index; only
			// sp3 is shifted by one.
			sp2.Adapter = sp1.Adapter = new PlanetsAdapter(act,false);
			sp3.Adapter = new PlanetsAdapter(act, true);

			sp1.SetSelection(item.IdTripDay);
			sp2.SetSelection(item.IdTripNit);
			// The other ruler may be empty: id -1 maps to position 0, the dash.
			sp3.SetSelection(item.IdTripOth + 1);

			sp1.ItemSelected += (sender, e) => {
				item.IdTripDay = e.Position;
			};

			sp2.ItemSelected += (sender, e) => {
				item.IdTripNit = e.Position;
			};


			sp3.ItemSelected += (sender, e) => {
				// Position 0 (dash) stores -1, position 3 stores planet index 2.
				item.IdTripOth = e.Position - 1;
			};
			return view;
		}
		#endregion
	}

	/// <summary>
	/// адаптер для выбора управителей фасов знаков
	/// </summary>
	public class FaceSelectAdapter : ZodiacBaseAdapter
	{
		#region .ctor
		public FaceSelectAdapter (Activity context):base()
		{
			this.act = context;
		}
		#endregion
		#region BaseAdapter implement
		public override AC.Views.View GetView (int position, AC.Views.View convertView, AC.Views.ViewGroup parent)
		{
			var item = Zodiac.zodiacs[position];
			// даже если есть convertView, мы все равно заполняем новый контрол
			View view = act.LayoutInflater.Inflate(Resource.Layout.zodiact_row, null);

			// Устанавливаем картинку
			view.FindViewById<ImageView>(Resource.Id.ivZod).SetImageResource (item.ResourceId);

			var sp1 = view.FindViewById<Spinner>(Resource.Id.sp1);
			var sp2 = view.FindViewById<Spinner>(Resource.Id.sp2);
			var sp3 = view.FindViewById<Spinner>(Resource.Id.sp3);
			// All three face spinners share one adapter without an empty item, so every face must
			// have a planet and positions equal planet indexes.
			sp3.Adapter = sp2.Adapter = sp1.Adapter = new PlanetsAdapter(act, false);

			sp1.SetSelection(item.IdFas1);
			sp2.SetSelection(item.IdFas2);
			sp3.SetSelection(item.IdFas3);

			sp1.ItemSelected += (sender, e) => {
				item.IdFas1 = e.Position;
			};

			sp2.ItemSelected += (sender, e) => {
				item.IdFas2 = e.Position;
			};

			sp3.ItemSelected += (sender, e) => {
				item.IdFas3 = e.Position;
			};
			return view;
		}
		#endregion
	}

}
