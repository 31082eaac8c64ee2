using System.Collections.Generic;

using Android.OS;
using Android.Views;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Handles rotation itself so the activity is not recreated and the fragments and lists built
	/// in OnCreate stay in place.
	/// </summary>
	[Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
	public class InfoTabs : MyTabActivityText
	{
        List<ObjectDetailedInfo> listObjects1;
        List<ObjectDetailedInfo> listObjects2;
        List<RowAspectInfo> listAspects;
        AscMcVxInterpFragment houseFragment;
        /// <summary>
        /// Static, so the last open tab is kept between openings of this activity in the same
        /// process.
        /// </summary>
        static int tabNumber;
        /// <summary>
        /// Static, so the save note is shown only once per process.
        /// </summary>
        static bool showNote;

        SelectInterpDialog sid;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            int tabCount, height, theme, tableShape;
            if (StaticAstroData.IsDarkMode)
            {
                height = Resource.Attribute.attr_theme_more_height_dark_sky_blue;
                theme = Resource.Attribute.attr_theme_text_dark_sky_blue;
                tableShape = Resource.Attribute.attr_theme_tableshape_dark_sky_blue;
            }
            else
            {
                height = Resource.Attribute.attr_theme_more_height_white;
                theme = Resource.Attribute.attr_theme_text_white;
                tableShape = Resource.Attribute.attr_theme_tableshape_white;
            }

            bool dualChart = StaticAstroData.IsDualChart;
            // Tablets use 4 tabs for single charts and 5 for dual, with a combined objects tab;
            // phones use 5 or 6.
            if (StaticAstroData.IsTablet)
            {
                if (dualChart)
                {
                    tabCount = 5;

                    var objFragment = new ObjectsInfoTabletFragment(this);
                    this.listObjects1 = objFragment.Adapter1.Objects;
                    this.listObjects2 = objFragment.Adapter2.Objects;
                    CreateTab(objFragment, GetString(Resource.String.planets_objects_info_title), tableShape);
                }
                else
                {
                    tabCount = 4;

                    var objFragment = new ObjectsInfoTablet0Fragment(this);
                    this.listObjects1 = objFragment.PlanetAdapter.Objects;
                    // In single-chart tablet mode the objects fragment also provides the house
                    // adapter.
                    houseFragment = objFragment;
                    CreateTab(objFragment, "Gmt=" + StaticAstroData.Eph.DateId.ToString(), tableShape);
                }

                CreateTab(new DignitiesTableFragment(this, false), GetString(Resource.String.table_dignitys_title), height);

                var aspectInfoFragment = new AspectInfoFragment(this);
                this.listAspects = aspectInfoFragment.AspectAdapter.AspectRows;
                CreateTab(aspectInfoFragment, GetString(Resource.String.interp_aspects), Resource.Attribute.attr_theme_bullet_list);

                CreateTab(new TableAspectsTabletFragment(), GetString(Resource.String.table_aspects_title), height);

                if (dualChart)
                {
                    houseFragment = new HouseLordInfoFragment2(this);
                    CreateTab(houseFragment, GetString(Resource.String.ascmcvx_title), theme);
                }
            }
            else
            {
                var objFragment = new ObjectsInfoFragment(this);
                this.listObjects1 = objFragment.PlanetAdapter.Objects;
                CreateTab(objFragment, GetString(Resource.String.planets_objects_info_title), tableShape);

                if (dualChart)
                {
                    tabCount = 6;

                    var objFragment2 = new ObjectsInfoFragment2(this, true);
                    this.listObjects2 = objFragment2.PlanetAdapter.Objects;
                    CreateTab(objFragment2, GetString(Resource.String.planets_objects_info_title)+" 2", Resource.Attribute.attr_theme_tableshape_dark_champagne);
                }
                else
                {
                    tabCount = 5;
                }

                CreateTab(new DignitiesTableFragment(this, false), GetString(Resource.String.table_dignitys_title), height);

                var aspectInfoFragment = new AspectInfoFragment(this);
                this.listAspects = aspectInfoFragment.AspectAdapter.AspectRows;
                CreateTab(aspectInfoFragment, GetString(Resource.String.interp_aspects), Resource.Attribute.attr_theme_bullet_list);

                if (StaticAstroData.IsFablet)
                {
                    CreateTab(new TableAspectsTabletFragment(), GetString(Resource.String.table_aspects_title), height);
                }
                else
                {
                    CreateTab(new TableAspectsFragment(), GetString(Resource.String.table_aspects_title), height);
                }

                houseFragment = new HouseLordInfoFragment(this, dualChart);
                CreateTab(houseFragment, GetString(Resource.String.ascmcvx_title), theme);

                if (!dualChart)
                {
                    CreateTab(new ObjectsInfoFragment2(this, false), GetString(Resource.String.planets_objects_info_title), tableShape);
                }
            }

            // The saved tab is used only if it exists in the current layout; tab 0 is the default.
            if (tabNumber > 0 && tabNumber < tabCount)
            {
                SetTabSelected(tabNumber);
            }

            if (StaticAstroData.IsDualChart0 && !showNote)
            {
                showNote = true;
                StaticAstroData.ShowMessage(this, GetString(Resource.String.combine_dual_save_note), true);
            }
        }

        public override void OnBackPressed()
        {
            if (selectedFragment != null)
            {
                // Saved only on back press, so leaving the activity any other way keeps the older
                // value.
                tabNumber = _fragments.IndexOf(selectedFragment);
            }

            base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_send_screenshot)
            {
                // The dialog is created once with the lists captured here and reused for later
                // taps.
                if (sid == null)
                {
                    sid = new SelectInterpDialog(this, listObjects1, listObjects2, listAspects, houseFragment);
                }

                sid.Show(FragmentManager, "dialog_fragment");
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.screenshot_menu_list, menu);
            return base.OnCreateOptionsMenu(menu);
        }
    }
}
