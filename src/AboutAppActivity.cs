using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Content.PM;

using Android.Net;
using Android.Text;

using Android.Text.Style;




namespace AstrologicalChartsFree
{
	/// <summary>
	/// The activity handles rotation and resizing itself, so OnCreate does not run again and the
	/// click handlers are not attached twice.
	/// </summary>
	[Activity (ConfigurationChanges = ConfigChanges.ScreenSize|ConfigChanges.Orientation)]			
	public class AboutAppActivity : MyActivityText
	{
		Android.Net.Uri url;
		Button btn;
		TextView tvEmail, tvAppName, tvCopyright;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		
			SetContentView(Resource.Layout.LayoutAbout);
			btn = this.FindViewById<Button> (Resource.Id.btnGoogle);
			url = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=astro_charts_lite.astro_charts_lite");
			btn.Click += (a, b) => this.StartActivity(new Intent(Intent.ActionView, url));

	
			tvAppName = this.FindViewById<TextView> (Resource.Id.tvAppName);
			tvEmail = this.FindViewById<TextView> (Resource.Id.tvEmail);
			tvCopyright = this.FindViewById<TextView>(Resource.Id.tvCopyright);

			// The year comes from the device clock each time the page opens.
			tvCopyright.Text = "(C) " + DateTime.Today.Year + " SAMPLE-STUDIO";

			var emailSupport = "support@sample-studio.example";
			SpannableString spanString = new SpannableString(emailSupport);
			// The underline covers the whole address, from 0 to its length, so it looks like a
			// link.
			spanString.SetSpan(new UnderlineSpan(), 0, emailSupport.Length, 0);
			tvEmail.TextFormatted = spanString;

			tvEmail.Click += delegate
			{	
				Intent email = new Intent(Intent.ActionSend);
				email.PutExtra(Intent.ExtraEmail, new[]{ emailSupport });
				// The subject takes the app name from the layout's TextView, which is read when
				// the user taps, not when the page is created.
				email.PutExtra(Intent.ExtraSubject, "Android: " + tvAppName.Text);
				// This MIME type narrows the chooser to e-mail apps.
				email.SetType("message/rfc822");
				this.StartActivity(email);
			};

		
		}
			
	}
}
