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
	/// Класс для заполнения ListView возвышений и падений знаков
	/// </summary>
	public class ExaltPadenAdapter : ZodiacBaseAdapter
	{
		#region .ctor
		public ExaltPadenAdapter (Activity context):base()
		{
			this.act = context;
		}
		#endregion
		#region BaseAdapter implement
		public override AC.Views.View GetView (int position, AC.Views.View convertView, AC.Views.ViewGroup parent)
		{
			var item = Zodiac.zodiacs[position];
			// даже если есть convertView, мы все равно заполняем новый контрол
			View view = act.LayoutInflater.Inflate(Resource.Layout.zodiact_row_paden, null);

			view.FindViewById<ImageView>(Resource.Id.ivZod).SetImageResource(item.ResourceId);

			var sp1 = view.FindViewById<Spinner>(Resource.Id.sp1);
			var sp2 = view.FindViewById<Spinner>(Resource.Id.sp2);

			// Both spinners share one adapter with an empty first item, so spinner position =
			// planet index + 1.
			sp2.Adapter = sp1.Adapter = new PlanetsAdapter(act, true);

			// An id of -1 selects position 0, the dash that means no ruler.
			sp1.SetSelection(item.IdExalt + 1);
			sp2.SetSelection(item.IdFall + 1);

			// Handlers are attached after SetSelection, so the initial selection is written back
			// through them; position 0 stores -1.
			sp1.ItemSelected += (sender, e) => 
			{
				item.IdExalt = e.Position - 1;
			};

			sp2.ItemSelected += (sender, e) => 
			{
				item.IdFall = e.Position - 1;
			};

			return view;
		}
		#endregion
	}
}
