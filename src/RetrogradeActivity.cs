using System;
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
	/// периоды ретроградности и директности планет
	/// </summary>
	[Activity]
	public class RetrogradeActivity : ThemeTextActivity, DatePickerDialog.IOnDateSetListener
	{
		DateTime dt1, dt2;
		Button btnDate1, btnDate2, btnCalc;
		Spinner spPlanets;
		ListView lvDates;
		int dn = 1; // идентификатор даты, какая дата задается (начальная или конечная)
		/// <summary>
		/// Take(11).Skip(3) keeps list entries 3 to 10, eight bodies; spinner positions index this
		/// list.
		/// </summary>
		List<SkyInstance> planets = SkyInstance.ListSkyInst.Take(11).Skip(3).ToList();

		// сохраняем выбранные даты и планету
		static DateTime selectedDate1 = DateTime.MinValue, selectedDate2 = DateTime.MinValue;
		static int selectedIndex = 0;

		#region Activity overrides
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.activity_retrograde);

			btnDate1 = FindViewById<Button>(Resource.Id.btnDate1);
			btnDate2 = FindViewById<Button>(Resource.Id.btnDate2);
			btnCalc = FindViewById<Button>(Resource.Id.btnCalc);
			spPlanets = FindViewById<Spinner>(Resource.Id.spPlanets);
			lvDates = FindViewById<ListView>(Resource.Id.lvDates);

			// даты расчетов  +/- 1 год от текущей, если не были сохранены с предыдущего вызова
			if (selectedDate1 == DateTime.MinValue)
			{
				dt1 = StaticAstroData.CurrentDateTime.Date.AddYears (-1);
				dt2 = StaticAstroData.CurrentDateTime.Date.AddYears (1);
			}
			else
			{
				dt1 = selectedDate1;
				dt2 = selectedDate2;
			}

			btnDate1.Text = dt1.ToShortDateString();
			btnDate2.Text = dt2.ToShortDateString();

			btnDate1.Click += delegate 
			{
				// dn records which button opened the picker, so OnDateSet knows which date to
				// update.
				dn = 1;
				var dateFragment = new DatePickerDialogFragment(this, dt1, this);
				dateFragment.Show(FragmentManager, "dialog_fragment");
			};
			btnDate2.Click += delegate 
			{
				dn = 2;
				var dateFragment = new DatePickerDialogFragment(this, dt2, this);
				dateFragment.Show(FragmentManager, "dialog_fragment");
			};

			// адаптер для имен планет
			spPlanets.Adapter = new ArrayAdapter<string> (this,Android.Resource.Layout.SimpleSpinnerItem, planets.Select(p=>p.SkyInstanceName).ToList());
			spPlanets.SetSelection(selectedIndex);
			btnCalc.Click += BtnCalcClick;
		}


		void BtnCalcClick (object sender, EventArgs e)
		{
			// создаем и вычисляем время ретроградности/директности выбранной планеты
			var item = planets[spPlanets.SelectedItemPosition];
			// Saved only on calculation; picking dates without calculating is not remembered.
			selectedIndex = spPlanets.SelectedItemPosition;

			// сохраняем даты
			selectedDate1 = dt1;
			selectedDate2 = dt2;

			// dt1 and dt2 are passed as chosen; nothing here checks that dt1 comes before dt2.
			var list = StaticAstroData.Adc.GetDirectRetrograde (item, dt1, dt2);
			lvDates.Adapter = new DirectionChangeAdapter (this, list);
		}
		#endregion

		#region implementation of IOnDateSetListener
		/// <summary>
		/// когда дату выбрали, заполняем нужную кнопку
		/// </summary>
		public void OnDateSet (Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			if (dn == 1) {
				// The picker month is zero-based, so monthOfYear 0 becomes January (1).
				dt1 = new DateTime (year, monthOfYear + 1, dayOfMonth);
				btnDate1.Text = dt1.ToShortDateString ();
			} else {
				dt2 = new DateTime (year, monthOfYear + 1, dayOfMonth);
				btnDate2.Text = dt2.ToShortDateString ();
			}
		}
		#endregion
	}
}
