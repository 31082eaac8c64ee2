using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Content.PM;


namespace AstrologicalChartsFree
{
    /// <summary>
    /// NoHistory removes this startup screen from the back stack, so Back from the chart screen
    /// does not return here.
    /// </summary>
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Activity
    {
        private string dbPath;
        public static DateTime Dtn { get; private set; }
        
        public static int CurLang { get; private set; }
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A stored language id is used only after the user has changed the language; otherwise
            // 0 is assumed. Value 0 is taken to be the system choice, which the checks below treat
            // as Russian for ru or uk culture names.
            CurLang = SettingsDataContext.IsLanguageChanged() ? SettingsDataContext.Sdc["LangId"].ObjToInt() : 0;

            if (CurLang == (int)Lang.Ru) NamedInstance.IsRus = true;

            if (CurLang == (int)Lang.Sys)
                if (CultureInfo.CurrentCulture.Name.IndexOf("ru") > -1 || CultureInfo.CurrentCulture.Name.IndexOf("uk") > -1)
                    NamedInstance.IsRus = true;

            // The launch time is kept for later use in choosing the English country variant.
            Dtn = DateTime.Now;

            try
            {
                // Formatting the date probes whether the current culture can format dates; if it
                // throws, the thread and default cultures fall back to en-GB so later date
                // formatting does not fail.
                Dtn.ToString();
            }
            catch
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-GB");
            }

            // Databases must be in place before the chart screen opens, which is why the copy runs
            // synchronously here.
            CopyDbToDevice();

