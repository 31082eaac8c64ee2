using System.Collections.Generic;
using Android.App;
using System.Linq;
using static AstrologicalChartsFree.ExtensionsMethods;
using System;

namespace AstrologicalChartsFree
    {
    /// <summary>
    /// One entry per house with its labels, score, degree range and aspect options persisted in
    /// settings.
    /// </summary>
    public class HouseSetting
        {
        /// <summary>
        /// Angle1 and Angle2 bound the house for InRange checks; they are set from outside.
        /// </summary>
        public double Angle1 { get; set; }
        public double Angle2 { get; set; }

        public static List<HouseSetting> ListHouseSettings { get; private set; }
        public static Dictionary<House, HouseSetting> DictionaryHouseSettings { get; private set; }
        public int Score { get; private set; }

        public House Home { get; private set; }
        public string HomeName123 { get; private set; }
        public string HomeNamePadeg { get; private set; }
        public string HomeIvx { get; private set; }
        public string HomeNameIvx { get; private set; }
        public string HomeNameEng { get; private set; }
        public string HomeNameShort { get; private set; }

        bool isAspectUse, isAspectDraw;
        /// <summary>
        /// Stored as 0 = off, 1 = used, 2 = used and drawn; turning use off also turns drawing off.
        /// </summary>
        public bool IsAspectUse
            {
            get { return isAspectUse; }
            set { isAspectUse = value; if (isAspectUse) SettingsDataContext.SetInt(HomeNameEng, 1);
                else { SettingsDataContext.SetInt(HomeNameEng, 0); isAspectDraw = false; } } }

        /// <summary>
        /// Turning drawing on forces use on and stores 2; turning it off stores 1, so use is kept.
        /// </summary>
        public bool IsAspectDraw
            {
            get { return isAspectDraw; }
            set { isAspectDraw = value; if (isAspectDraw) {  SettingsDataContext.SetInt(HomeNameEng, 2);  isAspectUse = true; }
                else SettingsDataContext.SetInt(HomeNameEng, 1);
            } }



        public static string SpDom { get; private set; }
        public static string SpDome { get; private set; }

        /// <summary>
        /// The suffixes are read from resources before any instance is built, because the
        /// constructors append them.
        /// </summary>
        static HouseSetting()
            {
            SpDom = " " + Application.Context.GetString(Resource.String.home_dom);
            SpDome = " " + Application.Context.GetString(Resource.String.home_dome);
            ListHouseSettings = new List<HouseSetting>();
            // Scores range from -5 to 5; order matters because ListHouseSettings is read in house
            // order.
            ListHouseSettings.Add(new HouseSetting(House.Asc, "I", 5));
            ListHouseSettings.Add(new HouseSetting(House.IIhome, "II", 3));
            ListHouseSettings.Add(new HouseSetting(House.IIIhome, "III", 1));
            ListHouseSettings.Add(new HouseSetting(House.Ic, "IV", 4));
            ListHouseSettings.Add(new HouseSetting(House.Vhome, "V", 3));
            ListHouseSettings.Add(new HouseSetting(House.VIhome, "VI", -2));
            ListHouseSettings.Add(new HouseSetting(House.Dsc, "VII", 4));
            ListHouseSettings.Add(new HouseSetting(House.VIIIhome, "VIII", -2));
            ListHouseSettings.Add(new HouseSetting(House.IXhome, "IX", 2));
            ListHouseSettings.Add(new HouseSetting(House.Mc, "X", 5));
            ListHouseSettings.Add(new HouseSetting(House.XIhome, "XI", 4));
            ListHouseSettings.Add(new HouseSetting(House.XIIhome, "XII", -5));
            // ToDictionary throws if two entries share a House value.
            DictionaryHouseSettings = ListHouseSettings.ToDictionary(h => h.Home);
            }

        public HouseSetting(House house, string number, int sc)
            {
            int p = (int)house;
            Home = house;
            HomeNameEng = house.ToString();
            // Only houses whose enum value is 0 or 1 read the saved aspect option; all others
            // start with 0, both flags off.
            int key = p > 1 ? 0 : SettingsDataContext.Sdc[HomeNameEng].ObjToInt();
            isAspectUse = key > 0;
            isAspectDraw = key == 2;
            HomeNameIvx = HomeIvx = number + SpDom;
            HomeName123 = p.ToString() + SpDom;
            HomeNamePadeg = p.ToString() + SpDome;
            if (house == House.Asc || house == House.Ic || house == House.Dsc || house == House.Mc)
                HomeNameIvx = HomeNameIvx + " & " + house.ToString();
            HomeNameShort = number;
            Score = sc;
            }

        /// <summary>
        /// Качества дома: 
        /// </summary>
        public GroupCrossInstances GetGroupCrossInstances(IEnumerable<SkyInstance> planets) =>
            new GroupCrossInstances(ElementQualiryViewModel.QualityHouse[Home],
                planets.Where(pl => pl.InRange(Angle1, Angle2)));

        /// <summary>
        /// Элементы дома:
        /// </summary>
        public GroupElementInstances GetGroupElementInstances(IEnumerable<SkyInstance> planets) =>
           new GroupElementInstances(ElementQualiryViewModel.ElementHouse[Home], planets.Where(pl => pl.InRange(Angle1, Angle2)));
        }
    }
