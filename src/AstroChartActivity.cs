using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// The main screen: the wheel of the current chart, two buttons that step the current moment
    /// by their own intervals, the objects and houses of the chart, and the menu that opens the
    /// other screens. Back leaves the app, as the start screen keeps no history.
    /// </summary>
    [Activity]
    public class AstroChartActivity : ThemeActBarActivity
    {
        /// <summary>
        /// Intervals of the first and the second step button; static, so the choice is kept while
        /// the process lives.
        /// </summary>
        public static Interval Interval1 { get; set; } = Interval.Day;
        public static Interval Interval2 { get; set; } = Interval.Hour;
        /// <summary>
        /// Indexes into StaticAstroData.MinutesCount / HoursCount: the multiplier of a minute or an
        /// hour step.
        /// </summary>
        public static int MinutesCount { get; set; }
        public static int HoursCount { get; set; }
        /// <summary>
        /// Interval names by Interval value, in the order of the list of SelectIntervalDialog1.
        /// </summary>
        public static List<string> ListIntervals { get; private set; } = new List<string>();

        Button btnIntrv1, btnIntrv2;
        TextView tvChartDate;
        ListView lvObjects;
        Object2InfoAdapter objectsAdapter;
        bool isDarkMode;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            isDarkMode = StaticAstroData.IsDarkMode;
            // The wheel's direction is the stored "ByClock" choice; the settings screen sets it
            // again when it changes.
            ZodiacCircleView.zm = SettingsDataContext.Sdc["ByClock"].ObjToBool() ? 1 : -1;

            SetContentView(Resource.Layout.AstroChart);

            if (ListIntervals.Count == 0)
            {
                ListIntervals.Add(GetString(Resource.String.txtDay));
                ListIntervals.Add(GetString(Resource.String.txtMonth));
                ListIntervals.Add(GetString(Resource.String.txtYear));
                ListIntervals.Add(GetString(Resource.String.txtRefresh));
                ListIntervals.Add(GetString(Resource.String.txtMinute));
                ListIntervals.Add(GetString(Resource.String.txtRef_Now));
            }

            tvChartDate = FindViewById<TextView>(Resource.Id.tvChartDate);
            btnIntrv1 = FindViewById<Button>(Resource.Id.btnIntrv1);
            btnIntrv2 = FindViewById<Button>(Resource.Id.btnIntrv2);
            SetBtnIntrv1(btnIntrv1);
            SetBtnIntrv2(btnIntrv2);

            // The middle button of each group chooses its interval; the arrows beside it step the
            // moment back and forward by it.
            btnIntrv1.Click += (sender, e) => new SelectIntervalDialog1(btnIntrv1, btnIntrv2, Interval1).Show(FragmentManager, "dialog_fragment");
            btnIntrv2.Click += (sender, e) => new SelectIntervalDialog2(btnIntrv1, btnIntrv2, Interval2).Show(FragmentManager, "dialog_fragment");
            FindViewById<Button>(Resource.Id.btnBack1).Click += (sender, e) => Step(Interval1, -1);
            FindViewById<Button>(Resource.Id.btnForward1).Click += (sender, e) => Step(Interval1, 1);
            FindViewById<Button>(Resource.Id.btnBack2).Click += (sender, e) => Step(Interval2, -1);
            FindViewById<Button>(Resource.Id.btnForward2).Click += (sender, e) => Step(Interval2, 1);

            lvObjects = FindViewById<ListView>(Resource.Id.lvChartObjects);
            lvObjects.ItemClick += (sender, e) =>
            {
                // A row is an object of the chart or, with no object, a house cusp.
                Object2Info o = objectsAdapter[e.Position];
                AspectListAlert alert = o.Instance != null ? new AspectListAlert(o.Instance) : new AspectListAlert(o.Home);
                alert.Show(FragmentManager, "dialog_fragment");
            };
        }

        /// <summary>
        /// The other screens change the chart state, the theme and the settings: back in front, the
        /// charts are calculated again from them, and a changed theme rebuilds the screen.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();

            StaticAstroData.InitializeAstro();
            if (isDarkMode != StaticAstroData.IsDarkMode)
            {
                StartActivity(typeof(AstroChartActivity));
                Finish();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            ShowChart();
        }

        /// <summary>
        /// The wheel view takes the charts when it is made, so a new fragment replaces the old one.
        /// </summary>
        void ShowChart()
        {
            FragmentManager.BeginTransaction().Replace(Resource.Id.chartContainer, new ChartFragment()).Commit();

            objectsAdapter = new Object2InfoAdapter(this);
            lvObjects.Adapter = objectsAdapter;

            tvChartDate.Text = ChartTitle();
        }

        /// <summary>
        /// Whose chart is shown: person 1, with the birth moment while chart 1 is the natal chart,
        /// and person 2 with theirs in a synastry; then the moment the step buttons move, where
        /// the chart follows it. A chart of the current moment shows that moment alone.
        /// </summary>
        static string ChartTitle()
        {
            string now = StaticAstroData.ToStringOptimal(StaticAstroData.CurrentDateTime);
            if (!StaticAstroData.IsNatalCountable)
                return now;
            Natal n1 = StaticAstroData.Natal1, n2 = StaticAstroData.Natal2;
            string text = n1 == null ? string.Empty : n1.Name;
            if (StaticAstroData.IsDualChart0)
                text += " " + StaticAstroData.ToStringOptimal(StaticAstroData.PeopleBirthday);
            if (StaticAstroData.ChartTypes == 2)
                return n2 == null ? text : text + " – " + n2.Name + " " + StaticAstroData.ToStringOptimal(n2.DateTimeValue);
            return StaticAstroData.ChartTypes == 0 ? text : text + " – " + now;
        }

        void Step(Interval interval, int direction)
        {
            DateTime dt = StaticAstroData.CurrentDateTime;
            switch (interval)
            {
                case Interval.Minute: dt = dt.AddMinutes(direction * StaticAstroData.MinutesCount[MinutesCount]); break;
                case Interval.Hour: dt = dt.AddHours(direction * StaticAstroData.HoursCount[HoursCount]); break;
                case Interval.Day: dt = dt.AddDays(direction); break;
                case Interval.Week: dt = dt.AddDays(7 * direction); break;
                case Interval.Month: dt = dt.AddMonths(direction); break;
                default: dt = dt.AddYears(direction); break;
            }
            // Setting the moment calculates the charts again.
            StaticAstroData.CurrentDateTime = dt;
            ShowChart();
        }

        public static void SetBtnIntrv1(Button button)
        {
            button.Text = IntervalText(Interval1);
        }

        public static void SetBtnIntrv2(Button button)
        {
            button.Text = IntervalText(Interval2);
        }

        /// <summary>
        /// The interval name, with the multiplier of a minute or hour step when it is above one
        /// step (index 0), as the multiplier dialogs write it.
        /// </summary>
        static string IntervalText(Interval interval)
        {
            if (interval == Interval.Minute && MinutesCount > 0)
                return ListIntervals[0] + "✕" + StaticAstroData.MinutesCount[MinutesCount];
            if (interval == Interval.Hour && HoursCount > 0)
                return ListIntervals[1] + "✕" + StaticAstroData.HoursCount[HoursCount];
            return ListIntervals[(int)interval];
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.astro_chart_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.item_natals:
                    if (StaticAstroData.IsTablet)
                        StartThemed(typeof(NatalTabsTabletLight), typeof(NatalTabsTabletDark));
                    else
                        StartThemed(typeof(NatalTabsLight), typeof(NatalTabsDark));
                    break;
                case Resource.Id.item_search_natal:
                    new SearchNatalDialog(async natal =>
                    {
                        StaticAstroData.IsNatal = true;
                        StaticAstroData.SetNatal1(natal);
                        // A return chart needs the new person's return dates, as the people screens find them.
                        if (StaticAstroData.ChartTypes == 9)
                            await System.Threading.Tasks.Task.Run(() => StaticAstroData.SetCicleDates(9));
                        ShowChart();
                    }).Show(FragmentManager, "dialog_fragment");
                    break;
                case Resource.Id.item_chart_type:
                    if (StaticAstroData.IsTablet)
                        StartThemed(typeof(ChartSelectorTabletActivityLight), typeof(ChartSelectorTabletActivityDark));
                    else
                        StartThemed(typeof(ChartSelectorActivityLight), typeof(ChartSelectorActivityDark));
                    break;
                case Resource.Id.item_info: StartActivity(typeof(InfoTabs)); break;
                case Resource.Id.item_horary: StartActivity(typeof(HorraryInfoActivity)); break;
                case Resource.Id.item_predictions: StartActivity(typeof(PredictionDatesActivity)); break;
                case Resource.Id.item_retrograde: StartActivity(typeof(RetrogradeActivity)); break;
                case Resource.Id.item_planet_clock: StartActivity(typeof(PlanetClockActivity)); break;
                case Resource.Id.item_figures: StartActivity(typeof(FiguresInfoActivity)); break;
                case Resource.Id.item_chains: StartActivity(typeof(ChainPlanetActivity)); break;
                case Resource.Id.item_links_houses: StartActivity(typeof(LinksHousesActivity)); break;
                case Resource.Id.item_bindhu: StartActivity(typeof(TableBindhuActivity)); break;
                case Resource.Id.item_lords: StartActivity(typeof(TabLordAndStateActivity)); break;
                case Resource.Id.item_settings: StartActivity(typeof(MainSettingsActivity)); break;
                case Resource.Id.item_planet_settings: StartActivity(typeof(PlanetSettingsTabs)); break;
                case Resource.Id.item_aspect_settings: StartActivity(typeof(AspectSettingActivity)); break;
                case Resource.Id.item_colors: StartActivity(typeof(AspectColorActivity)); break;
                case Resource.Id.item_orb_groups: StartActivity(typeof(PlanetGroupsByOrbActivity)); break;
                case Resource.Id.item_aphetic: StartActivity(typeof(ApheticSettingsActivity)); break;
                case Resource.Id.item_my_interp: StartActivity(typeof(MyInterpretationTypeActivity)); break;
                case Resource.Id.item_backup: StartActivity(typeof(BackupActivity)); break;
                case Resource.Id.item_about: StartActivity(typeof(AboutAppActivity)); break;
                default: return base.OnOptionsItemSelected(item);
            }
            return true;
        }

        /// <summary>
        /// Screens that come in a light and a dark variant open in the one of the current theme.
        /// </summary>
        void StartThemed(Type light, Type dark)
        {
            StartActivity(StaticAstroData.IsDarkMode ? dark : light);
        }
    }
}