            StartActivity(typeof(AstroChartActivity));
        }

        private void CopyDbToDevice()
        {
            dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            CopyDbToDevice("TzData");
            CopyDbToDevice("GeoData");
            CopyDbToDevice("EphemeridesDataBase");
            CopyDbToDevice("ObjZodAspData");
            CopyDbToDevice("TransitObjAspData");
            CopyDbToDevice("SynastryObjAspData");
            CopyDbToDevice("ObjectsDescription");
            CopyDbToDevice("Stars160");
            CopyDbToDevice("MoonHours");
        }

        /// <summary>
        /// Copies one bundled asset to the personal folder under the same name. An existing file is
        /// never overwritten, so a newer bundled copy reaches the device only after the old file is
        /// removed.
        /// </summary>
        private void CopyDbToDevice(string name)
        {
            string dbPath2 = Path.Combine(dbPath, name);

            if (!File.Exists(dbPath2))
            {
                using (var br = Assets.Open(name))
                using (var bw = File.Create(dbPath2 + ".tmp"))
                {
                    br.CopyTo(bw);
                    bw.Flush();
                    bw.Close();
                    br.Flush();
                    br.Close();
                }
                File.Move(dbPath2 + ".tmp", dbPath2);
            }
        }

    }

      [Activity]
    public class MyActivityText : ThemeTextActBarActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
         
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);            
        }

        /// <summary>
        /// The home (up) button acts as Back for every menu item selected.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            OnBackPressed();

           return base.OnOptionsItemSelected(item);
        }
    }

    [Activity]
    public class MyActivity : ThemeActBarActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            OnBackPressed();

            return base.OnOptionsItemSelected(item);
        }
    }

    [Activity]
    public class ThemeActivity : ActivityLang
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The theme is chosen after base.OnCreate, so it applies only to views inflated
            // afterwards, such as those set by SetContentView in subclasses.
            if (StaticAstroData.IsDarkMode)
                this.SetTheme(Resource.Style.Darkmode);
            else
                this.SetTheme(Resource.Style.Lightmode); 
             
        }
    }
    [Activity]
    public class ThemeTextActivity : ActivityLang
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (StaticAstroData.IsDarkMode)
                this.SetTheme(Resource.Style.DarkmodeText);
            else
                this.SetTheme(Resource.Style.LightmodeText);          
        }
    }

    [Activity]
    public class ThemeTextActBarActivity : ActivityLang
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (StaticAstroData.IsDarkMode)
                this.SetTheme(Resource.Style.DarkmodeTextActBar);
            else
                this.SetTheme(Resource.Style.LightmodeTextActBar);
        }
    }

    [Activity]
    public class ThemeActBarActivity : ActivityLang
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (StaticAstroData.IsDarkMode)
                this.SetTheme(Resource.Style.DarkmodeActBar);
            else
                this.SetTheme(Resource.Style.LightmodeActBar);
        }
    }

    [Activity]
    public class ActivityLang : Activity
    {
        /// <summary>
        /// Locale is reapplied on create, on every start and after configuration changes, because
        /// the system can restore its own locale when the configuration is rebuilt.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetLanguageBack();
        }

        protected override void OnStart()
        {
            base.OnStart();

            SetLanguageBack();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            SetLanguageBack();
        }

        private void SetLanguageBack()
        {
            // Only an explicit language choice (CurLang above zero) overrides resources; with the
            // system setting the device locale is left alone. The LangId resource string reports
            // which language resources are loaded, so the locale is rewritten only when it differs
            // from the chosen one.
            if (MainActivity.CurLang > 0)

                if (!string.Equals(Resources.GetString(Resource.String.LangId), MainActivity.CurLang.ToString()))
            {
                        if (MainActivity.CurLang == (int)Lang.En)
                        {
                            // The short time pattern is sampled from the launch time: a pattern
                            // with a space (as in "9:05 PM") yields US English, a single token (as
                            // in "21:05") yields GB English.
                            string country = MainActivity.Dtn.ToShortTimeString().Split(new char[] { ' ' }).Length > 1 ? "US" : "GB";

                            Java.Util.Locale.Default = new Java.Util.Locale("en", country);
                    }
                        
                         if (MainActivity.CurLang == (int)Lang.Ru)
                        {
                            Java.Util.Locale.Default = new Java.Util.Locale("ru", "RU");
                            NamedInstance.IsRus = true;
                    }

                        if (MainActivity.CurLang == (int)Lang.Es) Java.Util.Locale.Default = new Java.Util.Locale("es", "ES");
                        if (MainActivity.CurLang == (int)Lang.Pt) Java.Util.Locale.Default = new Java.Util.Locale("pt", "PT");

                        // Both this activity's resources and the application context's resources
                        // are updated, so strings fetched through Application.Context follow the
                        // same locale as this screen.
                        this.Resources.Configuration.Locale = Java.Util.Locale.Default;
                Application.Context.Resources.Configuration.Locale = Java.Util.Locale.Default;
                this.Resources.UpdateConfiguration(this.Resources.Configuration, this.Resources.DisplayMetrics);
                Application.Context.Resources.UpdateConfiguration(this.Resources.Configuration, this.Resources.DisplayMetrics);
            }
        }
    }

    [Activity]
    public class MyTabActivityText : MyActivityText
    {
        protected List<Fragment> _fragments = new List<Fragment>();
        protected List<ActionBar.Tab> _tabs = new List<ActionBar.Tab>();
        protected Fragment selectedFragment;

        /// <summary>
        /// SetContentView supplies the fragmentContainer used by tab selection, so it must run
        /// before any tab is created or selected.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.Title = GetText(Resource.String.Close);
            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            SetContentView(Resource.Layout.main);
        }

        /// <summary>
        /// Fragments and tabs are appended in step, so a tab's Position indexes its fragment in
        /// _fragments; tabs must be added only through this method to keep the two lists aligned.
        /// </summary>
        protected void CreateTab(Fragment fragment, string labelText, int iconResourceId = 0)
        {
            _fragments.Add(fragment);
            ActionBar.Tab tab = ActionBar.NewTab().SetText(labelText);
            if (iconResourceId > 0)
            {
                tab.SetIcon(iconResourceId);
            }
            tab.TabSelected += TabOnTabSelected;
            ActionBar.AddTab(tab);
            _tabs.Add(tab);
        }

        /// <summary>
        /// The selected tab's fragment replaces whatever occupies fragmentContainer inside the
        /// transaction the action bar supplies.
        /// </summary>
        protected void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
        {
            var tab = (ActionBar.Tab)sender;
            selectedFragment = _fragments[tab.Position];

            tabEventArgs.FragmentTransaction.Replace(Resource.Id.fragmentContainer, selectedFragment);
        }

        /// <summary>
        /// n is an index into the tabs created so far; an index outside that range throws.
        /// </summary>
        protected void SetTabSelected(int n)
        {
            ActionBar.SelectTab(_tabs[n]);
        }
    }

    [Activity]
    public class MyTabActivity : MyActivity
    {
        protected List<Fragment> _fragments = new List<Fragment>();
        protected List<ActionBar.Tab> _tabs = new List<ActionBar.Tab>();
        protected Fragment selectedFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.Title = GetText(Resource.String.Close);
            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            SetContentView(Resource.Layout.main);
        }

        protected void CreateTab(Fragment fragment, string labelText, int iconResourceId = 0)
        {
            _fragments.Add(fragment);
            ActionBar.Tab tab = ActionBar.NewTab().SetText(labelText);
            if (iconResourceId > 0)
            {
                tab.SetIcon(iconResourceId);
            }
            tab.TabSelected += TabOnTabSelected;
            ActionBar.AddTab(tab);
            _tabs.Add(tab);
        }

        protected void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
        {
            var tab = (ActionBar.Tab)sender;
            selectedFragment = _fragments[tab.Position];

            tabEventArgs.FragmentTransaction.Replace(Resource.Id.fragmentContainer, selectedFragment);
        }

        protected void SetTabSelected(int n)
        {
            ActionBar.SelectTab(_tabs[n]);
        }
    }

    public class FragmentView : Fragment
    {
        protected Android.Views.View view;
    }

   
}
