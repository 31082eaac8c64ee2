using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Orientation and screen size changes are handled in place, so the activity is not recreated
	/// and the spinner selections made so far are kept.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class MainSettingsActivity : ThemeActivity
	{
		Spinner spHouses, spLat, spZod, spSearch, spShowAsp, spAspBetween, spTerms, spZodStart, spLangs;
		SeekBar sbFatAspOrb;
		TextView tvFatAspOrb;
		RadioButton rbGeo, rbHelio;
		CheckBox chbInZod, chbByClock, chbFullSignOrb;
		string strFatAspOrb;
		/// <summary>
		/// Polar latitude choices; spinner position p maps to p + 60, so position 0 is 60 and
		/// position 7 is 67.
		/// </summary>
		static List<int> listLatValue = new List<int>() { 60, 61, 62, 63, 64, 65, 66, 67 };
		static List<string> houseList;

		/// <summary>
		/// Built once per process from the application context, so the names follow the language
		/// active when the class is first touched.
		/// </summary>
		static MainSettingsActivity()
		{
			houseList = new List<string>();
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.SwissHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.PorfHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.AlcHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.RegHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.RetrHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.RvHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.RvSHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.ClHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.KochHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.OpHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.EqHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.EqSHouse));
			houseList.Add(Android.App.Application.Context.GetString(Resource.String.CampHouse));
			// After the thirteen fixed systems, one entry per planet in Planets10 is appended, so
			// an index of 13 or more names a planet-based house system.
			string whatString = Android.App.Application.Context.GetString(Resource.String.NN);
			foreach (SkyInstance si in SkyInstance.Planets10)
				houseList.Add(whatString + Cities.Space + si.SkyInstanceName);
		}

		/// <summary>
		/// Indexes by the current house-system key, which must stay within the size of houseList
		/// built above.
		/// </summary>
		public static string GetHouseSystemName()
		{
			return houseList[StaticAstroData.Hb.Key];
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.MainSettings);
			this.strFatAspOrb = this.GetString(Resource.String.tvFatAspOrb);
			spHouses = this.FindViewById<Spinner>(Resource.Id.spHouseSetting);
			spShowAsp = this.FindViewById<Spinner>(Resource.Id.spShowAsp);
			spAspBetween = this.FindViewById<Spinner>(Resource.Id.spAspBetween);
			spLat = this.FindViewById<Spinner>(Resource.Id.spLat);
			spZod = this.FindViewById<Spinner>(Resource.Id.spZod);
			spSearch = this.FindViewById<Spinner>(Resource.Id.spSearch);
			rbGeo = this.FindViewById<RadioButton>(Resource.Id.rbGeo);
			rbHelio = this.FindViewById<RadioButton>(Resource.Id.rbHelio);
			chbInZod = this.FindViewById<CheckBox>(Resource.Id.chbInZod);
			chbFullSignOrb = this.FindViewById<CheckBox>(Resource.Id.chbFullSignOrb);
			chbByClock = this.FindViewById<CheckBox>(Resource.Id.chbByClock);
			spLangs = this.FindViewById<Spinner>(Resource.Id.spLangs);
			spTerms = this.FindViewById<Spinner>(Resource.Id.spTerms);
			spZodStart = this.FindViewById<Spinner>(Resource.Id.spZodStart);
			spZodStart.Adapter = new ZodStartFromAdapter(this);
			spHouses.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, houseList);
			// The spinner position is the stored HouseSystem value, so the order of houseList must
			// match the order InitHouses expects.
			spHouses.SetSelection(SettingsDataContext.Sdc["HouseSystem"].ObjToInt());
			spAspBetween.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem,
			                                                new List<string>() { GetString(Resource.String.tvHardSoft), GetString(Resource.String.tvSoft), GetString(Resource.String.tvWithoutSoft), GetString(Resource.String.tvViewAsp) });
			spAspBetween.SetSelection(Aspect.AspectsBetween);
			spShowAsp.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem,
			                                                new List<string>() { GetString(Resource.String.tvViewAsp), GetString(Resource.String.tvAspOne), GetString(Resource.String.tvHardAspects), GetString(Resource.String.tvSoftAspects) });
			spShowAsp.SetSelection(Aspect.ShowAspects);
			this.sbFatAspOrb = this.FindViewById<SeekBar>(Resource.Id.sbFatAspOrb);
			// Progress 0..19 in steps of 5 covers 0 to 95 percent; a stored value of 35 shows as
			// progress 7.
			sbFatAspOrb.Max = 19;
			tvFatAspOrb = this.FindViewById<TextView>(Resource.Id.tvFatAspOrb);
			this.sbFatAspOrb.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs e) =>
				{
					// The first "%" in the resource text is replaced by the number followed by
					// "%", so progress 4 shows "20%".
					tvFatAspOrb.Text = this.strFatAspOrb.Replace("%", (5*e.Progress) + "%");
				};
			// Integer division drops any remainder, so a stored 37 shows as 35 and is saved back
			// as 35.
			sbFatAspOrb.Progress = Aspect.FatAspects / 5;
			spLat.Adapter = new MaskedValueAdapter(this, listLatValue, "°");
			// Reverses the +60 mapping; a PolarLat outside 60..67 gives a position outside the
			// list.
			spLat.SetSelection(StaticAstroData.PolarLat - 60);
			spZod.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem,
			                                         new List<string>() { GetString(Resource.String.ChineseZod), GetString(Resource.String.lah), GetString(Resource.String.fagan),
				GetString(Resource.String.krishnamurti), GetString(Resource.String.ram), GetString(Resource.String.OtherSystems) });
			spZod.SetSelection(AstroDataContext.ZodType);
			spSearch.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<string>() { "Google", "Яндекс", "Bing" });
			spSearch.SetSelection(SettingsDataContext.Sdc["SearchEng"].ObjToInt());
			if (AstroDataContext.IsHelioCentr) rbHelio.Checked = true; else rbGeo.Checked = true;
			// InZnak 0 means off, 1 means in-sign aspects, 2 means in-sign with full-sign orb, so
			// each box reflects one threshold.
			chbInZod.Checked = Aspect.InZnak > 0;
			chbFullSignOrb.Checked = Aspect.InZnak > 1;
			spZodStart.SetSelection(SettingsDataContext.Sdc["FromOvna"].ObjToInt());
			chbByClock.Checked = SettingsDataContext.Sdc["ByClock"].ObjToBool();
			string gr = " " + GetString(Resource.String.tvGrade);
			spTerms.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem,
			                                           new List<string>() { GetString(Resource.String.tvOff), GetString(Resource.String.twenty) + gr, GetString(Resource.String.thirty) + gr });
			spLangs.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, 
			                                           new List<string>() { GetString(Resource.String.Automatic), "Русский", "English", "Español", "Português" });
			spLangs.SetSelection(MainActivity.CurLang);
			// Clearing the in-sign box also clears full-sign orb, because full-sign orb is only
			// stored as InZnak 2, which requires in-sign.
			chbInZod.CheckedChange += (a, b) =>
			{
				if (!chbInZod.Checked)
				{
					if (chbFullSignOrb.Checked)
						chbFullSignOrb.Checked = false;
				}
			};
			// Checking full-sign orb forces in-sign on, the other half of the same rule; each
			// handler changes the other box only when needed, so they do not loop.
			chbFullSignOrb.CheckedChange += (a, b) =>
			{
				if (chbFullSignOrb.Checked)
				{
					if (!chbInZod.Checked)
						chbInZod.Checked = true;
				}
			};
		}

		public override void OnBackPressed()
		{
			// Settings are written only on back press; leaving the screen any other way keeps the
			// old values.
			this.Save();
			base.OnBackPressed();
		}

		public void Save()
		{
			// Guards against a Save call before OnCreate has found the views.
			if (spHouses != null)
			{
				SettingsDataContext.SetInt("HouseSystem", spHouses.SelectedItemPosition);
				StaticAstroData.InitHouses(spHouses.SelectedItemPosition);
				Aspect.AspectsBetween = spAspBetween.SelectedItemPosition;
				SettingsDataContext.SetInt("AspectsBetween", spAspBetween.SelectedItemPosition);
				Aspect.ShowAspects = spShowAsp.SelectedItemPosition;
				SettingsDataContext.SetInt("Plus", spShowAsp.SelectedItemPosition);

				// Position 5 (other systems) matches none of the branches, so the sidereal mode
				// already set is kept.
				if (spZod.SelectedItemPosition > 0)
				{
					if (spZod.SelectedItemPosition == 1) StaticAstroData.Adc.SetSiderialLah();
					if (spZod.SelectedItemPosition == 2) StaticAstroData.Adc.SetSiderialFag();
					if (spZod.SelectedItemPosition == 3) StaticAstroData.Adc.SetSiderialKrishn();
					if (spZod.SelectedItemPosition == 4) StaticAstroData.Adc.SetSiderialRam();
				}
				else
					StaticAstroData.Adc.SetTropical();
				// Turns the 0..19 progress back into a percentage in steps of 5, which is both
				// stored and applied.
				Aspect.FatAspects = 5 * sbFatAspOrb.Progress;
				SettingsDataContext.SetInt("Minus", Aspect.FatAspects);
				Aspect.SetFatAspects();
				if (chbInZod.Checked)
				{
					if (chbFullSignOrb.Checked) Aspect.InZnak = 2;
					else Aspect.InZnak = 1;
				}
				else Aspect.InZnak = 0;
				SettingsDataContext.SetInt("InZnak", Aspect.InZnak);
				SettingsDataContext.SetInt("FromOvna", spZodStart.SelectedItemPosition);
				StaticAstroData.ZodStartFrom = spZodStart.SelectedItemPosition;
				SettingsDataContext.SetBool("ByClock", chbByClock.Checked);
				// zm is a direction sign: 1 for clockwise drawing, -1 otherwise.
				if (chbByClock.Checked) ZodiacCircleView.zm = 1;
				else ZodiacCircleView.zm = -1;
				StaticAstroData.PolarLat = spLat.SelectedItemPosition + 60;
				StaticAstroData.SetSearchUrl(spSearch.SelectedItemPosition, true);
				if (rbGeo.Checked) StaticAstroData.Adc.SetGeocentric();
				if (rbHelio.Checked) StaticAstroData.Adc.SetHeliocentric();
				SettingsDataContext.SetInt("AspectsBetween", Aspect.AspectsBetween);
				int langNew = spLangs.SelectedItemPosition;
				// The language changes only at process start, so the whole task is finished and
				// the process is killed after the new LangId is stored; nothing after this point
				// runs.
				if (langNew != MainActivity.CurLang)
				{
					SettingsDataContext.SetInt("LangId", langNew);
					FinishAffinity();
					Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
				}
			}
		}
	}
}
