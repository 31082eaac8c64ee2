using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using Java.Util;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// The light and dark subclasses differ only in their manifest theme; all behaviour is in the
    /// base class.
    /// </summary>
    [Activity( Theme="@android:style/Theme.Holo.Light", ConfigurationChanges=ConfigChanges.Orientation|ConfigChanges.ScreenSize)]			
    public class ChartSelectorTabletActivityLight: ChartSelectorTabletActivity
    {
    }

    [Activity (Theme = "@style/ThemeDark2", ConfigurationChanges=ConfigChanges.Orientation|ConfigChanges.ScreenSize)]
    public class ChartSelectorTabletActivityDark: ChartSelectorTabletActivity
    {
    }

    [Activity]			
	public class ChartSelectorTabletActivity: ActivityLang
	{
		ListView lvCharts;
        Spinner spReturns, spArcs,  spYearProgr, spMonthProgr, spDegreeProf, spYearProf, spProgresHouses,spZodCircType;
        CheckBox chbProgrByTransit, chbHideNatal;
        /// <summary>
        /// These lists are static and filled only while empty. Their text is captured in the
        /// language active when first built and is shared by every instance.
        /// </summary>
        static List<string> listCharts = new List<string> ();
        static List<string> listZodCirc = new List<string> ();
        static List<string> listReturn = new List<string> ();
        static List<string> listMonthProgres = new List<string>();    
        static List<string> listYearProgres = new List<string>();
        static List<string> listDegreeProfect = new List<string>();   
        static List<string> listYearProfect = new List<string>();
        BackgroundWorker bw;
        ProgressDialog dialog ;
        int chartType;

        /// <summary>
        /// Restores the saved year-progression and progression-house choices once per process.
        /// Stored values of 4 or more for the year type, or 3 or more for the houses, are ignored,
        /// because the spinners below have only 4 and 3 entries.
        /// </summary>
        static ChartSelectorTabletActivity(){
            int i = SettingsDataContext.Sdc["CiclePlanet"].ObjToInt();
            if (i < 4) {
                StaticAstroData.YearType = i;
            }
            // "CirclePlanet" stores the progression-house type and "CiclePlanet" the year type;
            // the keys must match the ones written in OnOptionsItemSelected.
            i = SettingsDataContext.Sdc["CirclePlanet"].ObjToInt();
            if (i < 3) {
                StaticAstroData.TypeProgresHouses = i;
            }
        }


        protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			ActionBar.SetDisplayHomeAsUpEnabled(true);
			ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetText(Resource.String.chartselector_title);

            // SetTheme is called after base.OnCreate but before SetContentView, so it still styles
            // the inflated layout.
            if (StaticAstroData.IsDarkMode) {
                ActionBar.SetIcon (Resource.Drawable.ic_menu_add_blue);
                SetTheme (Resource.Style.ThemeDarkPurple);
            } else {
                ActionBar.SetIcon (Resource.Drawable.ic_menu_add_purple);
                SetTheme (Resource.Style.ThemeLight);
            }

            SetContentView (Resource.Layout.ChartSelectorTablet);

            // The order of this list is the chart-type index stored in StaticAstroData.ChartTypes.
            // Save and PlanetAdapter compare against these positions (1, 3, 6, 9), so inserting an
            // entry shifts every type.
            if (listCharts.Count == 0)
            {
                string mFree = " " + GetString(Resource.String.premium_mess);
                listCharts.Add(GetString(Resource.String.ChartType_Radix));
				listCharts.Add(GetString(Resource.String.chartselector_peroption)); 
				listCharts.Add(GetString(Resource.String.ChartType_Transit));
                listCharts.Add(GetString(Resource.String.ChartType_secondary_progr));
                listCharts.Add(GetString(Resource.String.ChartType_Composite) + mFree);
                listCharts.Add(GetString(Resource.String.ChartType_CompositeTrans) + mFree);
				listCharts.Add(GetString(Resource.String.chartselector_returnsType));
                listCharts.Add(GetString(Resource.String.chartselector_synastry) + mFree);
                listCharts.Add(GetString(Resource.String.chartselector_translunar) + mFree);
                listCharts.Add(GetString(Resource.String.chartselector_directions));
                listCharts.Add(GetString(Resource.String.ChartType_MultiTransit) + mFree);
                listCharts.Add(GetString(Resource.String.ChartType_MultiProgress) + mFree);
                listCharts.Add(GetString(Resource.String.ChartType_MultiRetur) + mFree);
                listCharts.Add(GetString(Resource.String.ChartType_MultiComposite) + mFree);
				listCharts.Add(GetString(Resource.String.ChartType_MultiSynast) + mFree); 
            }

            lvCharts = FindViewById<ListView>(Resource.Id.listView1); 
            lvCharts.ChoiceMode = Android.Widget.ChoiceMode.Single;
            lvCharts.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItemChecked, listCharts);
            // ChartTypes must be a valid index into listCharts.
            lvCharts.SetItemChecked(StaticAstroData.ChartTypes, true);
            lvCharts.SetSelection(StaticAstroData.ChartTypes);

            spZodCircType = FindViewById<Spinner>(Resource.Id.spZodCircType);
            if (listZodCirc.Count == 0)
            {
                listZodCirc.Add(GetString(Resource.String.ZodProgCicl_false));
                listZodCirc.Add(GetString(Resource.String.ZodProgCicl_True));
                listZodCirc.Add(GetString(Resource.String.ZodProgCicl_Annual));
                listZodCirc.Add(GetString(Resource.String.ZodProgCicl_Months));
            }
            spZodCircType.Adapter = new ArrayAdapter<string>( this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listZodCirc );
            spZodCircType.SetSelection (StaticAstroData.ZodCircleType);

			spReturns = FindViewById<Spinner>(Resource.Id.spinner1);

			// Return entries are taken from sky objects 1 through 7, so ListSkyInst must be
			// populated before this screen opens.
			if (listReturn.Count == 0) {
				string mFree = " - " + GetString(Resource.String.free_version);
				string mPro = " " + GetString(Resource.String.premium_mess);
				listReturn.Add (SkyInstance.ListSkyInst[1].SkyInstanceName);
                listReturn.Add(SkyInstance.ListSkyInst[2].SkyInstanceName + mPro);
				listReturn.Add (SkyInstance.ListSkyInst [3].SkyInstanceName + mFree);
				listReturn.Add (SkyInstance.ListSkyInst [4].SkyInstanceName + mFree);
				listReturn.Add (SkyInstance.ListSkyInst [5].SkyInstanceName + mFree);
				listReturn.Add (SkyInstance.ListSkyInst [6].SkyInstanceName + mFree);
				listReturn.Add (SkyInstance.ListSkyInst [7].SkyInstanceName + mFree);
			}

			spReturns.Adapter = new ArrayAdapter<string>( this, Android.Resource.Layout.SimpleSpinnerDropDownItem,  listReturn );
			spReturns.SetSelection (0);

            spArcs = FindViewById<Spinner>(Resource.Id.spArcs);
            spArcs.Adapter = new ArrayAdapter<string>( this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
                SkyInstance.Planets10.Select( p => p.SkyInstanceName).ToList() );
            spArcs.SetSelection (0);

            chbHideNatal = FindViewById<CheckBox>(Resource.Id.chbHideNatal);
            // The checkbox shows the inverse of HideNatalInReturnProgres; the save step inverts it
            // back.
            chbHideNatal.Checked = !StaticAstroData.HideNatalInReturnProgres;

            spProgresHouses  = FindViewById<Spinner>(Resource.Id.spProgresHouses);
            spProgresHouses.Adapter = new ArrayAdapter<string>( this, Android.Resource.Layout.SimpleSpinnerDropDownItem, 
                new string[]{GetString( Resource.String.NoHouses), 
                GetString(Resource.String.CampanusPrimaryDirection ),
                GetString(Resource.String.RegiomontanusPrimaryDirection)} );
            // Position 0 means no houses. TypeProgresHouses must be 0 to 2 to match the three
            // entries.
            spProgresHouses.SetSelection(StaticAstroData.TypeProgresHouses);


            chbProgrByTransit = FindViewById<CheckBox>(Resource.Id.chbProgrByTransit);
            chbProgrByTransit.Checked = StaticAstroData.ProgresTransit;
            var chbRevDir = FindViewById<CheckBox>(Resource.Id.chbRevDirection);
            chbRevDir.CheckedChange += ( sender, e) => {
                if (e.IsChecked){
                    StaticAstroData.ShowMessage(this, chbRevDir.Text + " " +
                                                this.GetString(Resource.String.premium_mess), true);
                     }
            }; 

            spYearProgr = FindViewById<Spinner>(Resource.Id.spYearProgr);
            // The position in this list is the stored YearType; the static constructor accepts
            // only values up to 3.
            if (listYearProgres.Count == 0)
            {
                listYearProgres.Add(GetString(Resource.String.spYearProgr_hours));
                listYearProgres.Add(GetString(Resource.String.spYearProgr_Days));
                listYearProgres.Add(GetString(Resource.String.spYearProgr_Weeks));
                listYearProgres.Add(GetString(Resource.String.spYearProgr_JdNasa));
            }
            spYearProgr.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listYearProgres);
            spYearProgr.SetSelection(StaticAstroData.YearType);
            
            spMonthProgr = FindViewById<Spinner>(Resource.Id.spMonthProgr);
            if (listMonthProgres.Count == 0)
            {
                listMonthProgres.Add(GetString(Resource.String.spMonthProgr_Robson));
                listMonthProgres.Add(GetString(Resource.String.spMonthProgr_TropicalMonth));
                listMonthProgres.Add(GetString(Resource.String.spMonthProgr_Lunar));
            }

            spMonthProgr.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listMonthProgres);
            spMonthProgr.SetSelection(StaticAstroData.MonthType);  

			spDegreeProf = FindViewById<Spinner>(Resource.Id.spDegreeProf);
            if (listDegreeProfect.Count == 0)
            {
                // Builds 2° through 12°, then the seven larger steps, 18 entries in total. Index
                // 12 is "15°", which SetSelection(12) below picks by default.
                for (int i = 2; i < 13; i++)
                {
                    listDegreeProfect.Add(i.ToString() + "°");
                }
                listDegreeProfect.Add("15°");
                listDegreeProfect.Add("30°");
				listDegreeProfect.Add("60°"); 
				listDegreeProfect.Add("90°");
				listDegreeProfect.Add("120°");
				listDegreeProfect.Add("180°"); 
				listDegreeProfect.Add("360°");
            }
            spDegreeProf.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listDegreeProfect);
			spDegreeProf.SetSelection(12); 

			spYearProf = FindViewById<Spinner>(Resource.Id.spYearProf);
			if (listYearProfect.Count == 0) {
				string mF = GetString(Resource.String.spMount);
				string mR = GetString(Resource.String.spMounth);
				listYearProfect.Add("1 " + GetString (Resource.String.spYear));
				// The entries read "1 year", then 2 to 4 with one unit string and 5 to 10 with the
				// other, giving 10 entries.
				for (int i = 2; i < 5; i++) {
					listYearProfect.Add (i + " " + mF);
				}
				for (int i = 5; i < 11; i++) {
					listYearProfect.Add (i + " " + mR);
				}
			}

			spYearProf.Adapter = new ArrayAdapter<string>( this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listYearProfect );
        }



		/// <summary>
		/// The checked position becomes the chart type only for positions 0 to 3, 6 and 9. Any
		/// other position, including -1 when nothing is checked, just closes the screen and leaves
		/// ChartTypes unchanged.
		/// </summary>
		void Save()
		{
            chartType = lvCharts.CheckedItemPosition;
			if (chartType <4 || chartType ==6 || chartType == 9) {
                // Type 9 first computes its cycle dates on a background worker behind a progress
                // dialog. ChartTypes is set only once that work completes. While bw is not null, a
                // second type-9 save takes the other branch and sets the type at once.
                if (chartType == 9 && bw == null) {
                    bw = new BackgroundWorker ();
                    bw.WorkerSupportsCancellation = true;
                    bw.DoWork += new DoWorkEventHandler (bw_DoWork);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler (bw_RunWorkerCompleted);
                    dialog =  ProgressDialog.Show (this, GetString( Resource.String.CalculationsCaption),
                                                  GetString( Resource.String.Please_wait), true);
                    dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    dialog.Show ();
                    bw.RunWorkerAsync (); 
                } else {
                    // Direct types are applied immediately with no extra calculation.
                    StaticAstroData.ChartTypes = chartType;
                    OnBackPressed ();
                }
			} else {
				OnBackPressed ();
			}
		}

        /// <summary>
        /// Runs after SetCicleDates has finished; only then is type 9 recorded and the screen
        /// closed.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dialog.Cancel ();
            dialog.Dismiss ();
            StaticAstroData.ChartTypes = chartType;
            OnBackPressed ();
        }

        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            StaticAstroData.SetCicleDates (chartType);
        }

		/// <summary>
		/// Every menu item, including home, first stores all options and then runs Save. Only the
		/// year type, progression houses and zodiac circle are also persisted to settings.
		/// </summary>
		public override  bool OnOptionsItemSelected(IMenuItem item)
		{
			// lvCharts is null if the layout has not been created yet, and then nothing is read
			// from the widgets.
			if (lvCharts != null) {
                StaticAstroData.TypeProgresHouses =    spProgresHouses.SelectedItemPosition;
                SettingsDataContext.SetInt("CirclePlanet",  StaticAstroData.TypeProgresHouses);

				StaticAstroData.ProgresTransit =  chbProgrByTransit.Checked;
                StaticAstroData.HideNatalInReturnProgres = !chbHideNatal.Checked;

				StaticAstroData.YearType = spYearProgr.SelectedItemPosition;
                SettingsDataContext.SetInt("CiclePlanet", StaticAstroData.YearType);

                StaticAstroData.MonthType = spMonthProgr.SelectedItemPosition;
                StaticAstroData.ZodCircleType = spZodCircType.SelectedItemPosition;
                SettingsDataContext.SetInt ("ZodiacExtraCircle", StaticAstroData.ZodCircleType);

                Save ();
			}

			return base.OnOptionsItemSelected(item);
		}
    }
}
