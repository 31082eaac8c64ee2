using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using Android.Media;

namespace AstrologicalChartsFree
{
	public class SetNotificationDialog : DialogFragment
	{
		/// <summary>
		/// The alarm receiver posts to this channel, so the id must match the channel created in
		/// the static constructor.
		/// </summary>
		public static string ChanelId { get; private set; } = "location_notification_astro";

		DateTitle dt;
		static bool is24h;
		EditText et;
		TimePicker tp;
		bool dateChanged;
		DateTime datePart, dtLocal, dtGmt, dtNow;

		static SetNotificationDialog()
		{
			// Guesses 12-hour format when the short time string contains a space, as in an AM/PM
			// suffix.
			is24h = StaticAstroData.CurrentDateTime.ToShortTimeString().Split(' ').Length == 1;

		 	// Notification channels exist from API 26; earlier versions post without one.
		 	if ((int)Build.VERSION.SdkInt >= 26)
			{
				#pragma warning disable CA1416 // Validate platform compatibility
				NotificationChannel channel = new NotificationChannel(ChanelId, "Local Astro Notifications", NotificationImportance.Default)
				{
					Description = "Astrological Event Notification"
				};
				NotificationManager notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
				notificationManager.CreateNotificationChannel(channel);
				#pragma warning restore CA1416 // Validate platform compatibility
			}
		}
		public SetNotificationDialog() { }
		/// <summary>
		/// Only the date part is kept so days can be stepped and the picked time added later.
		/// </summary>
		public SetNotificationDialog(DateTitle item, DateTime now)
		{
			dt = item;
			dtNow = now.Date;
			datePart = dt.DateCicleLocal.Date;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

			if (dt == null)
				Dismiss();
			else
			{
				LinearLayout layoutMain = new LinearLayout(Activity);
				layoutMain.Orientation = Orientation.Vertical;
				#region DATE
				//DATE
				LinearLayout llDate = new LinearLayout(Activity);
				LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);
				lp.Gravity = Android.Views.GravityFlags.CenterHorizontal;
				llDate.LayoutParameters = lp;
				llDate.Orientation = Orientation.Horizontal;
				ImageButton imgPrev = new ImageButton(Activity);
				// Arrow images are swapped in name: imgPrev moves forward a day with a right
				// arrow, imgNext moves back with a left arrow.
				if (StaticAstroData.IsDarkMode) 
					imgPrev.SetImageResource(Resource.Drawable.ic_arrow_right_b);
				else
					imgPrev.SetImageResource(Resource.Drawable.ic_arrow_right);
				ImageButton imgNext = new ImageButton(Activity);
				if (StaticAstroData.IsDarkMode)
					imgNext.SetImageResource(Resource.Drawable.ic_arrow_left_b);
				else
					imgNext.SetImageResource(Resource.Drawable.ic_arrow_left);
				TextView tvDate = new TextView(Activity);
				tvDate.Text = dt.DateCicleLocal.ToShortDateString();
				tvDate.SetTextSize(Android.Util.ComplexUnitType.Dip, 32);
				tvDate.SetPadding(12, 4, 12, 0);
				StaticAstroData.SetTextColor(tvDate);

				llDate.AddView(imgNext);
				llDate.AddView(tvDate);
				llDate.AddView(imgPrev);

				imgNext.Click += (a, b) =>
				{
					DateTime d = datePart.AddDays(-1);
					// Stepping back stops at today; forward has no limit.
					if (d >= dtNow)
					{
						dateChanged = true;
						datePart = d; tvDate.Text = datePart.ToShortDateString();
					}
				};
				imgPrev.Click += (a, b) =>
				{
					dateChanged = true;
					datePart = datePart.AddDays(1);
					tvDate.Text = datePart.ToShortDateString();
				};
				#endregion
				layoutMain.AddView(llDate);
				#region TITLE/TIME
				LinearLayout layout = new LinearLayout(Activity);
                layout.FocusableInTouchMode = true;
                layout.Orientation = Orientation.Vertical;

				et = new EditText(Activity);
				et.Text = dt.Title;
				tp = new TimePicker(Activity);
				// Java boxed values are required by these picker properties.
				tp.SetIs24HourView(Java.Lang.Boolean.ValueOf(is24h));
				tp.CurrentHour = Java.Lang.Integer.ValueOf(dt.DateCicleLocal.Hour);
				tp.CurrentMinute = Java.Lang.Integer.ValueOf(dt.DateCicleLocal.Minute);

				layout.AddView(et);
				layout.AddView(tp);

				tp.TimeChanged += (a, b) => { dateChanged = true; };
				#endregion
				builder
				.SetCustomTitle(layoutMain)
				.SetView(layout)
				.SetPositiveButton(Resource.String.dialogOk, new System.EventHandler<DialogClickEventArgs>(DoSave))
				.SetNegativeButton(Resource.String.dialogCancel, new System.EventHandler<DialogClickEventArgs>(DoCancel));
			}
			return builder.Create();
		}
		// Save title, date and time
		void DoSave(object sender, DialogClickEventArgs e)
		{
			Intent intent = new Intent(Android.App.Application.Context, typeof(AlarmReceiver));

			if (dateChanged)
			{
				// Local time from the picked day and time, converted to GMT by subtracting the
				// offset, e.g. 14:30 with offset 3 gives 11:30.
				dtLocal = datePart.AddHours((int)tp.CurrentHour).AddMinutes((int)tp.CurrentMinute);
				dtGmt = dtLocal.AddHours(-dt.GmtValue);
				intent.PutExtra("message", StaticAstroData.ToStringOptimal(dtLocal));
			}
			else
			{
				// Untouched date and time reuse the event's own local and GMT values.
				dtLocal = dt.DateCicleLocal;
				dtGmt = dt.DateCicle;
				intent.PutExtra("message", dtLocal.ToString());
			}
			// An empty title falls back to the event title.
			if (string.IsNullOrEmpty(et.Text))
				intent.PutExtra("title", dt.Title);
			else
				intent.PutExtra("title", et.Text);

			// The same code serves as the request code and notification id, so distinct codes keep
			// alarms from overwriting each other.
			int code = GetIdCode();
			intent.PutExtra("idCode", code);

			DateTime now = DateTime.UtcNow;
			PendingIntent pending = PendingIntent.GetBroadcast(Android.App.Application.Context, code, intent,
				(int)Build.VERSION.SdkInt >= 31 ? PendingIntentFlags.Mutable | PendingIntentFlags.UpdateCurrent : PendingIntentFlags.UpdateCurrent);
			AlarmManager alarmManager = (AlarmManager)Android.App.Application.Context.GetSystemService(Context.AlarmService);
			// if event in past sec, event will not repeate
			if (now < dtGmt)
				alarmManager.Set(AlarmType.ElapsedRealtime, Android.OS.SystemClock.ElapsedRealtime() + (long)(dtGmt - now).TotalMilliseconds, pending);
		}

