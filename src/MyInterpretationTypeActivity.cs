using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AstrologicalChartsFree;
using static Android.Views.ViewGroup;
using View = Android.Views.View;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// The activity handles rotation itself, so the list is not rebuilt on orientation change.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MyInterpretationTypeActivity : MyInterpActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            List<string> items = new List<string>();
            items.Add(GetString(Resource.String.txtPlanetInZodiac));
            items.Add(GetString(Resource.String.txtPlanetInHouse));
            items.Add(GetString(Resource.String.txtAspectPlanets));
            items.Add(GetString(Resource.String.txtObjectsRestric));            
            items.Add(GetString(Resource.String.txt_StarInterp));

            lv.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, items);

            lv.ItemClick += (sender, e) =>
            {
                // Clears the id and title from any earlier selection before opening a sub-menu.
                TitleInterp = IdInterp = string.Empty;
                switch (e.Position)
                {
                    case 0:
                        StartActivity(typeof(InterpTypeZodiacActivity));
                        break;
                    case 1:
                        StartActivity(typeof(InterpTypeHouseActivity));
                        break;
                    case 2:
                        StartActivity(typeof(InterpTypeAspectActivity));
                        break;
                    case 3:
                        // TypeInterp carries the chosen chart type to the next screens through a
                        // static field. Here 0 is used for restricted objects and -1 for stars.
                        TypeInterp = 0;
                        StartActivity(typeof(PlanetRrSsActivity));
                        break;
                    case 4:
                        TypeInterp = -1;
                        StartActivity(typeof(StarSelectActivity));
                        break;
                }
            };
        }
    }
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InterpTypeZodiacActivity : MyInterpActivity
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            List<string> items = new List<string>();
            items.Add(TextHelper.Natal);
            items.Add(GetString(Resource.String.txtTransit));
            items.Add(GetString(Resource.String.txtTransit_Nat));
            lv.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, items);

            lv.ItemClick += (sender, e) =>
            {
                // Positions map to TypeInterp codes 0, 3 and 90. Later screens read these codes,
                // for example TypeInterp > 2 adds a chart-type prefix to the title.
                switch (e.Position)
                {
                    case 0:
                        TypeInterp = 0;
                        break;
                    case 1:
                        TypeInterp = 3;
                        break;
                    default:
                        TypeInterp = 90;
                        break;
                }
                StartActivity(typeof(ObjectForZodiacActivity));
            };
        }
    }
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InterpTypeHouseActivity : MyInterpActivity
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            List<string> items = new List<string>();
            items.Add(TextHelper.Natal + " & " + TextHelper.Transit);
            items.Add(GetString(Resource.String.txtFolders));
            items.Add(GetString(Resource.String.txtTransit));
            items.Add(GetString(Resource.String.txtTransit_H));
            items.Add(GetString(Resource.String.txtTransit_Nat));

            lv.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, items);

            lv.ItemClick += (sender, e) =>
            {
                // Each entry sets its own type code and screen. Codes 3 and 4 share
                // ObjectForHouseActivity34, and 90 opens ObjectForHouseActivity9.
                switch (e.Position)
                {
                    case 0:
                        TypeInterp = 0;
                        StartActivity(typeof(ObjectForHouseActivity));
                        break;
                    case 1:
                        TypeInterp = 2;
                        StartActivity(typeof(ObjectForHouseActivity));
                        break;
                    case 2:
                        TypeInterp = 3;
                        StartActivity(typeof(ObjectForHouseActivity34));
                        break;
                    case 3:
                        TypeInterp = 4;
                        StartActivity(typeof(ObjectForHouseActivity34));
                        break;
                    case 4:
                        TypeInterp = 90;
                        StartActivity(typeof(ObjectForHouseActivity9));
                        break;
                }
            };
        }
    }
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class InterpTypeAspectActivity : MyInterpActivity
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            List<string> items = new List<string>();
            items.Add(TextHelper.Natal);
            items.Add(TextHelper.Transit + dash + TextHelper.Natal);
            items.Add(GetString(Resource.String.txtFolders));
            items.Add(GetString(Resource.String.txtTransit));
            items.Add(GetString(Resource.String.txtTransit_H));
            items.Add(GetString(Resource.String.txtTransit_Nat));

            lv.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, items);

            lv.ItemClick += (sender, e) =>
            {
                // Positions 0–4 are used directly as TypeInterp, and the last entry (5) maps to
                // 90. Inserting an item here shifts every code.
                if (e.Position > 4)
                    TypeInterp = 90;
                else
                    TypeInterp = e.Position;
                StartActivity(typeof(AspectInterpActivity));
            };
        }
    }

    [Activity]
    public class MyInterpActivity : MyActivity
    {
        /// <summary>
        /// Shared state across the interpretation screens. It must be set before the next activity
        /// starts, because that activity reads it in OnCreate.
        /// </summary>
        public static int TypeInterp { get; set; }
        public static string IdInterp { get; set;  }
        public static string TitleInterp { get; set; }
        protected ListView lv;

        protected static string 
            sp = " ", 
            dot = ".", 
            dash = " - ",
            nul = "0",
            asc = "Asc",
            mc = "Mc",
            vertex = Application.Context.GetString(Resource.String.txtVertex);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.Title = GetText(Resource.String.txtMyInterp);
            // Subclasses rely on lv existing after base.OnCreate, so they must call it before
            // touching lv.
            lv = new ListView(this);
            SetContentView(lv);
        }
    }
}
