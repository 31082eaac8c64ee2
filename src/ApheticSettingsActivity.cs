using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Handling orientation and size changes here keeps the activity and its tab fragments alive on
	/// rotation instead of recreating them.
	/// </summary>
	[Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class ApheticSettingsActivity : MyTabActivityText
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			int im1, im2;
			// The house and star icons follow the theme; the aspect icon stays the same in both.
			if (StaticAstroData.IsDarkMode)
			{
				im1 = Resource.Drawable.house;
				im2 = Resource.Drawable.star;
			}
			else
			{
				im1 = Resource.Drawable.house_m;
				im2 = Resource.Drawable.star_m;
			}
			CreateTab(new ParameterScoresFragment(this), GetString(Resource.String.str_Apsheti_Title_ConditionsOther), 0);
			CreateTab(new HouseScoresFragment(this), GetString(Resource.String.str_Apsheti_TitleHouse), im1);
			CreateTab(new AspectScoresFragment(this), GetString(Resource.String.str_Apsheti_Aspects), Resource.Drawable.aspect_m);

			CreateTab(new StarScoresFragment(this), GetString(Resource.String.str_Apsheti_StarsTitle), im2);
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
		}
	}

	public class FragmentViewAct : Fragment
	{
		protected View view;
		protected Activity act;
	}

	/// <summary>
	/// The fragment builds its list once and keeps the view, so returning to the tab reuses the
	/// same adapter.
	/// </summary>
	public class ParameterScoresFragment : FragmentViewAct
	{
		public ParameterScoresFragment(Activity context)
		{
			act = context;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (view == null)
			{
				var lv = new ListView(act);
				view = lv;
				lv.Adapter = new ParameterScoresAdapter(act);				
			}
			return view;
		}
	}
}
