using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// State shared by every screen: the data contexts, the two charts now shown (ephemeris,
    /// houses, aspects), the people and the place they are cast for, display sizes and the
    /// settings mirrored from SettingsDataContext, plus the angle, time and text helpers.
    /// Chart 1 is person 1 (or the current moment in a radix chart with IsNatal off); chart 2 is
    /// the current moment (transits), person 2 (synastry), the progressed or directed chart of
    /// person 1, or the solar return found by SetCicleDates.
    /// </summary>
    public static class StaticAstroData
    {
        #region Angle and time

        /// <summary>
        /// Wraps an angle into [0, 360), e.g. -10 gives 350 and 370 gives 10.
        /// </summary>
        public static double ToAngle360(this double angle)
        {
            double a = angle % 360;
            if (a < 0) a += 360;
            return a >= 360 ? a - 360 : a;
        }

        public static float ToAngle360(this float angle)
        {
            float a = angle % 360f;
            if (a < 0) a += 360f;
            return a >= 360f ? a - 360f : a;
        }

        /// <summary>
        /// Folds a difference of two angles into (-180, 180], e.g. 350 gives -10 and -350 gives 10.
        /// </summary>
        public static float ToDelta360(this float delta)
        {
            float d = ToAngle360(delta);
            return d > 180f ? d - 360f : d;
        }

        public static float ToDelta360(double delta)
        {
            double d = ToAngle360(delta);
            return (float)(d > 180 ? d - 360 : d);
        }

        /// <summary>
        /// Point halfway between two longitudes along the shorter arc: 350 and 10 give 0.
        /// </summary>
        public static double GetMidpoint(double angle1, double angle2)
        {
            return ToAngle360(angle1 + ToDelta360(angle2 - angle1) / 2.0);
        }

        public static float GetMidpoint(float angle1, float angle2)
        {
            return ToAngle360(angle1 + ToDelta360(angle2 - angle1) / 2f);
        }

        /// <summary>
        /// Longitude a part of the way from angle1 to angle2 along the shorter arc, in 0..360.
        /// </summary>
        public static float GetAngleBetween(float angle1, float angle2, float part)
        {
            float delta = angle2 - angle1;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            float dd = angle1 + delta * part;
            if (dd >= 360f) dd -= 360f;
            if (dd < 0f) dd += 360f;
            return dd;
        }

        /// <summary>
        /// Sidereal time (hours) a part of the way from time1 to time2 on the 24-hour circle.
        /// </summary>
        public static float GetTimeBetween(float time1, float time2, float part)
        {
            float delta = time2 - time1;
            if (delta > 12f) delta -= 24f;
            if (delta < -12f) delta += 24f;
            float dd = time1 + delta * part;
            if (dd >= 24f) dd -= 24f;
            return dd;
        }

        /// <summary>
        /// Mirror point of a longitude across an axis: 90 gives the antiscion (Cancer-Capricorn
        /// axis), 0 the contra-antiscion (Aries-Libra axis).
        /// </summary>
        public static double GetAntis(double value, int axis)
        {
            return ToAngle360(2.0 * axis - value);
        }

        /// <summary>
        /// True when the vertex lies east of the meridian (the half from the MC towards the Asc),
        /// where the arctangent has put it on the wrong side.
        /// </summary>
        public static bool IsLeftToLine(double vx, double mc)
        {
            return ToDelta360(vx - mc) > 0;
        }

        public static Zodiac GetZodiac(double angle)
        {
            return Zodiac.dictZod[(int)(ToAngle360(angle) / 30) * 30];
        }

        /// <summary>
        /// Days of life that one day (progressions) or one degree (directions) stands for, by
        /// YearType: tropical, sidereal, anomalistic or Julian year.
        /// </summary>
        public static float YearLength()
        {
            switch (YearType)
            {
                case 1: return 365.25636f;
                case 2: return 365.25964f;
                case 3: return 365.25f;
                default: return 365.24219f;
            }
        }

        public static DateTime MidleDate(DateTime dt1, DateTime dt2)
        {
            return dt1.AddTicks((dt2.Ticks - dt1.Ticks) / 2);
        }

        /// <summary>
        /// Fraction of a day: 18:00 gives 0.75.
        /// </summary>
        public static float ToTimeNumber(TimeSpan time)
        {
            return (float)(time.TotalHours / 24.0);
        }

        public static float ToTimeNum(this TimeSpan time)
        {
            return ToTimeNumber(time);
        }

        #endregion

        #region Text

        const string degree = "°", minute = "'", second = "\"";

        /// <summary>
        /// Whole degrees and minutes, minutes cut (not rounded): 3.999 gives 3°59'. The allowance
        /// keeps a whole minute stored as a float (44°47' is 44.78333282) on that minute.
        /// </summary>
        public static string ToDegreeMinute(double value)
        {
            int m = (int)Math.Floor(Math.Abs(value) * 60 + 1e-3);
            return (value < 0 ? "-" : string.Empty) + (m / 60) + degree + (m % 60).ToString("00") + minute;
        }

        public static string ToDegreeMinuteSecond(double value)
        {
            int s = (int)Math.Floor(Math.Abs(value) * 3600 + 1e-5);
            return (value < 0 ? "-" : string.Empty) + (s / 3600) + degree + (s / 60 % 60).ToString("00") + minute
                + (s % 60).ToString("00") + second;
        }

        public static string ToPlusMinusDegreeMinuteSecond(double value)
        {
            return (value < 0 ? "-" : "+") + ToDegreeMinuteSecond(Math.Abs(value));
        }

        /// <summary>
        /// Degrees and minutes within the sign, as drawn on the wheel: 245.5 gives 5°30'.
        /// </summary>
        public static string ToDegreeMinuteShort(double value)
        {
            return ToDegreeMinute(ToAngle360(value) % 30);
        }

        public static string ToDegreeShort(double value)
        {
            return MinutesInSign(value) / 60 + degree;
        }

        public static string ToMinute(double value)
        {
            return (MinutesInSign(value) % 60).ToString("00") + minute;
        }

        static int MinutesInSign(double value)
        {
            return (int)Math.Floor(ToAngle360(value) % 30 * 60 + 1e-3);
        }

        /// <summary>
        /// The position within its sign and the sign: 245.5 gives 5°30' in Sagittarius.
        /// </summary>
        public static InfoResult ToDegreeMinuteZod(this double value)
        {
            Zodiac zod = GetZodiac(value);
            return new InfoResult(ToDegreeMinute(ToAngle360(value) - zod.Angle), zod);
        }

        public static InfoResult ToDegreeMinuteZod(this float value)
        {
            return ToDegreeMinuteZod((double)value);
        }

        public static string ToLatString(double lat)
        {
            return ToDegreeMinute(Math.Abs(lat)) + (lat < 0 ? "S" : "N");
        }

        public static string ToLngString(double lng)
        {
            return ToDegreeMinute(Math.Abs(lng)) + (lng < 0 ? "W" : "E");
        }

        /// <summary>
        /// UTC offset: 3 gives "+3:00", -5.5 gives "-5:30".
        /// </summary>
        public static string ToStringGmt(double gmt)
        {
            int m = (int)Math.Round(Math.Abs(gmt) * 60);
            return (gmt < 0 ? "-" : "+") + (m / 60) + ":" + (m % 60).ToString("00");
        }

        public static string ToStringOptimal(DateTime dt)
        {
            return dt.ToString("d") + " " + dt.ToString("t");
        }

        public static string ToStringDateWeekTime(DateTime dt)
        {
            return dt.ToString("ddd") + " " + dt.ToString("d") + " " + dt.ToString("t");
        }

        /// <summary>
        /// Time of day with seconds in the current culture, as DateTime.TryParse reads it back.
        /// </summary>
        public static string ToTimeString(DateTime dt)
        {
            return dt.ToString("T");
        }

        public static TimeSpan ToTimeSpan(double hours)
        {
            return TimeSpan.FromSeconds(Math.Round(hours * 3600));
        }

        /// <summary>
        /// Score label -9..9: "+3", "0", "-3".
        /// </summary>
        public static string GetZnVal(int score)
        {
            return score > 0 ? "+" + score : score.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The text SQLite's datetime(?) reads: "2000-01-01 00:00:00", whatever the culture.
        /// </summary>
        public static string ToDateSqlite(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string ToDateTimeSqlite(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Data contexts

        static AstroDataContext adc;
        static GeoDataContext gdc;
        static NatalDataContext ndc;
        static FixedStarsDataContext fsdc;
        static InterpretationDataContext interpDc;
        static InterpTransitDataContext interpTransitDc;
        static InterpSynastryDataContext interpSynastryDc;
        static ObjectDescriptionDataContext oddc;

        public static AstroDataContext Adc { get { return adc ?? (adc = new AstroDataContext()); } }
        public static GeoDataContext Gdc { get { return gdc ?? (gdc = new GeoDataContext()); } }
        public static NatalDataContext Ndc { get { return ndc ?? (ndc = new NatalDataContext()); } }
        public static InterpretationDataContext InterpDc { get { return interpDc ?? (interpDc = new InterpretationDataContext()); } }
        public static InterpTransitDataContext InterpTransitDc { get { return interpTransitDc ?? (interpTransitDc = new InterpTransitDataContext()); } }
        public static InterpSynastryDataContext InterpSynastryDc { get { return interpSynastryDc ?? (interpSynastryDc = new InterpSynastryDataContext()); } }
        public static ObjectDescriptionDataContext Oddc { get { return oddc ?? (oddc = new ObjectDescriptionDataContext()); } }

        /// <summary>
        /// The stars are set to the moment of chart 1 when the context is first made and after
        /// each chart calculation.
        /// </summary>
        public static FixedStarsDataContext Fsdc
        {
            get
            {
                if (fsdc == null)
                {
                    fsdc = new FixedStarsDataContext();
                    if (Eph != null)
                        fsdc.SetStars(Eph.DateId);
                }
                return fsdc;
            }
        }

        /// <summary>
        /// Opens the charts database again, e.g. after a backup has replaced its file.
        /// </summary>
        public static void InitNatalContext()
        {
            ndc = new NatalDataContext();
        }

        #endregion

        #region Chart state

        static bool isInit;
        static int chartTypes;
        static bool isNatal;
        static int houseSystem;
        static DateTime currentDateTime;
        static double currentGmt, currentLat, currentLng;
        static Cities currentCity, peopleCity;
        static Natal natal1, natal2;
        static EphemeridesMidle eph, eph2;
        static HomesBase hb, hb2;
        static bool isDualChart;
        static List<AspectInfo> listAspectInfo = new List<AspectInfo>();
        static List<AspectInfo> listAspectInfo2 = new List<AspectInfo>();
        static List<CicleDate> cicleDates;

        /// <summary>
        /// Reads the current place and the two people from the settings and calculates the charts.
        /// Runs by itself on the first read of the chart state; call it again after a change the
        /// state does not see (zodiac, centre, orbs, a replaced charts database).
        /// </summary>
        public static void InitializeAstro()
        {
            isInit = true;
            if (!SkyInstanceNameValue.ListInstanceAll.Any())
            {
                foreach (SkyInstance inst in SkyInstance.ListSkyInst)
                {
                    SkyInstanceNameValue.ListInstanceAll.Add(new SkyInstanceNameValue(inst));
                    SkyInstanceNameValue2.ListInstanceAll2.Add(new SkyInstanceNameValue2(inst));
                }
                SkyInstanceNameValue.InitGeoHelio();
                SkyInstanceNameValue2.InitGeoHelio2();
            }
            houseSystem = SettingsDataContext.Sdc["HouseSystem"].ObjToInt();
            int yt = SettingsDataContext.Sdc["CiclePlanet"].ObjToInt();
            if (yt < 4)
                YearType = yt;
            int ph = SettingsDataContext.Sdc["CirclePlanet"].ObjToInt();
            if (ph < 3)
                TypeProgresHouses = ph;

            currentLat = SettingsDataContext.Sdc["Lat"].ObjToFloat();
            currentLng = SettingsDataContext.Sdc["Lng"].ObjToFloat();
            int cityId = SettingsDataContext.Sdc["City"].ObjToInt();
            // With no city set, the place is city 1, as a new birth chart without a city is saved.
            currentCity = Gdc.ListCities.FirstOrDefault(c => c.IdCity == cityId) ?? Gdc.ListCities.FirstOrDefault(c => c.IdCity == 1);
            if (currentDateTime == DateTime.MinValue)
            {
                DateTime utc = DateTime.UtcNow;
                currentGmt = GetTransitTimeZoneId() > 0 ? Gdc.GetTimeZoneGmt(GetTransitTimeZoneId(), utc) : GetGmtLocal(DateTime.Now);
                currentDateTime = utc.AddHours(currentGmt);
            }
            else
                SetCurrentGmt();

            int id1 = SettingsDataContext.Sdc["Natal1"].ObjToInt(), id2 = SettingsDataContext.Sdc["Natal2"].ObjToInt();
            natal1 = Ndc.GetNatalById(id1) ?? Ndc.Natals.FirstOrDefault();
            natal2 = Ndc.GetNatalById(id2) ?? Ndc.Natals.LastOrDefault();
            // A fallback choice is kept, so the people lists select the people the chart uses.
            if (natal1 != null && natal1.IdNatal != id1)
                SettingsDataContext.SetInt("Natal1", natal1.IdNatal);
            if (natal2 != null && natal2.IdNatal != id2)
                SettingsDataContext.SetInt("Natal2", natal2.IdNatal);
            SetPeopleCity();
            if (chartTypes == 9 && cicleDates == null)
                cicleDates = Adc.GetCicles();
            Calculate();
        }

        static void Ensure()
        {
            if (!isInit)
                InitializeAstro();
        }

        /// <summary>
        /// Position in the chart-type list: 0 radix, 1 transits, 2 synastry, 3 progressions,
        /// 6 directions, 9 solar returns. Setting it calculates the charts again.
        /// </summary>
        public static int ChartTypes
        {
            get { return chartTypes; }
            set { chartTypes = value; if (isInit) Calculate(); }
        }

        /// <summary>
        /// The radix chart shows person 1 rather than the current moment.
        /// </summary>
        public static bool IsNatal
        {
            get { return isNatal; }
            set { isNatal = value; if (isInit) Calculate(); }
        }

        /// <summary>
        /// Chart 1 is cast for person 1 (every chart type but a radix of the current moment).
        /// </summary>
        public static bool IsNatalCountable { get { return IsNatal || ChartTypes > 0; } }

        /// <summary>
        /// Chart 1 is the natal chart of person 1, not the current moment nor a progressed chart
        /// or return shown alone; natal interpretations and house rulers apply to it.
        /// </summary>
        public static bool IsDualChart0
        {
            get { return IsNatalCountable && !IsNatalHidden; }
        }

        static bool IsNatalHidden
        {
            get { return HideNatalInReturnProgres && (ChartTypes == 3 || ChartTypes == 9); }
        }

        public static bool IsDualChart { get { Ensure(); return isDualChart; } }

        public static bool HideNatalInReturnProgres { get; set; }
        public static bool ProgresTransit { get; set; }
        public static int TypeProgresHouses { get; set; }
        public static int YearType { get; set; }
        public static int MonthType { get; set; }

        public static EphemeridesMidle Eph { get { Ensure(); return eph; } }
        public static EphemeridesMidle Eph2 { get { Ensure(); return eph2; } }
        public static HomesBase Hb { get { Ensure(); return hb; } }
        public static HomesBase Hb2 { get { Ensure(); return hb2; } }

        /// <summary>
        /// Aspects within chart 1 (planets, house cusps, Asc and Mc).
        /// </summary>
        public static List<AspectInfo> ListAspectInfo { get { Ensure(); return listAspectInfo; } }

        /// <summary>
        /// Aspects between the two charts of a dual chart.
        /// </summary>
        public static List<AspectInfo> ListAspectInfo2 { get { Ensure(); return listAspectInfo2; } }

        /// <summary>
        /// Local time of the current moment at the current place; moving it calculates the charts
        /// again.
        /// </summary>
        public static DateTime CurrentDateTime
        {
            get { Ensure(); return currentDateTime; }
            set
            {
                currentDateTime = value;
                if (isInit)
                {
                    SetCurrentGmt();
                    Calculate();
                }
            }
        }

        public static double CurrentGmt { get { Ensure(); return currentGmt; } }
        public static double CurrentLat { get { Ensure(); return currentLat; } }
        public static double CurrentLng { get { Ensure(); return currentLng; } }
        public static Cities CurrentCity { get { Ensure(); return currentCity; } }

        public static Natal Natal1 { get { Ensure(); return natal1; } }
        public static Natal Natal2 { get { Ensure(); return natal2; } }
        public static DateTime PeopleBirthday { get { Ensure(); return natal1 == null ? currentDateTime : natal1.DateTimeValue; } }
        public static double PeopleGmt { get { Ensure(); return natal1 == null ? currentGmt : natal1.GmtValue; } }
        public static Cities PeopleCity { get { Ensure(); return peopleCity; } }
        public static double PeopleLat { get { Ensure(); return peopleCity == null ? 0 : peopleCity.Lat; } }
        public static double PeopleLng { get { Ensure(); return peopleCity == null ? 0 : peopleCity.Lng; } }

        public static int CatalogId1 { get { Ensure(); return natal1 == null ? 0 : natal1.CatalogId; } }
        public static int CatalogId2 { get { Ensure(); return natal2 == null ? 0 : natal2.CatalogId; } }

        /// <summary>
        /// Makes the birth record person 1 of the charts and keeps the choice in "Natal1".
        /// </summary>
        public static void SetNatal1(Natal natal)
        {
            Ensure();
            natal1 = natal;
            SettingsDataContext.SetInt("Natal1", natal.IdNatal);
            SetPeopleCity();
            Calculate();
        }

        public static void SetNatal2(Natal natal)
        {
            Ensure();
            natal2 = natal;
            SettingsDataContext.SetInt("Natal2", natal.IdNatal);
            Calculate();
        }

        /// <summary>
        /// Finds the solar returns of person 1 for chart type 9 (slow: runs off the UI thread),
        /// then calculates the charts again if that type is shown.
        /// </summary>
        public static void SetCicleDates(int chartType)
        {
            Ensure();
            cicleDates = chartType == 9 ? Adc.GetCicles() : null;
            if (chartType == chartTypes)
                Calculate();
        }

        /// <summary>
        /// House system n (the position in the settings spinner) for both charts.
        /// </summary>
        public static void InitHouses(int n)
        {
            houseSystem = n;
            if (isInit)
                Calculate();
        }

        /// <summary>
        /// Earth is no chart object in a geocentric chart, nor are the Sun and the Moon in a
        /// heliocentric one.
        /// </summary>
        public static bool IsUsePlanet(SkyInstance inst)
        {
            if (AstroDataContext.IsHelioCentr)
                return inst.PlanetEnum != Planet.Sun && inst.PlanetEnum != Planet.Moon;
            return inst.PlanetEnum != Planet.Earth;
        }

        /// <summary>
        /// Interpretation type of a chart side's own objects: 0 natal (both people of a synastry),
        /// or the code of chart 2 (1 transit, 3 progressions, 4 directions, 90 returns); a
        /// progressed chart or return shown alone keeps its code.
        /// </summary>
        public static int GetInterpType(bool isSecond)
        {
            if ((isSecond && ChartTypes != 2) || IsNatalHidden)
                return GetInterpType2();
            return 0;
        }

        /// <summary>
        /// Interpretation type of the objects of one chart in the houses of the other.
        /// </summary>
        public static int GetInterpType2(bool isSecond = true)
        {
            switch (ChartTypes)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 3;
                case 6: return 4;
                case 9: return 90;
                default: return 0;
            }
        }

        /// <summary>
        /// TzData zone of the current place (setting "TimeZone"); 0 is the device's own zone.
        /// </summary>
        public static int GetTransitTimeZoneId()
        {
            int id = SettingsDataContext.Sdc["TimeZone"].ObjToInt();
            return id > 0 ? id : 0;
        }

        /// <summary>
        /// Zone of chart 1: person 1's city when the chart is cast for the person, else the
        /// current place's.
        /// </summary>
        public static int GetTimeZoneId()
        {
            if (IsNatalCountable && PeopleCity != null)
                return PeopleCity.TimeZoneId;
            return GetTransitTimeZoneId();
        }

        public static int TimeZoneForMoon { get { return GetTimeZoneId(); } }

        /// <summary>
        /// The device's UTC offset in hours at that local time.
        /// </summary>
        public static double GetGmtLocal(DateTime dt)
        {
            return TimeZoneInfo.Local.GetUtcOffset(dt).TotalHours;
        }

        /// <summary>
        /// Multipliers of the time-step buttons, by the index the step dialogs store.
        /// </summary>
        public static readonly Dictionary<int, int> MinutesCount = new Dictionary<int, int>
        {
            { 0, 1 }, { 1, 2 }, { 2, 5 }, { 3, 10 }, { 4, 15 }, { 5, 20 }, { 6, 30 }
        };

        public static readonly Dictionary<int, int> HoursCount = new Dictionary<int, int>
        {
            { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 6 }, { 5, 8 }, { 6, 12 }
        };

        static void SetCurrentGmt()
        {
            int id = GetTransitTimeZoneId();
            currentGmt = id > 0 ? Gdc.GetTimeZoneGmt(id, currentDateTime) : GetGmtLocal(currentDateTime);
        }

        static void SetPeopleCity()
        {
            peopleCity = natal1 == null ? null : Gdc.ListCities.FirstOrDefault(c => c.IdCity == natal1.CityId);
        }

        static HomesBase GetHouses(EphemeridesMidle e, double lat, double lng, int system)
        {
            HomesBase h = HomesBase.GetInstance(system);
            h.TangLat = lat;
            h.LngHours = lng;
            h.SetHousesFrom(e);
            return h;
        }

        static Cities CityOf(Natal n)
        {
            return n == null ? null : Gdc.ListCities.FirstOrDefault(c => c.IdCity == n.CityId);
        }

        /// <summary>
        /// Casts chart 1 and chart 2 for the chart type, puts the positions on the sky objects
        /// and finds the aspects.
        /// </summary>
        static void Calculate()
        {
            DateTime birthUt = PeopleBirthday.AddHours(-PeopleGmt);
            DateTime nowUt = currentDateTime.AddHours(-currentGmt);

            if (IsNatalCountable)
                eph = Adc.SelectEphemeridesMidle(PeopleBirthday, PeopleGmt);
            else
                eph = Adc.SelectEphemeridesMidle(currentDateTime, currentGmt);
            hb = IsNatalCountable ? GetHouses(eph, PeopleLat, PeopleLng, houseSystem)
                : GetHouses(eph, currentLat, currentLng, houseSystem);
            eph.SetHouses(hb.HousesGroup.Asc);

            eph2 = null;
            hb2 = null;
            switch (chartTypes)
            {
                case 1:
                    eph2 = Adc.SelectEphemeridesMidle(currentDateTime, currentGmt);
                    hb2 = GetHouses(eph2, currentLat, currentLng, houseSystem);
                    break;
                case 2:
                    Cities city2 = CityOf(natal2);
                    DateTime dt2 = natal2 == null ? PeopleBirthday : natal2.DateTimeValue;
                    double gmt2 = natal2 == null ? PeopleGmt : natal2.GmtValue;
                    eph2 = Adc.SelectEphemeridesMidle(dt2, gmt2);
                    hb2 = GetHouses(eph2, city2 == null ? 0 : city2.Lat, city2 == null ? 0 : city2.Lng, houseSystem);
                    break;
                case 3:
                    // One day after birth for each year of life.
                    DateTime progUt = birthUt.AddDays((nowUt - birthUt).TotalDays / YearLength());
                    eph2 = Adc.SelectEphemeridesMidle(progUt);
                    if (TypeProgresHouses == 0)
                    {
                        hb2 = HomesBase.GetInstance(houseSystem);
                        hb2.TangLat = PeopleLat;
                        hb2.LngHours = PeopleLng;
                        hb2.SetHousesFrom(hb.HousesGroup);
                    }
                    else
                        hb2 = GetHouses(eph2, PeopleLat, PeopleLng, TypeProgresHouses == 1 ? 8 : 4);
                    break;
                case 6:
                    // One degree for each year of life.
                    float arc = (float)((nowUt - birthUt).TotalDays / YearLength());
                    eph2 = new EphemeridesMidle(eph, arc);
                    eph2.DateId = nowUt;
                    Houses h1 = hb.HousesGroup;
                    hb2 = HomesBase.GetInstance(houseSystem);
                    hb2.TangLat = PeopleLat;
                    hb2.LngHours = PeopleLng;
                    hb2.SetHousesFrom(new Houses(h1.Ramc, h1.Mc + arc, h1.Asc + arc, h1.First + arc, h1.Second + arc,
                        h1.Third + arc, h1.Tenth + arc, h1.Eleventh + arc, h1.Twelvth + arc, h1.Vx + arc));
                    break;
                case 9:
                    if (cicleDates == null)
                        cicleDates = Adc.GetCicles();
                    CicleDate ret = cicleDates.LastOrDefault(c => c.DateCicle <= nowUt) ?? cicleDates.FirstOrDefault();
                    eph2 = Adc.SelectEphemeridesMidle(ret == null ? nowUt : ret.DateCicle);
                    hb2 = GetHouses(eph2, currentLat, currentLng, houseSystem);
                    break;
            }
            if (eph2 != null && chartTypes != 6)
                eph2.SetHouses(hb2.HousesGroup.Asc);

            // A progressed chart or a return shown alone takes the place of chart 1.
            if (IsNatalHidden)
            {
                eph = eph2;
                hb = hb2;
                eph2 = null;
                hb2 = null;
            }
            isDualChart = eph2 != null;

            // A single chart's second side follows the first (2), as the objects start out, so
            // an object turned off on the settings screen leaves the objects list at once.
            int n = !isDualChart || chartTypes == 2 ? 2 : chartTypes == 1 ? 3 : chartTypes == 9 ? 4 : 1;
            foreach (SkyInstance inst in n == 2 ? SkyInstance.ListSkyInst : SkyInstance.Planets11)
                inst.SetRadix2Settings(n);

            foreach (SkyInstance inst in SkyInstance.ListSkyInst)
            {
                SetValues(inst, eph, false);
                if (isDualChart)
                    SetValues(inst, eph2, true);
            }
            SetAspects();

            if (fsdc != null)
                fsdc.SetStars(eph.DateId);
        }

        /// <summary>
        /// Position of one object at the chart moment, and at 0h UT of that day and the next
        /// (the start and end that tell a coming aspect from a past one).
        /// </summary>
        static void SetValues(SkyInstance inst, EphemeridesMidle e, bool second)
        {
            float value = inst.PropertyFuncDegree(e);
            float start = e.EphStart == null ? value : inst.PropertyFunc(e.EphStart);
            float end = e.EphEnd == null ? value : inst.PropertyFunc(e.EphEnd);
            if (second)
            {
                inst.Value2 = value; inst.ValueStart2 = start; inst.ValueEnd2 = end;
            }
            else
            {
                inst.Value = value; inst.ValueStart = start; inst.ValueEnd = end;
            }
        }

        static void AddAspect(List<AspectInfo> list, AspectInfo info, SkyInstanceNameValue owner)
        {
            list.Add(info);
            owner.ListAspectInfo.Add(info);
        }

        /// <summary>
        /// Within chart 1 with the first orbs, unless a dual chart shows only the aspects between
        /// the charts (AspectsBetween 1); between the charts with the second orbs when
        /// AspectsBetween is above 0.
        /// </summary>
        static void SetAspects()
        {
            listAspectInfo = new List<AspectInfo>();
            listAspectInfo2 = new List<AspectInfo>();
            foreach (SkyInstanceNameValue nv in SkyInstanceNameValue.ListInstanceAll)
                nv.ListAspectInfo.Clear();
            foreach (SkyInstanceNameValue nv in SkyInstanceNameValue2.ListInstanceAll2)
                nv.ListAspectInfo.Clear();

            List<SkyInstanceNameValue> list1 = SkyInstanceNameValue.ListInstanceFullUse.ToList();
            Dictionary<HouseSetting, double> houses1 = hb.GetHouseNameAngle;
            if (!isDualChart || Aspect.AspectsBetween != 1)
            {
                for (int i = 0; i < list1.Count; i++)
                {
                    SkyInstanceNameValue a = list1[i];
                    for (int j = i + 1; j < list1.Count; j++)
                    {
                        SkyInstanceNameValue b = list1[j];
                        foreach (AspectingParts asp in Aspect.GetAspectWork(a.Value, b.Value, a.ValueStart, b.ValueStart,
                            a.ValueEnd, b.ValueEnd, a.Instance.PlanetEnum, b.Instance.PlanetEnum))
                        {
                            var info = new AspectInfoPlanetNatal(asp, a, b);
                            AddAspect(listAspectInfo, info, a);
                            b.ListAspectInfo.Add(info);
                        }
                    }
                    SetHouseAspects(listAspectInfo, a, houses1, hb, false);
                }
            }
            if (isDualChart && Aspect.AspectsBetween > 0)
            {
                Dictionary<HouseSetting, double> houses2 = hb2.GetHouseNameAngle;
                foreach (SkyInstanceNameValue b in SkyInstanceNameValue2.ListInstanceFullUse2)
                {
                    // Chart 1 stands still against chart 2: only chart 2's motion tells a coming
                    // aspect from a past one.
                    foreach (SkyInstanceNameValue a in list1)
                    {
                        foreach (AspectingParts asp in Aspect.GetAspectWork2(a.Value, b.Value, a.Value, b.ValueStart,
                            a.Value, b.ValueEnd, a.Instance.PlanetEnum, b.Instance.PlanetEnum))
                            AddAspect(listAspectInfo2, new AspectInfoPlanetNatal(asp, a, b), b);
                    }
                    SetHouseAspects(listAspectInfo2, b, houses1, hb, false);
                }
                foreach (SkyInstanceNameValue a in list1)
                    SetHouseAspects(listAspectInfo2, a, houses2, hb2, true);
            }
        }

        /// <summary>
        /// Aspects of one object to the cusps switched on for aspects, and to the Asc and Mc where
        /// they are not the first and tenth cusps.
        /// </summary>
        static void SetHouseAspects(List<AspectInfo> list, SkyInstanceNameValue p, Dictionary<HouseSetting, double> houses,
            HomesBase h, bool houseSecond)
        {
            if (houses == null)
                return;
            bool between = p.IsSecond || houseSecond;
            foreach (KeyValuePair<HouseSetting, double> house in houses)
            {
                foreach (AspectingParts asp in GetAspectWork(between, p, house.Value))
                    AddAspect(list, new AspectInfoPlanetHouse(asp, p, house, houseSecond), p);
            }
            if (!h.IsAscIsOne && HouseSetting.ListHouseSettings[0].IsAspectUse)
            {
                foreach (AspectingParts asp in GetAspectWork(between, p, h.HousesGroup.Asc))
                    AddAspect(list, new AspectInfoPlanetAscMc(asp, p, House.Asc, h.HousesGroup.Asc, houseSecond), p);
            }
            if (!h.IsMcIsTen && HouseSetting.ListHouseSettings[9].IsAspectUse)
            {
                foreach (AspectingParts asp in GetAspectWork(between, p, h.HousesGroup.Mc))
                    AddAspect(list, new AspectInfoPlanetAscMc(asp, p, House.Mc, h.HousesGroup.Mc, houseSecond), p);
            }
        }

        static IEnumerable<AspectingParts> GetAspectWork(bool between, SkyInstanceNameValue p, double point)
        {
            Planet pl = p.Instance.PlanetEnum;
            if (between)
                return Aspect.GetAspectWork2(p.Value, point, p.ValueStart, point, p.ValueEnd, point, pl, pl);
            return Aspect.GetAspectWork(p.Value, point, p.ValueStart, point, p.ValueEnd, point, pl, pl);
        }

        #endregion

        #region Display

        static float? thickness;
        static int? size;

        static DisplayMetrics Metrics { get { return Application.Context.Resources.DisplayMetrics; } }

        static int MinSide { get { return Math.Min(Metrics.WidthPixels, Metrics.HeightPixels); } }

        /// <summary>
        /// Smallest screen side in density-independent pixels.
        /// </summary>
        static float MinSideDp { get { return MinSide / (Metrics.Density > 0 ? Metrics.Density : 1); } }

        public static bool IsTablet { get { return MinSideDp >= 600; } }
        public static bool IsFablet { get { return !IsTablet && MinSideDp >= 480; } }

        /// <summary>
        /// Stroke width; the wheel sets it for the screen it is drawn on.
        /// </summary>
        public static float Thickness
        {
            get { return thickness ?? (MinSide >= 1080 ? 3 : 2); }
            set { thickness = value; }
        }

        /// <summary>
        /// Glyph size in pixels; the wheel publishes the size it has chosen, e.g. 48 on a screen
        /// 1080 pixels wide.
        /// </summary>
        public static int Size
        {
            get { return size ?? MinSide * 2 / 45; }
            set { size = value; }
        }

        /// <summary>
        /// Symbol size of the aspect table (cells are 1.4 times larger).
        /// </summary>
        public static int SizeAsp { get { return Size * 2 / 3; } }

        /// <summary>
        /// Side of an aspect-figure drawing: the wheel shrunk eight times, e.g. 135 for 1080.
        /// </summary>
        public static int FigureSize { get { return MinSide / 8; } }

        public static int DegreeSize { get { return SettingsDataContext.Sdc["DegreeShow"].ObjToInt(); } }

        static bool? isDarkMode;
        static Color? background;
        static readonly Color[] backgrounds =
        {
            Color.White, Color.Beige, Color.LightYellow, Color.Bisque, Color.PaleGoldenrod, Color.Thistle, Color.LightCyan, Color.LightBlue
        };

        /// <summary>
        /// Dark theme: setting "Background" above 7 (the swatch index plus 8).
        /// </summary>
        public static bool IsDarkMode
        {
            get { return isDarkMode ?? (bool)(isDarkMode = SettingsDataContext.Sdc["Background"].ObjToInt() > 7); }
            set { isDarkMode = value; }
        }

        /// <summary>
        /// Chart background swatch chosen in "Background".
        /// </summary>
        public static Color Background
        {
            get { return background ?? (Color)(background = backgrounds[SettingsDataContext.Sdc["Background"].ObjToInt() % 8]); }
            set { background = value; }
        }

        public static Color ThemeBackground { get { return IsDarkMode ? Color.Black : Color.White; } }

        public static void SetTextBlue(TextView tv)
        {
            tv.SetTextColor(IsDarkMode ? Color.RoyalBlue : Color.Blue);
        }

        public static void SetTextColor(TextView tv)
        {
            tv.SetTextColor(IsDarkMode ? Color.White : Color.Black);
        }

        public static void ShowMessage(Context context, string text, bool isLong)
        {
            Toast.MakeText(context, text, isLong ? ToastLength.Long : ToastLength.Short).Show();
        }

        #endregion

        #region Settings

        static int? zodStartFrom, zodCircleType, polarLat;
        static string searchUrl;
        static readonly string[] searchUrls =
        {
            "https://www.google.com/search?q=", "https://yandex.ru/search/?text=", "https://www.bing.com/search?q="
        };

        /// <summary>
        /// Start of the wheel ("FromOvna"): 0 the Asc, 1..12 a sign, 13..24 the cusp of house n - 12.
        /// </summary>
        public static int ZodStartFrom
        {
            get { return zodStartFrom ?? (int)(zodStartFrom = SettingsDataContext.Sdc["FromOvna"].ObjToInt()); }
            set { zodStartFrom = value; }
        }

        /// <summary>
        /// Extra circle of the wheel ("ZodiacExtraCircle").
        /// </summary>
        public static int ZodCircleType
        {
            get { return zodCircleType ?? (int)(zodCircleType = SettingsDataContext.Sdc["ZodiacExtraCircle"].ObjToInt()); }
            set { zodCircleType = value; }
        }

        /// <summary>
        /// Latitude above which charts are polar ("PolarLat"); setting it stores it.
        /// </summary>
        public static int PolarLat
        {
            get { return polarLat ?? (int)(polarLat = SettingsDataContext.Sdc["PolarLat"].ObjToInt()); }
            set { polarLat = value; SettingsDataContext.SetInt("PolarLat", value); }
        }

        /// <summary>
        /// Search engine 0 Google, 1 Yandex, 2 Bing; save keeps it in "SearchEng".
        /// </summary>
        public static void SetSearchUrl(int engine, bool save)
        {
            searchUrl = searchUrls[engine >= 0 && engine < searchUrls.Length ? engine : 0];
            if (save)
                SettingsDataContext.SetInt("SearchEng", engine);
        }

        /// <summary>
        /// Opens a web search for the text in the browser.
        /// </summary>
        public static void GoToSearchLink(Context context, string query)
        {
            if (searchUrl == null)
                SetSearchUrl(SettingsDataContext.Sdc["SearchEng"].ObjToInt(), false);
            context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(searchUrl + Uri.EscapeDataString(query))));
        }

        #endregion
    }
}