		int GetIdCode()
		{
			const string frm = "00";
			DateTime dt = DateTime.Now;
			// n1 packs the date as yyyyMMdd, e.g. 20240315; times 1000000 exceeds the int range,
			// so the result wraps around.
			int n1 = dt.Year * 10000 + dt.Month * 100 + dt.Day;
			string n2 = dt.Hour.ToString(frm) + dt.Minute.ToString(frm) + dt.Second.ToString(frm);
			return n1 * 1000000 + Convert.ToInt32(n2);
		}

        // Do nothing
        void DoCancel(object sender, DialogClickEventArgs e) { }
    }

    [BroadcastReceiver(Enabled = true)]
    public class AlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var message = intent.GetStringExtra("message");
            var title = intent.GetStringExtra("title");
            // The id defaults to 0 if the extra is missing, so such notifications replace each
            // other.
            int code = intent.GetIntExtra("idCode", 0);
            var builder = new NotificationCompat.Builder(context, SetNotificationDialog.ChanelId)
				.SetAutoCancel(true)
                .SetContentTitle(title)
                .SetContentText(message)
				.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                .SetSmallIcon(Resource.Drawable.ic_menu_star)
				.SetLargeIcon(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, Resource.Drawable.astroLorneRel_free256px));

            var notificationManager = NotificationManagerCompat.From(context);
            notificationManager.Notify(code, builder.Build());
        }
    }
}
