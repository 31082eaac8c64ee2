using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    [Android.App.Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class HorraryInfoActivity : MyTabActivityText
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Tablets use the short title for the first tab.
            int tit = StaticAstroData.IsTablet ? Resource.String.inFull : Resource.String.inFullPro;

            bool isOneChart = StaticAstroData.ChartTypes < 2;
            if (isOneChart)
                CreateTab(new InFullProFragment(GetString(Resource.String.inFull) + " " + GetString(Resource.String.inHors) + " " + GetString(Resource.String.fullProI)), GetString(tit), 0);
            else
                CreateTab(new InFullProFragment(GetString(Resource.String.horarInfo)), GetString(tit), 0);
            
            CreateTab(new Degrees30Fragment(), GetString(Resource.String.horarDegreeTables), 0);
            // Four tabs by default; phones with one chart add a fifth for speeds, while tablets
            // put speeds in the antiscia tab.
            int tabTotal = 4;
			if (StaticAstroData.IsTablet)
			{
				string tit2 = isOneChart ? GetString(Resource.String.horarAntConj) + " & " + GetString(Resource.String.speedHoler) : GetString(Resource.String.horarAntConj);
                CreateTab(new AntisesConjFragment(this), tit2, 0);
				CreateTab(new DignitiesTableFragment(this, isOneChart), GetString(Resource.String.basTableLabel), 0);
            }
			else
			{
				CreateTab(new AntisesConjFragment(this), GetString(Resource.String.horarAntConj), 0);
				CreateTab(new DignitiesTableFragment(this, isOneChart), GetString(Resource.String.basTableLabel), 0);
				if (isOneChart)
				{
					CreateTab(new SpeedFragment(this), GetString(Resource.String.speedHoler), 0);
					tabTotal += 1;
				}
			}

            // Restores the tab left open last time, if that tab still exists.
            if (tabNumber < tabTotal)
                SetTabSelected(tabNumber);
		}

        /// <summary>
        /// Static, so the chosen tab carries over to the next time this activity opens.
        /// </summary>
        static int tabNumber; 
        public override void OnBackPressed()
        {
            if (selectedFragment != null)
               tabNumber = _fragments.IndexOf(selectedFragment);
            base.OnBackPressed();
        }
    }
}
