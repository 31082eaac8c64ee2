/*
 * Reads daily ephemeris rows from two local SQLite databases and turns them into interpolated
 * positions and event dates. One database holds the EphemeridesGeo and EphemeridesHelio tables;
 * the other is the hourly MoonValues table. The events are exact aspect times, orb periods, sign
 * ingresses, house changes, Moon phases and lunar days, solar-year starts, sunrise and sunset, and
 * stations. Most searches walk consecutive daily rows in pairs, ask Aspect.IsAspectingExactly
 * whether an exact contact lies between them, and turn the returned Part into a day fraction; the
 * Moon is then refined hour by hour from MoonValues. The zodiac mode (static ZodType) and the
 * heliocentric flag are loaded from settings in the constructor and changed through the Set*
 * methods. When ZodType is above 1, SidIncr is added to the DeltaSid of every fetched row. Times
 * are shifted to GMT by subtracting the gmt offset, and results are handed TimeZoneValues lists
 * for local display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SQLite;

using System.IO;

using AstrologicalChartsFree;

namespace AstrologicalChartsFree
{
    public class AstroDataContext : IDisposable
    {
        /// <summary>
        /// File name of the daily ephemeris database; it sits next to the "MoonHours" database in
        /// the personal folder below.
        /// </summary>
        private string dbName = "EphemeridesDataBase";
        /// <summary>
        /// Both databases are opened from this one folder, so each must be present there before the
        /// constructor runs.
        /// </summary>
        private string dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        /// <summary>
        /// Connection to EphemeridesGeo and EphemeridesHelio; every daily-row query in this class
        /// goes through it.
        /// </summary>
        private SQLiteConnection astroCon;
        /// <summary>
        /// Connection to the MoonValues table, which holds one row per day with the Moon's hourly
        /// positions; used by every Moon refinement.
        /// </summary>
        private SQLiteConnection moonCon;

        /// <summary>
        /// Offsets added to the stored DeltaSid for ZodType 2, 3 and 4 respectively; ZodType 1 uses
        /// DeltaSid exactly as stored, and ZodType 0 ignores it.
        /// </summary>
        private const float SidIncr2 = 0.883472f;
        private const float SidIncr3 = -0.096527f;
        private const float SidIncr4 = -1.445972f;
        /// <summary>
        /// Instance copy of the offset for the current ZodType; it is read only under a ZodType
        /// &gt; 1 check, so its value is irrelevant in tropical and type-1 modes.
        /// </summary>
        private float SidIncr;

        /// <summary>
        /// Static, so it is shared by every instance and rewritten from settings whenever a new
        /// instance is built; 0 is set by SetTropical and 1–4 by the SetSiderial* methods.
        /// </summary>
        public static int ZodType { get; private set; }
        /// <summary>
        /// Static flag that sends SelectEphemeridesMidle, GetRealEphemerides and
        /// GetUnrealEphemerides to the heliocentric table.
        /// </summary>
        public static bool IsHelioCentr { get; private set; }

        /// <summary>
        /// Opens both connections and loads the saved zodiac mode and centre system; the false
        /// argument makes sqlite-net keep DateTime values as text rather than ticks, which is what
        /// the datetime(?) comparisons in the queries expect.
        /// </summary>
        public AstroDataContext()
        {
            astroCon = new SQLiteConnection(Path.Combine(dbPath, dbName), false);
            moonCon = new SQLiteConnection(Path.Combine(dbPath, "MoonHours"), false);

            // Reads the saved mode; a value outside 2–4 leaves SidIncr at its default 0.
            ZodType = SettingsDataContext.Sdc["IsSidZod"].ObjToInt();
            IsHelioCentr = SettingsDataContext.Sdc["CentrSyst"].ObjToBool();
            // Chooses the offset matching the loaded mode, so rows fetched after construction
            // carry the same DeltaSid the user saw before restarting.
            if (ZodType == 2)
                SidIncr = SidIncr2;
            else if (ZodType == 3)
                SidIncr = SidIncr3;
            else if (ZodType == 4)
                SidIncr = SidIncr4;
        }

        /// <summary>
        /// Switches to tropical and saves it; SidIncr keeps its old value, which does no harm
        /// because it is only read when ZodType &gt; 1.
        /// </summary>
        public void SetTropical()
        {
            ZodType = 0;
            SettingsDataContext.SetInt("IsSidZod", 0);
        }

        /// <summary>
        /// Type 1 uses the stored DeltaSid, so the extra offset is cleared here as well.
        /// </summary>
        public void SetSiderialLah()
        {
            SidIncr = 0;
            ZodType = 1;
            SettingsDataContext.SetInt("IsSidZod", 1);
        }

        /// <summary>
        /// Each remaining setter sets SidIncr, ZodType and the saved setting together, so later
        /// queries and the next app start agree on the mode.
        /// </summary>
        public void SetSiderialFag()
        {
            SidIncr = SidIncr2;
            ZodType = 2;
            SettingsDataContext.SetInt("IsSidZod", 2);
        }

        public void SetSiderialKrishn()
        {
            SidIncr = SidIncr3;
            ZodType = 3;
            SettingsDataContext.SetInt("IsSidZod", 3);
        }

        public void SetSiderialRam()
        {
            SidIncr = SidIncr4;
            ZodType = 4;
            SettingsDataContext.SetInt("IsSidZod", 4);
        }

        /// <summary>
        /// Changes the static flag and persists it; calls that are already running keep the flag
        /// value they read.
        /// </summary>
        public void SetGeocentric()
        {
            IsHelioCentr = false;
            SettingsDataContext.SetBool("CentrSyst", false);
        }

        /// <summary>
        /// Heliocentric mode affects only the calls that check IsHelioCentr; the other queries keep
        /// reading EphemeridesGeo.
        /// </summary>
        public void SetHeliocentric()
        {
            IsHelioCentr = true;
            SettingsDataContext.SetBool("CentrSyst", true);
        }

        /// <summary>
        /// Returns the raw geocentric row for midnight of dt's date, or null when the table has no
        /// such row; no GMT shift and no sidereal offset are applied.
        /// </summary>
        public Ephemerides GetEphemerideOne(DateTime dt)
        {
            return astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?)",
                StaticAstroData.ToDateSqlite(dt.Date)).FirstOrDefault();
        }

        // Эфемериды в полночь
        public EphemerideBase GetEphemerideBase(DateTime dt, double gmt = 0)
        {
            // Converts local time to GMT; for example, 10:00 with gmt 3 becomes 07:00, and a time
            // early in the day can fall back to the previous date.
            DateTime dtTime = gmt != 0 ? dt.AddHours(-gmt) : dt;
            // The GMT date's row and the next day's row bracket the moment, and the sidereal time
            // is interpolated between them.
            DateTime dtStart = dtTime.Date;
            DateTime dtEnd = dtStart.AddDays(1);

            List<EphemerideBase> poss = astroCon.Query<EphemerideBase>("SELECT DateId,TimeSid,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtEnd));

            // Fewer than two rows means the date lies outside the stored range; the local year
            // then picks the first or the last stored pair, so out-of-range input yields an edge
            // value instead of failing.
            if (poss.Count < 2)
            {
                if (dt.Year <= 1900)
                {
                    dtStart = new DateTime(1899, 12, 31);
                    dtEnd = new DateTime(1900, 1, 1);
                }
                else
                {
                    dtStart = new DateTime(2099, 12, 30);
                    dtEnd = new DateTime(2099, 12, 31);
                }

                poss = astroCon.Query<EphemerideBase>("SELECT DateId,TimeSid,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtEnd));
            }

            // The first and last rows returned serve as the start and end of the day; the
            // interpolation relies on them being in that order.
            EphemerideBase pos1 = poss.FirstOrDefault();
            EphemerideBase pos2 = poss.LastOrDefault();

            // Fraction of the GMT day used as the interpolation weight for the sidereal time.
            float part = StaticAstroData.ToTimeNumber(dtTime.TimeOfDay);

            // GetTimeBetween interpolates across the 24-hour wrap; DateId carries the GMT moment,
            // not midnight.
            EphemerideBase eb = new EphemerideBase()
            {
                DateId = dtTime,
                TimeSid = GetTimeBetween(pos1.TimeSid, pos2.TimeSid, part)
            };

            // DeltaSid stays 0 in tropical mode, takes the start-day value in mode 1, and gets
            // SidIncr added in modes 2–4.
            if (ZodType > 0)
                eb.DeltaSid = pos1.DeltaSid;
            if (ZodType > 1)
                eb.DeltaSid += SidIncr;

            return eb;
        }

        /// <summary>
        /// Builds a full interpolated chart from three consecutive daily rows (the previous day,
        /// the day itself and the next day) and replaces the Moon with the value from the hourly
        /// table when one exists.
        /// </summary>
        public EphemeridesMidle GetEphemeridesMidle(DateTime dt, double gmt = 0)
        {
            // Same GMT conversion as in GetEphemerideBase; every later date in this method is GMT.
            DateTime dtTime = gmt != 0 ? dt.AddHours(-gmt) : dt;
            DateTime dtStart = dtTime.Date;
            DateTime dtStart_1 = dtStart.AddDays(-1);
            DateTime dtStart_2 = dtStart.AddDays(1);

            // Three daily rows are fetched so the EphemeridesMidle constructor gets a point on
            // each side of the target day.
            List<Ephemerides> poss = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart_1), StaticAstroData.ToDateSqlite(dtStart),
                        StaticAstroData.ToDateSqlite(dtStart_2));

            // The hourly Moon row for the target GMT date; it can be null, in which case the
            // interpolated Moon is kept.
            MoonValues mv = moonCon.Query<MoonValues>("SELECT * FROM MoonValues WHERE DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();

            // Out of range: falls back to the first or last three stored days, and also reloads
            // the Moon row for the new middle day.
            if (poss.Count < 3)
            {
                if (dtTime.Year <= 1900)
                {
                    dtStart_1 = new DateTime(1899, 12, 31);
                    dtStart = new DateTime(1900, 1, 1);
                    dtStart_2 = new DateTime(1900, 1, 2);
                }
                else
                {
                    dtStart_1 = new DateTime(2099, 12, 29);
                    dtStart = new DateTime(2099, 12, 30);
                    dtStart_2 = new DateTime(2099, 12, 31);
                }

                poss = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart_1), StaticAstroData.ToDateSqlite(dtStart),
                        StaticAstroData.ToDateSqlite(dtStart_2));

                mv = moonCon.Query<MoonValues>("SELECT * FROM MoonValues WHERE DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();
            }

            Ephemerides pos1 = poss.FirstOrDefault();
            // ElementAt(1) needs at least two rows; the fallback above is what guarantees them at
            // the table edges.
            Ephemerides pos2 = poss.ElementAt(1);
            Ephemerides pos3 = poss.LastOrDefault();

            // The offset goes into all three rows before the EphemeridesMidle constructor runs, so
            // the DeltaSid the constructor sees matches the chosen mode.
            if (ZodType > 1)
            {
                pos1.DeltaSid += SidIncr;
                pos2.DeltaSid += SidIncr;
                pos3.DeltaSid += SidIncr;
            }

            // The next day's Moon is kept as the end point for GetMoonPosition before the
            // constructor consumes the rows.
            float sp3 = pos3.RealMoon;
            EphemeridesMidle eph = new EphemeridesMidle(pos1, pos2, pos3, dtTime);
            float moon = eph.Moon;
            
            // The hourly table gives a more exact Moon than the daily interpolation whenever its
            // row exists.
            if (mv != null)
                moon = mv.GetMoonPosition(dtTime, sp3);

            // The hourly Moon is tropical, so in any sidereal mode it is shifted by the middle
            // day's DeltaSid and folded into 0–360; for example, Moon 10 with DeltaSid 24 gives
            // -14, which becomes 346.
            if (ZodType > 0)
            {
                eph.DeltaSid = pos2.DeltaSid;
                moon -= eph.DeltaSid;
                if (moon < 0)
                    moon += 360;
            }

            eph.Moon = moon;

            return eph;
        }

        /// <summary>
        /// Heliocentric counterpart of GetEphemeridesMidle: planet longitudes come from
        /// EphemeridesHelio, while sidereal time, Sun, Moon and DeltaSid are copied in from the
        /// geocentric rows of the same two days.
        /// </summary>
        public EphemeridesMidle GetHelioEphemeridesMidle(DateTime dt, double gmt = 0)
        {
            DateTime dtTime = gmt != 0 ? dt.AddHours(-gmt) : dt;
            DateTime dtStart = dtTime.Date;
            DateTime dtStart2 = dtStart.AddDays(1);

            // Only the columns that the heliocentric rows lack are read from the geocentric table.
            List<RealEphemerides> poss = astroCon.Query<RealEphemerides>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtStart2));

            List<Ephemerides> hposs = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesHelio WHERE DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtStart2));

            // Only the geocentric count is checked; when it is short, both tables are reloaded for
            // the same edge pair so that the copies below still line up.
            if (poss.Count < 2)
            {
                if (dt.Year <= 1900)
                {
                    dtStart = new DateTime(1899, 12, 31);
                    dtStart2 = new DateTime(1900, 1, 1);
                }
                else
                {
                    dtStart = new DateTime(2099, 12, 30);
                    dtStart2 = new DateTime(2099, 12, 31);
                }

                poss = astroCon.Query<RealEphemerides>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtStart2));

                hposs = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesHelio WHERE DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtStart2));
            }

            RealEphemerides pos1 = poss.FirstOrDefault();
            RealEphemerides pos2 = poss.LastOrDefault();

            // The offset is applied before the values are copied, so the heliocentric rows inherit
            // the adjusted DeltaSid.
            if (ZodType > 1)
            {
                pos1.DeltaSid += SidIncr;
                pos2.DeltaSid += SidIncr;
            }

            Ephemerides hpos1 = hposs.FirstOrDefault();
            Ephemerides hpos2 = hposs.LastOrDefault();
            // The heliocentric rows are overwritten in place with the geocentric sidereal time,
            // Sun, Moon and DeltaSid; EphemeridesMidle then reads everything from these two rows.
            hpos1.TimeSid = pos1.TimeSid;
            hpos1.Sun = pos1.Sun;
            hpos1.Moon = pos1.Moon;
            hpos1.DeltaSid = pos1.DeltaSid;

            hpos2.TimeSid = pos2.TimeSid;
            hpos2.Sun = pos2.Sun;
            hpos2.Moon = pos2.Moon;
            hpos2.DeltaSid = pos2.DeltaSid;

            // The two-row constructor interpolates only between the day and the next day; unlike
            // the geocentric path, no hourly Moon refinement is done here.
            EphemeridesMidle eph = new EphemeridesMidle(hpos1, hpos2, dtTime);
            // DeltaSid is set from the first day only in sidereal modes; in tropical mode it keeps
            // whatever the constructor gave it.
            if (ZodType > 0)
                eph.DeltaSid = pos1.DeltaSid;

            return eph;
        }

        /// <summary>
        /// Single entry point for callers that do not care about the centre system; it routes on
        /// the static IsHelioCentr flag.
        /// </summary>
        public EphemeridesMidle SelectEphemeridesMidle(DateTime dt, double gmt = 0)
        {
            if (IsHelioCentr)
                return GetHelioEphemeridesMidle(dt, gmt);
            else
                return GetEphemeridesMidle(dt, gmt);
        }

        /// <summary>
        /// Returns the hourly Moon rows for an inclusive date range; callers index the result in
        /// step with consecutive ephemeris pairs, which only works while both tables hold exactly
        /// one row per day.
        /// </summary>
        public List<MoonValues> GetMoonHours(DateTime dt1, DateTime dt2, bool orderDyDesc = false)
        {
            string orderby = "SELECT * FROM MoonValues WHERE DateId>=datetime(?) AND DateId<=datetime(?)";
            // In descending mode the comparisons are swapped, so dt1 must be the later date and
            // dt2 the earlier one.
            if(orderDyDesc)
                orderby = "SELECT * FROM MoonValues WHERE DateId<=datetime(?) AND DateId>=datetime(?) ORDER BY DateId DESC";

            return moonCon.Query<MoonValues>(orderby, StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
        }

        /// <summary>
        /// Writes into nat the zodiac Angle of the Sun at the natal GMT moment, once in tropical
        /// terms (ZodTrop) and once after ToSidZod (ZodSid).
        /// </summary>
        public void SetZodiacs(Natal nat)
        {
            // GmtValue is subtracted to turn the natal local time into GMT before the two
            // bracketing days are chosen.
            DateTime dt = nat.DateTimeValue.AddHours(-nat.GmtValue);
            DateTime dt1 = dt.Date;
            DateTime dt2 = dt1.AddDays(1);
            // Fraction of the GMT day, used to interpolate the Sun between the two daily rows.
            double part = StaticAstroData.ToTimeNumber(dt.TimeOfDay);

            // The Sun column is aliased to Angle so that EphemerideOne can hold any single body.
            List<EphemerideOne> poss = astroCon.Query<EphemerideOne>("SELECT DateId, Sun as Angle,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

            // When either day is missing, nat is left unchanged.
            if (poss.Count == 2)
            {
                EphemerideOne e1 = poss.FirstOrDefault();
                EphemerideOne e2 = poss.LastOrDefault();
                // The offset is added before ToSidZod so the sidereal conversion uses the mode's
                // full offset.
                if (ZodType > 1)
                {
                    e1.DeltaSid += SidIncr;
                    e2.DeltaSid += SidIncr;
                }

                // Taken before ToSidZod changes the rows, so angle1 stays the stored longitude.
                double angle1 = GetAngleBetween(e1.Angle, e2.Angle, part);

                e1.ToSidZod();
                e2.ToSidZod();
                double angleSid = GetAngleBetween(e1.Angle, e2.Angle, part);
                Zodiac z1 = StaticAstroData.GetZodiac(angle1);
                Zodiac z2 = StaticAstroData.GetZodiac(angleSid);

                nat.ZodTrop = z1.Angle;
                nat.ZodSid = z2.Angle;
            }
        }

        /// <summary>
        /// Interpolates a longitude along the shorter arc: a difference over 180 or under -180 is
        /// folded by 360. For example, 350 to 10 gives -340, which folds to +20; with part 0.5 the
        /// result is 360, which becomes 0.
        /// </summary>
        private double GetAngleBetween(double planetAngle1, double planetAngle2, double part)
        {
            double angle = planetAngle2 - planetAngle1;

            if (angle > 180)
                angle -= 360;
            if (angle < -180)
                angle += 360;

            // part is the fraction of the way from the first row to the second, normally 0 to 1.
            double angleBetween = planetAngle1 + angle * part;

            // Brings the result back into 0 to under 360 after the fold.
            if (angleBetween >= 360)
                angleBetween -= 360;
            if (angleBetween < 0)
                angleBetween += 360;

            return angleBetween;
        }

        /// <summary>
        /// Interpolates sidereal time in hours across midnight: a jump larger than 12 hours is
        /// treated as a wrap. For example, 23.5 to 0.3 gives -23.2, which folds to 0.8; with part
        /// 0.5 the result is 23.9.
        /// </summary>
        private float GetTimeBetween(float time1, float time2, float part)
        {
            float time = time2 - time1;

            if (time > 12)
                time -= 24;

            if (time < -12)
                time += 24;

            // Only the upper side is folded back below; the result is not checked for values under
            // 0.
            float timeBetween = time1 + time * part;

            if (timeBetween >= 24)
                timeBetween -= 24;

            return timeBetween;
        }

        /// <summary>
        /// Finds solar-return moments: for each year from one year after birth to 30 years past
        /// now, it scans ±5 days around the birthday for the day the Sun passes its natal
        /// longitude.
        /// </summary>
        public List<CicleDate> GetCicles()
        {
            // Natal chart at birth, in GMT terms, used only to read the natal Sun degree.
            EphemeridesMidle eph_b = GetEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
            DateTime dtNow = StaticAstroData.CurrentDateTime;
            DateTime dtBirthday = StaticAstroData.PeopleBirthday;

            List<CicleDate> ccs = new List<CicleDate>();
            Planet planet = Planet.Sun;
            // Natal Sun degree in the same zodiac terms as the daily rows, once those have gone
            // through ToSidZod.
            float sunBirth = SkyInstance.ListSkyInst.FirstOrDefault(s => s.PlanetEnum == planet).PropertyFuncDegree(eph_b);

            // One time-zone table covers every possible result, from birth to 30 years ahead.
            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dtBirthday, dtNow.AddYears(30));

            // For example, born 1990 and now 2024: 34 + 30 = 64 years, checked one by one from
            // 1991 to 2054.
            int yearCount = dtNow.Year - dtBirthday.Year + 30;
            for (int i = 1; i <= yearCount; i++)
            {
                // The anniversary date in the birthday's local calendar; the window runs from 5
                // days before to 5 days after.
                DateTime dt = dtBirthday.AddYears(i).Date;
                DateTime dtStart = dt.AddDays(-5);
                DateTime dt_End = dt.AddDays(5);

                // The planet name becomes the column name; the bounds are exclusive, so rows run
                // from 4 days before to 4 days after the anniversary, and "before" below is the
                // row at -5 days.
                string sql = "SELECT DateId," + planet.ToString() + " as Angle,DeltaSid FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)";
                List<EphemerideOne> after = astroCon.Query<EphemerideOne>(sql,
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dt_End));

                if (ZodType > 1)
                {
                    foreach (EphemerideOne e in after)
                    {
                        e.DeltaSid += SidIncr;
                    }
                }

                // Row at the window start, used as the first point of each consecutive pair.
                EphemerideOne before = astroCon.Query<EphemerideOne>("SELECT DateId," + planet.ToString() + " as Angle,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();

                // Without a start row or any later rows no date is recorded for that year, and the
                // list simply skips it.
                if (before != null && after.Any())
                {
                    if (ZodType > 1)
                        before.DeltaSid += SidIncr;

                    // ToSidZod is applied to both ends of each pair only in sidereal modes, so the
                    // comparison with sunBirth happens in one zodiac.
                    if (ZodType > 0)
                        before.ToSidZod();

                    // Walks consecutive day pairs (before, item) and stops at the first one in
                    // which the Sun reaches sunBirth.
                    foreach (EphemerideOne item in after)
                    {
                        if (ZodType > 0)
                            item.ToSidZod();

                        // Normal forward motion: the crossing lies between the rows when before is
                        // at or under sunBirth and item is above it.
                        if (item.Angle > before.Angle)
                        {
                            double angle_16_17 = item.Angle - before.Angle;
                            if (before.Angle <= sunBirth && item.Angle > sunBirth)
                            {
                                // Linear day fraction; for example, before 100.2, item 101.2 and
                                // sunBirth 100.7 give 0.5 days after before.DateId.
                                double cintPoint = (sunBirth - before.Angle) / angle_16_17;
                                ccs.Add(new CicleDate(before.DateId.AddDays(cintPoint), tzvs));
                                // Only one return per year is recorded, so the scan stops at the
                                // first crossing.
                                break;
                            }
                        }
                        else
                        {
                            // A smaller angle means the Sun passed 0°, so the daily arc is 360
                            // minus this difference; for example, 359.5 to 0.5 gives a difference
                            // of 359 and an arc of 1.
                            double angle_17_16 = before.Angle - item.Angle;

                            // sunBirth lies in the part before 0°; for example, sunBirth 359.8
                            // gives (359.8-359.5)/1 = 0.3 days.
                            if (before.Angle <= sunBirth && sunBirth < 360)
                            {
                                double cintPoint = (sunBirth - before.Angle) / (360 - angle_17_16);
                                ccs.Add(new CicleDate(before.DateId.AddDays(cintPoint), tzvs));
                                break;
                            }
                            else if (sunBirth >= 0 && item.Angle > sunBirth)
                            {
                                // sunBirth lies after 0°; for example, sunBirth 0.2 gives
                                // (0.2+360-359.5)/1 = 0.7 days.
                                double cintPoint = (sunBirth + 360 - before.Angle) / (360 - angle_17_16);
                                ccs.Add(new CicleDate(before.DateId.AddDays(cintPoint), tzvs));
                                break;
                            }
                        }

                        // The end of this pair becomes the start of the next one.
                        before = item;
                    }
                }
            }

            return ccs;
        }

        /// <summary>
        /// Returns daily rows between two dates, with sidereal offsets applied, from the
        /// heliocentric or geocentric table depending on IsHelioCentr.
        /// </summary>
        public List<RealEphemerides> GetRealEphemerides(DateTime dt1, DateTime dt2, bool orderDyDesc = false, bool orEqual = false)
        {
            // With orEqual the upper bound becomes inclusive: "DateId<" + "=datetime(?)" reads as
            // DateId<=datetime(?).
            string eq = orEqual ? "=datetime(?)" : "datetime(?)";
            // The forward query has no ORDER BY, so callers take row order as it comes back from
            // the table.
            string orderby = "DateId>=datetime(?) AND DateId<"+ eq;
            // In descending mode dt1 is the later bound (inclusive) and dt2 the earlier one, and
            // rows come newest first, for backward scans.
            if (orderDyDesc)
                orderby = "DateId<=datetime(?) AND DateId>" + eq + " ORDER BY DateId DESC";
            var isSiderials = ZodType > 1;

            // Heliocentric rows lack sidereal time, Sun and Moon, so those are copied in from the
            // geocentric rows for the same dates.
            if (IsHelioCentr)
            {
                var hposs = astroCon.Query<RealEphemerides>(
                        "SELECT * FROM EphemeridesHelio WHERE " + orderby,
                        StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

                var poss = astroCon.Query<EphemerideSunMoonSid>(
                    "SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE " + orderby,
                    StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

                // Rows are paired by position, so both queries must return the same dates in the
                // same order; if the geocentric list is shorter, poss[i] throws
                // ArgumentOutOfRangeException.
                int i = 0;
                foreach (var heph in hposs)
                {
                    var pos = poss[i];
                    if (isSiderials)
                        pos.DeltaSid += SidIncr;

                    heph.TimeSid = pos.TimeSid;
                    heph.Sun = pos.Sun;
                    heph.Moon = pos.Moon;
                    heph.DeltaSid = pos.DeltaSid;

                    i++;
                }

                return hposs;
            }
            else
            {
                var poss = astroCon.Query<RealEphemerides>(
                    "SELECT * FROM EphemeridesGeo WHERE " + orderby,
                        StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                // Geocentric rows only need the extra offset in modes 2–4; DeltaSid is not touched
                // otherwise.
                if (isSiderials)
                {
                    foreach (var pos in poss)
                    {
                        pos.DeltaSid += SidIncr;
                    }
                }

                return poss;
            }
        }

        /// <summary>
        /// Same query and pairing as GetRealEphemerides, but rows are mapped to Ephemerides, which
        /// the transit, progression and ingress searches use.
        /// </summary>
        public List<Ephemerides> GetUnrealEphemerides(DateTime dt1, DateTime dt2, bool orderDyDesc = false, bool orEqual = false)
        {
            string eq = orEqual ? "=datetime(?)" : "datetime(?)";
            string orderby = "DateId>=datetime(?) AND DateId<" + eq;
            if (orderDyDesc)
                orderby = "DateId<=datetime(?) AND DateId>" + eq + " ORDER BY DateId DESC";
            var isSiderials = ZodType > 1;

            if (IsHelioCentr)
            {
                var hposs = astroCon.Query<Ephemerides>(
                        "SELECT * FROM EphemeridesHelio WHERE " + orderby,
                        StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

                var poss = astroCon.Query<EphemerideSunMoonSid>(
                    "SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE " + orderby,
                    StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

                int i = 0;
                foreach (var heph in hposs)
                {
                    var pos = poss[i];
                    if (isSiderials)
                        pos.DeltaSid += SidIncr;

                    heph.TimeSid = pos.TimeSid;
                    heph.Sun = pos.Sun;
                    heph.Moon = pos.Moon;
                    heph.DeltaSid = pos.DeltaSid;

                    i++;
                }

                return hposs;
            }
            else
            {
                var poss = astroCon.Query<Ephemerides>(
                    "SELECT * FROM EphemeridesGeo WHERE " + orderby,
                        StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                if (isSiderials)
                {
                    foreach (var pos in poss)
                    {
                        pos.DeltaSid += SidIncr;
                    }
                }

                return poss;
            }
        }

        /// <summary>
        /// Fills the exact dates of aspect rows within ten years either way of dt. There are three
        /// passes: forward for WillBe rows, backward for WasBefore rows plus WillBe rows still not
        /// counted, then forward again for WasBefore rows still not counted.
        /// </summary>
        public void GetAspectDates(IEnumerable<RowAspectInfo> aspRows, DateTime dt)
        {
            // Deferred LINQ: the filter is evaluated again every time it is enumerated.
            IEnumerable<RowAspectInfo> aspRowsWillBe = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WillBe);
            
            DateTime dtStart = dt.Date;
            // Search horizon of ten years ahead; dt_20 marks ten years back.
            DateTime dtEnd = dtStart.AddYears(10);
            DateTime dt_20 = dtStart.AddYears(-10);

            // Forward daily rows; e1 is kept as the start of each consecutive pair.
            IEnumerable<RealEphemerides> poss = GetRealEphemerides(dtStart, dtEnd);
            RealEphemerides e1 = poss.FirstOrDefault();
            // Skip(1) over the list is lazy, so this sequence can be walked again by the third
            // pass.
            poss = poss.Skip(1);
            // Remembered so the third pass can restart from the first forward row.
            RealEphemerides e1Start = e1;
            
            // The time-zone table spans both directions of the search.
            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTimeZoneId(), dt_20, dtEnd);

            // The forward pass runs only if there are WillBe rows and at least one row was
            // returned.
            if (aspRowsWillBe.Any() && e1 != null)
            {
                foreach (RealEphemerides e2 in poss)
                {
                    foreach (RowAspectInfo asr in aspRowsWillBe)
                    {
                        // Rows whose IsNotCounted is false are skipped in every pass.
                        if (!asr.IsNotCounted)
                            continue;

                        // Each body's value at both ends of the day pair is what the exact-aspect
                        // test compares.
                        float valI1E1 = asr.Instance1.Instance.PropertyFunc(e1);
                        float valI2E1 = asr.Instance2.Instance.PropertyFunc(e1);
                        float valI1E2 = asr.Instance1.Instance.PropertyFunc(e2);
                        float valI2E2 = asr.Instance2.Instance.PropertyFunc(e2);

                        // IsMidle says the exact aspect falls between e1 and e2; Part is its
                        // fraction of the day after e1.
                        AspectDelta ad = asr.AspectPart.AspectWork.IsAspectingExactly(valI1E1, valI2E1, valI1E2, valI2E2);
                        if (ad.IsMidle)
                        {
                            // When either body is the Moon, the daily estimate is refined hour by
                            // hour; the Moon's end value comes first, then the other body at both
                            // ends.
                            if (asr.Instance1.Instance.PlanetEnum == Planet.Moon)
                            {
                                GetAspectMoonDate(asr, ad.Part, e1.DateId, dtStart, valI1E2, valI2E1, valI2E2, tzvs);
                            }
                            else if (asr.Instance2.Instance.PlanetEnum == Planet.Moon)
                            {
                                GetAspectMoonDate(asr, ad.Part, e1.DateId, dtStart, valI2E2, valI1E1, valI1E2, tzvs);
                            }
                            else
                            {
                                // For other bodies the linear day fraction is used directly.
                                asr.SetDateWork(e1.DateId.AddDays(ad.Part), tzvs);
                            }
                        }
                    }
                    // Slides the pair one day forward.
                    e1 = e2;
                }
            }

            // Descending rows from the day after dt back to ten years before; e1 is the later day
            // of each pair.
            IEnumerable<RealEphemerides> possBack = GetRealEphemerides(dtStart.AddDays(1), dt_20, true);
            e1 = possBack.FirstOrDefault();
            possBack = possBack.Skip(1);

            // ToList copies the WasBefore rows, so the AddRange below does not change aspRows.
            List<RowAspectInfo> asps = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WasBefore).ToList();
            // Evaluated only here, after the forward pass, so it picks up the WillBe rows that
            // pass left still not counted.
            IEnumerable<RowAspectInfo> aspsNotCounted = aspRowsWillBe.Where(a => a.IsNotCounted);
            if (aspsNotCounted.Any())
                asps.AddRange(aspsNotCounted);

            if (asps.Any() && e1 != null)
            {
                foreach (RealEphemerides e2 in possBack)
                {
                    foreach (RowAspectInfo asr in asps)
                    {
                        if (!asr.IsNotCounted)
                            continue;

                        float valI1E1 = asr.Instance1.Instance.PropertyFunc(e1);
                        float valI2E1 = asr.Instance2.Instance.PropertyFunc(e1);
                        float valI1E2 = asr.Instance1.Instance.PropertyFunc(e2);
                        float valI2E2 = asr.Instance2.Instance.PropertyFunc(e2);

                        AspectDelta ad = asr.AspectPart.AspectWork.IsAspectingExactly(valI1E1, valI2E1, valI1E2, valI2E2);
                        if (ad.IsMidle)
                        {
                            if (asr.Instance1.Instance.PlanetEnum == Planet.Moon)
                            {
                                // Going backward, Part is measured back from the later day, so 1 -
                                // Part re-expresses it from the earlier day e2; for example, Part
                                // 0.25 becomes 0.75 days after e2's midnight.
                                GetAspectMoonDate(asr, 1 - ad.Part, e2.DateId, dtStart, valI1E1, valI2E2, valI2E1, tzvs);
                            }
                            else if (asr.Instance2.Instance.PlanetEnum == Planet.Moon)
                            {
                                GetAspectMoonDate(asr, 1 - ad.Part, e2.DateId, dtStart, valI2E1, valI1E2, valI1E1, tzvs);
                            }
                            else
                            {
                                // The same moment measured back from the later row.
                                asr.SetDateWork(e1.DateId.AddDays(-ad.Part), tzvs);
                            }
                        }
                    }
                    e1 = e2;
                }
            }

            // Third pass: restarts from the first forward row for WasBefore rows that the backward
            // pass did not resolve.
            e1 = e1Start;
            // Deferred filter, so it reflects the rows' state after the backward pass.
            IEnumerable<RowAspectInfo> asps2 = asps
                .Where(a => a.IsNotCounted && a.AspectPart.AspTime == AspectTime.WasBefore);
            
            if (asps2.Any() && e1 != null)
            {
                foreach (RealEphemerides e2 in poss)
                {
                    foreach (RowAspectInfo asr in asps2)
                    {
                        if (!asr.IsNotCounted)
                            continue;
                        
                        float valI1E1 = asr.Instance1.Instance.PropertyFunc(e1);
                        float valI2E1 = asr.Instance2.Instance.PropertyFunc(e1);
                        float valI1E2 = asr.Instance1.Instance.PropertyFunc(e2);
                        float valI2E2 = asr.Instance2.Instance.PropertyFunc(e2);

                        AspectDelta ad = asr.AspectPart.AspectWork.IsAspectingExactly(valI1E1, valI2E1, valI1E2, valI2E2);
                        if (ad.IsMidle)
                        {
                            if (asr.Instance1.Instance.PlanetEnum == Planet.Moon)
                            {
                                GetAspectMoonDate(asr, ad.Part, e1.DateId, dtStart, valI1E2, valI2E1, valI2E2, tzvs);
                            }
                            else if (asr.Instance2.Instance.PlanetEnum == Planet.Moon)
                            {
                                GetAspectMoonDate(asr, ad.Part, e1.DateId, dtStart, valI2E2, valI1E1, valI1E2, tzvs);
                            }
                            else {
                                asr.SetDateWork(e1.DateId.AddDays(ad.Part), tzvs);
                            }
                        }
                    }
                    e1 = e2;
                }
            }
        }

        /// <summary>
        /// Refines a Moon aspect within one day using the hourly table and records each hit through
        /// SetDateWork; when the day's MoonValues row is missing, nothing is recorded.
        /// </summary>
        public void GetAspectMoonDate(RowAspectInfo aspRow, double part, DateTime dtAsp, DateTime dtStart,
                           float valMoon2, float valPlan1, float valPlan2, List<TimeZoneValues> tzvs)
        {
            // The hourly row for the aspect day; its DateId is expected at midnight.
            MoonValues moonHors1 = moonCon.Query<MoonValues>("SELECT * FROM MoonValues WHERE DateId=datetime(?)",
                StaticAstroData.ToDateSqlite(dtAsp)).FirstOrDefault();

            if (moonHors1 != null)
            {
                // Hourly Moon values for the day, with valMoon2 supplied as the end-of-day value.
                float[] mhs2 = moonHors1.GetMoonHours(valMoon2);
                // A MoonValues built from the other body's two daily values gives it matching
                // hourly steps.
                MoonValues moonHors22 = new MoonValues(valPlan1, valPlan2);
                float[] mhs22 = moonHors22.GetMoonHours(valPlan2);
                
                // Starting hour of the daily estimate; for example, part 0.5 gives hour 12.
                int mpth = (int) Math.Floor(24 * part);
                // The window starts one hour earlier, but never below hour 0.
                int d1 = mpth > 0 ? mpth - 1 : mpth;
                // The end is pushed one hour later and then one more if still under 24. For
                // example, part 0.5 checks hours 11, 12 and 13; part 0.99 checks 22 and 23; part 0
                // checks 0 and 1.
                int d2 = mpth < 24 ? mpth + 1 : mpth;
                if (d2 < 24) { d2++; }

                // Compares hour i with hour i+1, so the arrays must hold entries 0 through 24.
                for (int i = d1; i < d2; i++)
                {
                    AspectDelta ad = aspRow.AspectPart.AspectWork.IsAspectingExactly(mhs2[i], mhs22[i], mhs2[i + 1], mhs22[i + 1]);
                    if (ad.IsMidle)
                    {
                        // Every hour that matches records a date, so a later hit in the window
                        // overwrites an earlier one.
                        aspRow.SetDateWork(dtAsp.AddHours(i + ad.Part), tzvs);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the orb period (entry and exit dates) around each row's AspectGmtDate, searching
        /// up to five years on either side, and stores it through SetPeriodDateWork.
        /// </summary>
        public void GetAspectOrbDates(IEnumerable<RowAspectInfo> aspRows, DateTime date)
        {
            DateTime dtStart = date.Date;
            // The bounds are taken from date with its time of day, not from dtStart.
            DateTime dtEnd = date.AddYears(15);
            DateTime dt_20 = date.AddYears(-15);

            // One time-zone table spans ±15 years, which covers every five-year search below.
            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTimeZoneId(), dt_20, dtEnd);

            // Each row is handled on its own; rows whose aspect day is today get a finer first
            // check.
            foreach (RowAspectInfo asr in aspRows)
            {
                DateTime dtOrb = asr.AspectGmtDate.Date;

                // When the aspect falls on the current day, that day alone is checked first, with
                // an inclusive end so the next midnight row is included.
                if (dtOrb == dtStart)
                {
                    DateTime aspDts = dtStart;
                    DateTime aspDte = dtOrb.AddDays(1);

                    IEnumerable<RealEphemerides> rEphems0 = GetRealEphemerides(aspDts, aspDte, false, true);

                    // IsOk says an orb boundary was found; Date2 stays MinValue when only one
                    // boundary lies in the rows given.
                    AspectDeltaOrb dadt = asr.AspectPart.AspectWork.IsAspectingByOrb(rEphems0, asr.Instance1.Instance, asr.Instance2.Instance);
                    if (dadt.IsOk)
                    {
                        if (dadt.Date2 == DateTime.MinValue)
                        {
                            // A single boundary before the exact moment is the start of the orb,
                            // so the end is searched for up to five years forward; otherwise it is
                            // the end, and the start is searched for backward.
                            if (dadt.Date1 < asr.AspectGmtDate)
                            {
                                DateTime dts = aspDte.AddYears(5);
                                IEnumerable<RealEphemerides> rEphems = GetRealEphemerides(aspDte, dts);

                                AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb(rEphems, asr.Instance1.Instance, asr.Instance2.Instance);

                                // The first argument supplies the earlier side of the period and
                                // the second the later side.
                                asr.SetPeriodDateWork(dadt, dadt2, tzvs);
                            }
                            else
                            {
                                DateTime dte = aspDts.AddYears(-5);
                                IEnumerable<RealEphemerides> rEphems = GetRealEphemerides(aspDts, dte, true);

                                AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb(rEphems, asr.Instance1.Instance, asr.Instance2.Instance);

                                asr.SetPeriodDateWork(dadt2, dadt, tzvs);
                            }
                        }
                        else
                        {
                            // Both boundaries fall on the same day, so one result provides both.
                            asr.SetPeriodDateWork(dadt, dadt, tzvs);
                        }

                        // The period is set, so the forward fallback below is skipped.
                        continue;
                    }
                    else
                    {
                        // No boundary on the day itself: look forward five years for the exit, and
                        // only if one is found, look back five years for the entry.
                        DateTime dts1 = aspDte.AddYears(5);
                        IEnumerable<RealEphemerides> rEphems1 = GetRealEphemerides(aspDte, dts1);

                        AspectDeltaOrb dadt1 = asr.AspectPart.AspectWork.IsAspectingByOrb(rEphems1, asr.Instance1.Instance, asr.Instance2.Instance);

                        if (dadt1.IsOk)
                        {
                            DateTime dte1 = aspDts.AddYears(-5);
                            IEnumerable<RealEphemerides> rEphems2 = GetRealEphemerides(aspDts, dte1, true);

                            AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb(rEphems2, asr.Instance1.Instance, asr.Instance2.Instance);

                            asr.SetPeriodDateWork(dadt1, dadt2, tzvs);
                        }
                        else
                        {
                            // The forward result is used for both sides, whether or not it found
                            // anything.
                            asr.SetPeriodDateWork(dadt1, dadt1, tzvs);
                        }
                    }
                }
                else
                {
                    // Other days: search forward five years from the aspect date; when nothing is
                    // found, the row gets no period.
                    DateTime aspDte = dtOrb.AddYears(5);
                    IEnumerable<RealEphemerides> rEphems0 = GetRealEphemerides(dtOrb, aspDte);

                    AspectDeltaOrb dadt = asr.AspectPart.AspectWork.IsAspectingByOrb(rEphems0, asr.Instance1.Instance, asr.Instance2.Instance);

                    if (dadt.IsOk)
                    {
                        if (dadt.Date2 == DateTime.MinValue)
                        {
                            DateTime dte = dtOrb.AddYears(-5);
                            // The descending search starts one day later when the found boundary
                            // lies after dtOrb, so the backward scan also covers dtOrb's own pair.
                            DateTime aspDts = dtOrb < dadt.Date1.Date ? dtOrb.AddDays(1) : dtOrb;

                            IEnumerable<RealEphemerides> rEphems = GetRealEphemerides(aspDts, dte, true);

                            AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb(rEphems, asr.Instance1.Instance, asr.Instance2.Instance);

                            asr.SetPeriodDateWork(dadt, dadt2, tzvs);
                        }
                        else
                        {
                            asr.SetPeriodDateWork(dadt, dadt, tzvs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of GetAspectDates for rows with one fixed side: a natal value or a house
        /// value is compared against a moving body read from the transit rows.
        /// </summary>
        public void GetAspectDates2(IEnumerable<RowAspectInfo> aspRows, DateTime dt)
        {
            IEnumerable<RowAspectInfo> aspRowsWillBe = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WillBe);

            DateTime dtStart = dt.Date;
            DateTime dtEnd = dtStart.AddYears(10);
            DateTime dt_20 = dtStart.AddYears(-10);

            // Transit rows without any Moon refinement applied; the hourly Moon is brought in
            // later only for Moon hits.
            IEnumerable<Ephemerides> poss = GetUnrealEphemerides(dtStart, dtEnd);
            Ephemerides e1 = poss.FirstOrDefault();
            poss = poss.Skip(1);
            Ephemerides e1Start = e1;

            // Uses the transit time zone, unlike GetAspectDates, which uses the chart's own time
            // zone.
            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt_20, dtEnd);

            if (aspRowsWillBe.Any() && e1 != null)
            {
                foreach (Ephemerides e2 in poss)
                {
                    foreach (RowAspectInfo asr in aspRowsWillBe)
                    {
                        if (!asr.IsNotCounted)
                            continue;

                        SkyInstanceNameValue inst;
                        double valI1;

                        // With no Instance2 the row is a body against a house: Instance1 moves and
                        // HouseValue is the fixed side. Otherwise Instance2 moves against
                        // Instance1's natal value.
                        if (asr.Instance2 == null)
                        {
                            inst = asr.Instance1;
                            valI1 = asr.HouseValue;
                        }
                        else
                        {
                            inst = asr.Instance2;
                            valI1 = asr.Instance1.Value;
                        }

                        float valI2E1 = inst.Instance.PropertyFunc(e1);
                        float valI2E2 = inst.Instance.PropertyFunc(e2);

                        // The three-value form compares a fixed point with one body's start and
                        // end values.
                        AspectDelta ad = asr.AspectPart.AspectWork.IsAspectingExactly(valI1, valI2E1, valI2E2);
                        if (ad.IsMidle)
                        {
                            if (inst.Instance.PlanetEnum == Planet.Moon)
                            {
                                // Moon hits are refined with the table row of e1's date.
                                GetAspectMoonDate(asr, ad.Part, dtStart, e1, e2, valI1, tzvs);
                            }
                            else
                            {
                                asr.SetDateWork(e1.DateId.AddDays(ad.Part), tzvs);
                            }
                        }
                    }
                    e1 = e2;
                }
            }

            // Backward pass over descending rows; the same deferred-filter order as in
            // GetAspectDates applies.
            IEnumerable<Ephemerides> possBack = GetUnrealEphemerides(dtStart.AddDays(1), dt_20, true);
            e1 = possBack.FirstOrDefault();
            possBack = possBack.Skip(1);

            List<RowAspectInfo> asps = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WasBefore).ToList();
            IEnumerable<RowAspectInfo> aspsNotCounted = aspRowsWillBe.Where(a => a.IsNotCounted);
            if (aspsNotCounted.Any())
                asps.AddRange(aspsNotCounted);

            if (asps.Any() && e1 != null)
            {
                foreach (Ephemerides e2 in possBack)
                {
                    foreach (RowAspectInfo asr in asps)
                    {
                        if (!asr.IsNotCounted)
                            continue;

                        SkyInstanceNameValue inst;
                        double valI1;

                        if (asr.Instance2 == null)
                        {
                            inst = asr.Instance1;
                            valI1 = asr.HouseValue;
                        }
                        else
                        {
                            inst = asr.Instance2;
                            valI1 = asr.Instance1.Value;
                        }

                        float valI2E1 = inst.Instance.PropertyFunc(e1);
                        float valI2E2 = inst.Instance.PropertyFunc(e2);

                        AspectDelta ad = asr.AspectPart.AspectWork.IsAspectingExactly(valI1, valI2E1, valI2E2);
                        if (ad.IsMidle)
                        {
                            if (inst.Instance.PlanetEnum == Planet.Moon)
                            {
                                // Rows are swapped so the refinement is anchored on the earlier
                                // day, and the fraction is converted with 1 - Part.
                                GetAspectMoonDate(asr, 1 - ad.Part, dtStart, e2, e1, valI1, tzvs);
                            }
                            else
                            {
                                // The same moment measured back from the later row.
                                asr.SetDateWork(e1.DateId.AddDays(-ad.Part), tzvs);
                            }
                        }
                    }
                    e1 = e2;
                }
            }
            
            // Third pass over the forward rows for WasBefore rows still not counted after the
            // backward pass.
            e1 = e1Start;
            IEnumerable<RowAspectInfo> asps2 = asps
                .Where(a => a.IsNotCounted && a.AspectPart.AspTime == AspectTime.WasBefore);
            
            if (asps2.Any() && e1 != null)
            {
                foreach (Ephemerides e2 in poss)
                {
                    foreach (RowAspectInfo asr in asps2)
                    {
                        if (!asr.IsNotCounted)
                            continue;

                        SkyInstanceNameValue inst;
                        double valI1;

                        if (asr.Instance2 == null)
                        {
                            inst = asr.Instance1;
                            valI1 = asr.HouseValue;
                        }
                        else
                        {
                            inst = asr.Instance2;
                            valI1 = asr.Instance1.Value;
                        }

                        float valI2E1 = inst.Instance.PropertyFunc(e1);
                        float valI2E2 = inst.Instance.PropertyFunc(e2);

                        AspectDelta ad = asr.AspectPart.AspectWork.IsAspectingExactly(valI1, valI2E1, valI2E2);
                        if (ad.IsMidle)
                        {
                            if (inst.Instance.PlanetEnum == Planet.Moon)
                            {
                                GetAspectMoonDate(asr, ad.Part, dtStart, e1, e2, valI1, tzvs);
                            }
                            else
                            {
                                asr.SetDateWork(e1.DateId.AddDays(ad.Part), tzvs);
                            }
                        }
                    }
                    e1 = e2;
                }
            }
        }

        /// <summary>
        /// Hourly refinement for a moving Moon against a fixed value, anchored on pos1's day; no
        /// hit and no table row both leave the row unchanged.
        /// </summary>
        public void GetAspectMoonDate(RowAspectInfo aspRow, double part, DateTime dtStart, Ephemerides pos1, Ephemerides pos2,
                           double valPlanet, List<TimeZoneValues> tzvs)
        {
            // Hourly Moon row for the pair's first day.
            MoonValues moonHors1 = moonCon.Query<MoonValues>("SELECT * FROM MoonValues WHERE DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(pos1.DateId)).FirstOrDefault();

            if (moonHors1 != null)
            {
                // The hourly table is tropical, so it is shifted with the day's DeltaSid to match
                // sidereal daily values.
                if(ZodType > 0)
                    moonHors1.SetZodiac(pos1.DeltaSid);

                // pos2.Moon supplies the end value for hour 24.
                float[] mhs2 = moonHors1.GetMoonHours(pos2.Moon);
                
                // Same three-hour window as the other refinements; for example, part 0.2 gives
                // hour 4, which checks hours 3, 4 and 5.
                int mpth = (int)Math.Floor(24 * part);
                int d1 = mpth > 0 ? mpth - 1 : mpth;
                int d2 = mpth < 24 ? mpth + 1 : mpth;
                if (d2 < 24) { d2++; }

                for (int i = d1; i < d2; i++)
                {
                    AspectDelta ad = aspRow.AspectPart.AspectWork.IsAspectingExactly(valPlanet, mhs2[i], mhs2[i + 1]);
                    if (ad.IsMidle)
                    {
                        // Every matching hour records a date, so the last hit in the window is the
                        // one that stays.
                        aspRow.SetDateWork(pos1.DateId.AddHours(i + ad.Part), tzvs);
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of GetAspectOrbDates for rows with one fixed side; the period search and
        /// branch logic are the same, with IsAspectingByOrb2 given the moving instance, a planet
        /// and the fixed value.
        /// </summary>
        public void GetAspectOrbDates2(IEnumerable<RowAspectInfo> aspRows, DateTime date)
        {
            DateTime dtStart = date.Date;
            DateTime dtEnd = date.AddYears(15);
            DateTime dt_20 = date.AddYears(-15);

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt_20, dtEnd);

            foreach (RowAspectInfo asr in aspRows)
            {
                DateTime dtOrb = asr.AspectGmtDate.Date;

                if (dtOrb == dtStart)
                {
                    DateTime aspDts = dtStart;
                    DateTime aspDte = dtOrb.AddDays(1);
                    
                    SkyInstanceNameValue instI2;
                    float valaI1;
                    Planet planetI1;
                    
                    // For a body-to-house row the planet passed along is the moving body's own;
                    // otherwise it is the natal body's.
                    if (asr.Instance2 == null)
                    {
                        instI2 = asr.Instance1;
                        valaI1 = (float)asr.HouseValue;
                        planetI1 = instI2.Instance.PlanetEnum;
                    }
                    else
                    {
                        instI2 = asr.Instance2;
                        valaI1 = asr.Instance1.Value;
                        planetI1 = asr.Instance1.Instance.PlanetEnum;
                    }

                    // Inclusive one-day range, so the next midnight row is part of the same-day
                    // check.
                    IEnumerable<Ephemerides> rEphems0 = GetUnrealEphemerides(aspDts, aspDte, false, true);
                    // Each IsAspectingByOrb2 call gets the same moving instance, planet and fixed
                    // value.
                    AspectDeltaOrb dadt = asr.AspectPart.AspectWork.IsAspectingByOrb2(rEphems0, instI2.Instance, planetI1, valaI1);
                    
                    if (dadt.IsOk)
                    {
                        if (dadt.Date2 == DateTime.MinValue)
                        {
                            // A single boundary before the exact moment is taken as the orb's
                            // start, so the search goes forward for the end.
                            if (dadt.Date1 < asr.AspectGmtDate)
                            {
                                DateTime dts = aspDte.AddYears(5);
                                IEnumerable<Ephemerides> rEphems = GetUnrealEphemerides(aspDte, dts);

                                AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb2(rEphems, instI2.Instance, planetI1, valaI1);

                                asr.SetPeriodDateWork(dadt, dadt2, tzvs);
                            }
                            else
                            {
                                DateTime dte = aspDts.AddYears(-5);
                                IEnumerable<Ephemerides> rEphems = GetUnrealEphemerides(aspDts, dte, true);

                                AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb2(rEphems, instI2.Instance, planetI1, valaI1);

                                asr.SetPeriodDateWork(dadt2, dadt, tzvs);
                            }
                        }
                        else
                        {
                            asr.SetPeriodDateWork(dadt, dadt, tzvs);
                        }

                        // Skips the five-year fallback once the period is set.
                        continue;
                    }
                    else
                    {
                        // Nothing on the day: search forward five years first, then backward only
                        // if the forward search succeeds.
                        DateTime dte1 = aspDte.AddYears(5);
                        IEnumerable<Ephemerides> rEphems1 = GetUnrealEphemerides(aspDte, dte1);
                        AspectDeltaOrb dadt1 = asr.AspectPart.AspectWork.IsAspectingByOrb2(rEphems1, instI2.Instance, planetI1, valaI1);

                        if (dadt1.IsOk)
                        {
                            DateTime dte2 = aspDts.AddYears(-5);
                            IEnumerable<Ephemerides> rEphems2 = GetUnrealEphemerides(aspDts, dte2, true);

                            AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb2(rEphems2, instI2.Instance, planetI1, valaI1);

                            asr.SetPeriodDateWork(dadt1, dadt2, tzvs);
                        }
                        else
                        {
                            asr.SetPeriodDateWork(dadt1, dadt1, tzvs);
                        }
                    }
                }
                else
                {
                    SkyInstanceNameValue instI2;
                    float valaI1;
                    Planet planetI1;

                    if (asr.Instance2 == null)
                    {
                        instI2 = asr.Instance1;
                        valaI1 = (float)asr.HouseValue;
                        planetI1 = instI2.Instance.PlanetEnum;
                    }
                    else
                    {
                        instI2 = asr.Instance2;
                        valaI1 = asr.Instance1.Value;
                        planetI1 = asr.Instance1.Instance.PlanetEnum;
                    }

                    // Other dates: a forward five-year search from the aspect's day; when nothing
                    // is found, no period is set.
                    DateTime aspDte = dtOrb.AddYears(5);
                    IEnumerable<Ephemerides> rEphems0 = GetUnrealEphemerides(dtOrb, aspDte);
                    AspectDeltaOrb dadt = asr.AspectPart.AspectWork.IsAspectingByOrb2(rEphems0, instI2.Instance, planetI1, valaI1);

                    if (dadt.IsOk)
                    {
                        if (dadt.Date2 == DateTime.MinValue)
                        {
                            DateTime dte = dtOrb.AddYears(-5);
                            // Same one-day shift of the backward start as in GetAspectOrbDates.
                            DateTime aspDts = dtOrb < dadt.Date1.Date ? dtOrb.AddDays(1) : dtOrb;

                            IEnumerable<Ephemerides> rEphems = GetUnrealEphemerides(aspDts, dte, true);

                            AspectDeltaOrb dadt2 = asr.AspectPart.AspectWork.IsAspectingByOrb2(rEphems, instI2.Instance, planetI1, valaI1);

                            asr.SetPeriodDateWork(dadt, dadt2, tzvs);
                        }
                        else
                        {
                            asr.SetPeriodDateWork(dadt, dadt, tzvs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields every exact aspect between pairs of PlanetFullUse0 bodies over the year
        /// starting today (GMT); the queries run on the first MoveNext, not at the call.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkCalendar()
        {
            // Materialised, so the bodies can be addressed by index for pairing.
            List<SkyInstance> planets = SkyInstance.PlanetFullUse0.ToList();
            IEnumerable<Aspect> asps = Aspect.ListActiveAspects;

            DateTime dtStart = StaticAstroData.CurrentDateTime;
            dtStart = dtStart.AddHours(-StaticAstroData.CurrentGmt);
            DateTime dt1 = dtStart.Date;
            DateTime dt2 = dt1.AddYears(1);

            // Rows run from today's GMT date up to, but not including, the same date next year.
            List<RealEphemerides> poss = GetRealEphemerides(dt1, dt2);
            RealEphemerides pos0 = null;
            // One hourly row per day, indexed by n in step with the ephemeris pairs.
            List<MoonValues> listMoonHours = GetMoonHours(dt1, dt2);

            // n counts completed day pairs, so listMoonHours[n] is the row of the pair's first day
            // (pos0).
            int n = 0;
            foreach (RealEphemerides pos in poss)
            {
                if (pos0 != null)
                {
                    // Together with j > i below, each unordered pair of bodies is tested once.
                    for (int i = 0; i < planets.Count - 1; i++)
                    {
                        SkyInstance pl1 = planets[i];
                        float angle0 = pl1.PropertyFunc(pos0);
                        float angle = pl1.PropertyFunc(pos);

                        for (int j = i + 1; j < planets.Count; j++)
                        {
                            SkyInstance pl2 = planets[j];

                            // Every active aspect is checked for the pair on each day.
                            foreach (Aspect asp in asps)
                            {
                                float angle0P2 = pl2.PropertyFunc(pos0);
                                float angleP2 = pl2.PropertyFunc(pos);
                                // The four-value form tests the change in separation of two moving
                                // bodies across the day.
                                AspectDelta aspDelt = asp.IsAspectingExactly(angle0, angle0P2, angle, angleP2);
                                if (aspDelt.IsMidle)
                                {
                                    // A Moon aspect gets an hour-level time from the day's hourly
                                    // row; other aspects use the linear fraction.
                                    if (pl1.PlanetEnum == Planet.Moon)
                                    {
                                        yield return new AspectDual(pl1, pl2, asp, 
                                            GetAspectMoonDate(listMoonHours[n], asp, aspDelt.Part, angle, angle0P2, angleP2));
                                    }
                                    else if (pl2.PlanetEnum == Planet.Moon)
                                    {
                                        yield return new AspectDual(pl1, pl2, asp,
                                            GetAspectMoonDate(listMoonHours[n], asp, aspDelt.Part, angleP2, angle0, angle));
                                    }
                                    else
                                    {
                                        yield return new AspectDual(pl1, pl2, asp,
                                            pos0.DateId.AddDays(aspDelt.Part));
                                    }
                                }
                            }
                        }
                    }
                    // Advances only after a full pair, keeping the Moon row aligned with pos0.
                    n++;
                }
                // The first row only seeds pos0, so no aspects come from it alone.
                pos0 = pos;
            }
        }

        /// <summary>
        /// Hour-level time for a Moon aspect to a moving body within one day, using a preloaded
        /// hourly row.
        /// </summary>
        public DateTime GetAspectMoonDate(MoonValues moonHours,
            Aspect aspect, double part, float valMoon2, float valPlan1, float valPlan2)
        {
            // Hourly Moon values, with valMoon2 as the end-of-day value.
            float[] mhs2 = moonHours.GetMoonHours(valMoon2);
            // Gives the other body hourly steps from its two daily values.
            MoonValues moonHors22 = new MoonValues(valPlan1, valPlan2);
            float[] mhs22 = moonHors22.GetMoonHours(valPlan2);

            // Same clamped three-hour window as the other Moon refinements, centred on the daily
            // estimate.
            int mpth = (int)Math.Floor(24 * part);
            int d1 = mpth > 0 ? mpth - 1 : mpth;
            int d2 = mpth < 24 ? mpth + 1 : mpth;
            if (d2 < 24) { d2++; }

            for (int i = d1; i < d2; i++)
            {
                // Tests the two bodies' separation from hour i to hour i+1.
                AspectDelta ad = aspect.IsAspectingExactly(mhs2[i], mhs22[i], mhs2[i + 1], mhs22[i + 1]);
                if (ad.IsMidle)
                {
                    // The first matching hour wins.
                    return moonHours.DateId.AddHours(i + ad.Part);
                }
            }
            
            // Without a match the result is midnight of the table row, not the daily estimate.
            return moonHours.DateId;
        }

        /// <summary>
        /// Lazily yields transit aspects over the next year: transit bodies against natal bodies,
        /// natal cusps, and the Asc/Dsc and MC/IC axes when the house system does not already place
        /// them on cusps 1 and 10.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkTranzit()
        {
            IEnumerable<SkyInstance> planetSettings = SkyInstance.PlanetFullUse1;
            // Natal values that the transit bodies are compared against.
            IEnumerable<SkyInstanceNameValue> natalInfo = SkyInstanceNameValue.ListInstance
                .Where(s => s.Instance.IsFullUse0);

            // Natal house cusps keyed by HouseSetting; the first entry is treated as the first
            // cusp below.
            Dictionary<HouseSetting, double> homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            IEnumerable<Aspect> asps = Aspect.ListActiveAspects;
            // Extra cusp aspects also drop entries that have a non-empty Symvol.
            IEnumerable<Aspect> aspsNo0180 = asps.Where(a => a.Type != AspectType.Asp0 && a.Type != AspectType.Asp180
                                                        && string.IsNullOrEmpty(a.Symvol));
            // The first two entries of Aspect.ListAspect are used for the cusp and axis contacts.
            Aspect asp0 = Aspect.ListAspect[0];
            Aspect asp180 = Aspect.ListAspect[1];

            DateTime dtStart = StaticAstroData.CurrentDateTime;
            dtStart = dtStart.AddHours(-StaticAstroData.CurrentGmt);
            DateTime dt1 = dtStart.Date;
            DateTime dt2 = dt1.AddYears(1);

            // Transit rows from today's GMT date for one year, with sidereal offsets applied.
            List<Ephemerides> poss = GetUnrealEphemerides(dt1, dt2);
            Ephemerides pos0 = null;
            List<MoonValues> listMoonHours = GetMoonHours(dt1, dt2);

            int n = 0;
            foreach (Ephemerides pos in poss)
            {
                if (pos0 != null)
                {
                    // The day's hourly row is shifted into the sidereal zodiac in place; each row
                    // is used for one pair only, so the shift is applied once.
                    MoonValues moonHours = listMoonHours[n];
                    if(ZodType > 0)
                        moonHours.SetZodiac(pos0.DeltaSid);

                    foreach (SkyInstance planetSetting in planetSettings)
                    {
                        float angle0 = planetSetting.PropertyFunc(pos0);
                        float angle = planetSetting.PropertyFunc(pos);

                        // Each transit body is compared with every natal body under every active
                        // aspect.
                        foreach (SkyInstanceNameValue natalPlanet in natalInfo)
                        {
                            foreach (Aspect asp in asps)
                            {
                                // The natal value is fixed, so the three-value test is used.
                                AspectDelta aspDelt = asp.IsAspectingExactly(natalPlanet.Value, angle0, angle);
                                if (aspDelt.IsMidle)
                                {
                                    if (planetSetting.PlanetEnum == Planet.Moon)
                                    {
                                        yield return new AspectDual(natalPlanet, planetSetting, asp,
                                                GetAspectMoonDate(moonHours, asp, aspDelt.Part, angle, natalPlanet.Value));
                                    }
                                    else
                                    {
                                        yield return new AspectDual(natalPlanet, planetSetting, asp,
                                            pos0.DateId.AddDays(aspDelt.Part));
                                    }
                                }
                            }
                        }

                        // Cusps get only the conjunction-style contact from the first list entry.
                        foreach (KeyValuePair<HouseSetting, double> natalHome in homesNatal)
                        {
                            AspectDelta aspDelt = asp0.IsAspectingExactly(natalHome.Value, angle0, angle);
                            if (aspDelt.IsMidle)
                            {
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    yield return new AspectDual(natalHome.Key, planetSetting, asp0,
                                            GetAspectMoonDate(moonHours, asp0, aspDelt.Part, angle, natalHome.Value));
                                }
                                else
                                {
                                    yield return new AspectDual(natalHome.Key, planetSetting, asp0,
                                        pos0.DateId.AddDays(aspDelt.Part));
                                }
                            }
                        }

                        // дополнительные аспекты на куспиды
                        if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                        {
                            // Extra aspects go only to the first cusp in the dictionary.
                            KeyValuePair<HouseSetting, double> natalHome1 = homesNatal.ElementAt(0);
                            foreach (Aspect asp in aspsNo0180)
                            {
                                AspectDelta aspDelt = asp.IsAspectingExactly(natalHome1.Value, angle0, angle);
                                if (aspDelt.IsMidle)
                                {
                                    if (planetSetting.PlanetEnum == Planet.Moon)
                                    {
                                        yield return new AspectDual(natalHome1.Key, planetSetting, asp,
                                                GetAspectMoonDate(moonHours, asp, aspDelt.Part, angle, natalHome1.Value));
                                    }
                                    else
                                    {
                                        yield return new AspectDual(natalHome1.Key, planetSetting, asp,
                                            pos0.DateId.AddDays(aspDelt.Part));
                                    }
                                }
                            }
                        }

                        // from my calc or house system
                        if (!StaticAstroData.Hb.IsAscIsOne)
                        {
                            // The Ascendant is checked separately only when the house system does
                            // not already have it as cusp 1.
                            AspectDelta aspDeltAsc = asp0.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                            if (aspDeltAsc.IsMidle)
                            {
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    yield return new AspectDual(House.Asc, planetSetting, asp0,
                                            GetAspectMoonDate(moonHours, asp0, aspDeltAsc.Part, angle, StaticAstroData.Hb.HousesGroup.Asc));
                                }
                                else
                                {
                                    yield return new AspectDual(House.Asc, planetSetting, asp0,
                                                pos0.DateId.AddDays(aspDeltAsc.Part));
                                }
                            }

                            // The Descendant contact is the second list entry applied against the
                            // Ascendant's degree.
                            AspectDelta aspDeltDsc = asp180.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                            if (aspDeltDsc.IsMidle)
                            {
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    yield return new AspectDual(House.Dsc, planetSetting, asp0,
                                            GetAspectMoonDate(moonHours, asp180, aspDeltDsc.Part, angle, StaticAstroData.Hb.HousesGroup.Asc));
                                }
                                else
                                {
                                    yield return new AspectDual(House.Dsc, planetSetting, asp0,
                                        pos0.DateId.AddDays(aspDeltDsc.Part));
                                }
                            }

                            // дополнительные аспекты на куспиды
                            if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                            {
                                foreach (Aspect asp in aspsNo0180)
                                {
                                    aspDeltAsc = asp.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                                    if (aspDeltAsc.IsMidle)
                                    {
                                        if (planetSetting.PlanetEnum == Planet.Moon)
                                        {
                                            yield return new AspectDual(House.Asc, planetSetting, asp,
                                                    GetAspectMoonDate(moonHours, asp, aspDeltAsc.Part, angle, StaticAstroData.Hb.HousesGroup.Asc));
                                        }
                                        else
                                        {
                                            yield return new AspectDual(House.Asc, planetSetting, asp,
                                                pos0.DateId.AddDays(aspDeltAsc.Part));
                                        }
                                    }
                                }
                            }
                        }
                        // The MC and IC are checked separately only when the house system does not
                        // already have the MC as cusp 10.
                        if (!StaticAstroData.Hb.IsMcIsTen)
                        {
                            AspectDelta aspDeltMc = asp0.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Mc, angle0, angle);
                            if (aspDeltMc.IsMidle)
                            {
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    yield return new AspectDual(House.Mc, planetSetting, asp0,
                                            GetAspectMoonDate(moonHours, asp0, aspDeltMc.Part, angle, StaticAstroData.Hb.HousesGroup.Mc));
                                }
                                else
                                {
                                    yield return new AspectDual(House.Mc, planetSetting, asp0,
                                                pos0.DateId.AddDays(aspDeltMc.Part));
                                }
                            }

                            AspectDelta aspDeltIc = asp180.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Mc, angle0, angle);
                            if (aspDeltIc.IsMidle)
                            {
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    yield return new AspectDual(House.Ic, planetSetting, asp0,
                                            GetAspectMoonDate(moonHours, asp180, aspDeltIc.Part, angle, StaticAstroData.Hb.HousesGroup.Mc));
                                }
                                else
                                {
                                    yield return new AspectDual(House.Ic, planetSetting, asp0,
                                        pos0.DateId.AddDays(aspDeltIc.Part));
                                }
                            }
                        }
                    }
                    n++;
                }
                pos0 = pos;
            }
        }
        
        /// <summary>
        /// Hour-level time for a Moon aspect to a fixed degree within one day.
        /// </summary>
        public DateTime GetAspectMoonDate(MoonValues moonHours,
            Aspect aspect, double part, float valMoon2, double valObj)
        {
            // valMoon2 is the Moon's end-of-day value, so the hourly array covers the whole day.
            float[] mhs2 = moonHours.GetMoonHours(valMoon2);

            // Same clamped window around hour floor(24 × part).
            int mpth = (int)Math.Floor(24 * part);
            int d1 = mpth > 0 ? mpth - 1 : mpth;
            int d2 = mpth < 24 ? mpth + 1 : mpth;
            if (d2 < 24) { d2++; }

            for (int i = d1; i < d2; i++)
            {
                // The fixed point is tested against the Moon's move from hour i to hour i+1.
                AspectDelta ad = aspect.IsAspectingExactly(valObj, mhs2[i], mhs2[i + 1]);
                if (ad.IsMidle)
                {
                    return moonHours.DateId.AddHours(i + ad.Part);
                }
            }

            // Without a match the result is midnight of the row's day.
            return moonHours.DateId;
        }

        /// <summary>
        /// Lazily yields secondary-progression aspects: each day of ephemeris after birth stands
        /// for one year of life, and only aspects dated after now are yielded.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkProgresses()
        {
            DateTime dtStart = StaticAstroData.CurrentDateTime;
            dtStart = dtStart.AddHours(-StaticAstroData.CurrentGmt);

            IEnumerable<SkyInstance> planetSettings = SkyInstance.PlanetFullUse1;
            IEnumerable<SkyInstanceNameValue> natalInfo = SkyInstanceNameValue.ListInstance
                .Where(s => s.Instance.IsFullUse0);

            Dictionary<HouseSetting, double> homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            IEnumerable<Aspect> asps = Aspect.ListActiveAspects;
            IEnumerable<Aspect> aspsNo0180 = asps.Where(a => a.Type != AspectType.Asp0 && a.Type != AspectType.Asp180
                                                        && string.IsNullOrEmpty(a.Symvol));
            Aspect asp0 = Aspect.ListAspect[0];
            Aspect asp180 = Aspect.ListAspect[1];

            DateTime dtBirth = StaticAstroData.PeopleBirthday;
            dtBirth = dtBirth.AddHours(-StaticAstroData.PeopleGmt);
            // The progression window starts at Eph2's date and covers 11 days, that is, about 11
            // years of life.
            DateTime dtNow = StaticAstroData.Eph2.DateId.Date; 
            // End of the 11-day window.
            DateTime dt2 = dtNow.AddDays(11);

            // Rows for the window; their pairs are scanned for exact contacts, which are then
            // scaled into calendar dates.
            List<Ephemerides> poss = GetUnrealEphemerides(dtNow, dt2);
            Ephemerides pos0 = null;
            // One hourly row per day of the window, aligned with the ephemeris pairs by n.
            List<MoonValues> listMoonHours = GetMoonHours(dtNow, dt2);

            int n = 0;
            foreach (Ephemerides pos in poss)
            {
                if (pos0 != null)
                {
                    MoonValues moonHours = listMoonHours[n];
                    if(ZodType > 0)
                        moonHours.SetZodiac(pos0.DeltaSid);

                    foreach (SkyInstance planetSetting in planetSettings)
                    {
                        float angle0 = planetSetting.PropertyFunc(pos0);
                        float angle = planetSetting.PropertyFunc(pos);

                        foreach (SkyInstanceNameValue natalPlanet in natalInfo)
                        {
                            foreach (Aspect asp in asps)
                            {
                                AspectDelta aspDelt = asp.IsAspectingExactly(natalPlanet.Value, angle0, angle);
                                if (aspDelt.IsMidle)
                                {
                                    // Day fraction of the hit, later converted to a year offset.
                                    double part = aspDelt.Part;
                                    if (planetSetting.PlanetEnum == Planet.Moon)
                                    {
                                        // For the Moon the fraction is refined to the hour, using
                                        // the end-of-day Moon from pos.
                                        part = GetAspectMoonPart(aspDelt, moonHours, asp, part, pos.Moon, natalPlanet.Value);
                                    }

                                    // Moves the ephemeris moment onto the calendar.
                                    DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                    // Hits that map to a date before now are dropped.
                                    if (dtOrb > dtStart)
                                        yield return new AspectDual(natalPlanet, planetSetting, asp, dtOrb);
                                }
                            }
                        }

                        foreach (KeyValuePair<HouseSetting, double> natalHome in homesNatal)
                        {
                            AspectDelta aspDelt = asp0.IsAspectingExactly(natalHome.Value, angle0, angle);
                            if (aspDelt.IsMidle)
                            {
                                double part = aspDelt.Part;
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    part = GetAspectMoonPart(aspDelt, moonHours, asp0, part, pos.Moon, natalHome.Value);
                                }
                                
                                DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(natalHome.Key, planetSetting, asp0, dtOrb);
                            }
                        }

                        // дополнительные аспекты на куспиды
                        if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                        {
                            KeyValuePair<HouseSetting, double> natalHome1 = homesNatal.ElementAt(0);
                            foreach (Aspect asp in aspsNo0180)
                            {
                                AspectDelta aspDelt = asp.IsAspectingExactly(natalHome1.Value, angle0, angle);
                                if (aspDelt.IsMidle)
                                {
                                    double part = aspDelt.Part;
                                    if (planetSetting.PlanetEnum == Planet.Moon)
                                    {
                                        part = GetAspectMoonPart(aspDelt, moonHours, asp, part, pos.Moon, natalHome1.Value);
                                    }

                                    DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                    if (dtOrb > dtStart)
                                        yield return new AspectDual(natalHome1.Key, planetSetting, asp, dtOrb);
                                }
                            }
                        }

                        // extra my calc or house system
                        if (!StaticAstroData.Hb.IsAscIsOne)
                        {
                            AspectDelta aspDeltAsc = asp0.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                            if (aspDeltAsc.IsMidle)
                            {
                                double part = aspDeltAsc.Part;
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    part = GetAspectMoonPart(aspDeltAsc, moonHours, asp0, part, pos.Moon,
                                        StaticAstroData.Hb.HousesGroup.Asc);
                                }

                                DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Asc, planetSetting, asp0, dtOrb);
                            }

                            AspectDelta aspDeltDsc = asp180.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                            if (aspDeltDsc.IsMidle)
                            {
                                double part = aspDeltDsc.Part;
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    part = GetAspectMoonPart(aspDeltDsc, moonHours, asp180, part, pos.Moon,
                                        StaticAstroData.Hb.HousesGroup.Asc);
                                }

                                DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Dsc, planetSetting, asp0, dtOrb);
                            }

                            // дополнительные аспекты на куспиды
                            if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                            {
                                foreach (Aspect asp in aspsNo0180)
                                {
                                    aspDeltAsc = asp.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                                    if (aspDeltAsc.IsMidle)
                                    {
                                        double part = aspDeltAsc.Part;
                                        if (planetSetting.PlanetEnum == Planet.Moon)
                                        {
                                            part = GetAspectMoonPart(aspDeltAsc, moonHours, asp, part, pos.Moon,
                                                StaticAstroData.Hb.HousesGroup.Asc);
                                        }

                                        DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                        if (dtOrb > dtStart)
                                            yield return new AspectDual(House.Asc, planetSetting, asp, dtOrb);
                                    }
                                }
                            }
                        }

                        if (!StaticAstroData.Hb.IsMcIsTen)
                        {
                            AspectDelta aspDeltMc = asp0.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Mc, angle0, angle);
                            if (aspDeltMc.IsMidle)
                            {
                                double part = aspDeltMc.Part;
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    part = GetAspectMoonPart(aspDeltMc, moonHours, asp0, part, pos.Moon,
                                        StaticAstroData.Hb.HousesGroup.Mc);
                                }

                                DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Mc, planetSetting, asp0, dtOrb);
                            }

                            AspectDelta aspDeltIc = asp180.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Mc, angle0, angle);
                            if (aspDeltIc.IsMidle)
                            {
                                double part = aspDeltIc.Part;
                                if (planetSetting.PlanetEnum == Planet.Moon)
                                {
                                    part = GetAspectMoonPart(aspDeltIc, moonHours, asp180, part, pos.Moon,
                                        StaticAstroData.Hb.HousesGroup.Mc);
                                }

                                DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Ic, planetSetting, asp0, dtOrb);
                            }
                        }
                    }
                    n++;
                }
                pos0 = pos;
            }
        }

        /// <summary>
        /// Scales the ephemeris time elapsed since birth into calendar time: 10.5 ephemeris days
        /// after birth become 10.5 × YearLength() days after birth.
        /// </summary>
        private DateTime CalcProgrDate(double part, Ephemerides pos0, DateTime dt0)
        {
            // pos0.DateId plus part is the exact ephemeris moment of the hit.
            TimeSpan deltaDate = pos0.DateId.AddDays(part) - dt0;
            float yLen = StaticAstroData.YearLength();
            return dt0.AddDays(deltaDate.TotalDays * yLen);
        }

        /// <summary>
        /// Refines a progressed Moon contact with a fixed degree to the hour and returns it as a
        /// day fraction; for example, hour 13 with Part 0.5 gives 13.5 / 24 = 0.5625.
        /// </summary>
        public double GetAspectMoonPart(AspectDelta aspDelt, MoonValues moonHours,
                    Aspect aspect, double part, float valMoon24, double valObj)
        {
            // Hourly Moon values, with valMoon24 as the end-of-day value.
            float[] mhs24 = moonHours.GetMoonHours(valMoon24);
            
            int mpth = (int)Math.Floor(24 * part);
            int d1 = mpth > 0 ? mpth - 1 : mpth;
            int d2 = mpth < 24 ? mpth + 1 : mpth;
            if (d2 < 24) { d2++; }

            for (int i = d1; i < d2; i++)
            {
                AspectDelta ad = aspect.IsAspectingExactly(valObj, mhs24[i], mhs24[i + 1]);
                if (ad.IsMidle)
                {
                    // The hour index plus the within-hour fraction is converted back to a fraction
                    // of the day.
                    return (i + ad.Part) / 24;
                }
            }

            // Without a match the daily estimate is kept unchanged.
            return aspDelt.Part;
        }

        /// <summary>
        /// Lazily yields progressed-to-progressed aspects between pairs of PlanetFullUse0 bodies in
        /// the 11-day (about 11-year) window starting at Eph's date; only dates after now are
        /// yielded.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkProgresOne()
        {
            DateTime dtStart = StaticAstroData.CurrentDateTime;
            dtStart = dtStart.AddHours(-StaticAstroData.CurrentGmt);

            List<SkyInstance> planets = SkyInstance.PlanetFullUse0.ToList();
            IEnumerable<Aspect> asps = Aspect.ListAspect.Where(a => a.Active > 0);

            DateTime dtBirth = StaticAstroData.PeopleBirthday;
            dtBirth = dtBirth.AddHours(-StaticAstroData.PeopleGmt);
            // This window starts at Eph's date, whereas GetAspectWorkProgresses starts at Eph2's.
            DateTime dtNow = StaticAstroData.Eph.DateId.Date;
            DateTime dt2 = dtNow.AddDays(11);

            List<Ephemerides> poss = GetUnrealEphemerides(dtNow, dt2);
            Ephemerides pos0 = null;
            List<MoonValues> listMoonHours = GetMoonHours(dtNow, dt2);

            int n = 0;
            foreach (Ephemerides pos in poss)
            {
                if (pos0 != null)
                {
                    // The outer loop reaches the last body as well, but the inner loop is then
                    // empty, so each pair is still tested once.
                    for (int i = 0; i < planets.Count; i++)
                    {
                        SkyInstance pl1 = planets[i];
                        float angle01 = pl1.PropertyFunc(pos0);
                        float angle1 = pl1.PropertyFunc(pos);
                        
                        for (int j = i + 1; j < planets.Count; j++)
                        {
                            SkyInstance pl2 = planets[j];
                            float angle02 = pl2.PropertyFunc(pos0);
                            float angle2 = pl2.PropertyFunc(pos);

                            foreach (Aspect asp in asps)
                            {
                                AspectDelta aspDelt = asp.IsAspectingExactly(angle01, angle02, angle1, angle2);
                                if (aspDelt.IsMidle)
                                {
                                    double part = aspDelt.Part;
                                    // Only one of the two bodies can be the Moon; the other body's
                                    // start and end values are passed so both sides get hourly
                                    // steps.
                                    if (pl1.PlanetEnum == Planet.Moon)
                                    {
                                        part = GetAspectMoonPart(aspDelt, listMoonHours[n], asp, part, pos.Moon, angle02, angle2);
                                    }
                                    if (pl2.PlanetEnum == Planet.Moon)
                                    {
                                        part = GetAspectMoonPart(aspDelt, listMoonHours[n], asp, part, pos.Moon, angle01, angle1);
                                    }

                                    DateTime dtOrb = CalcProgrDate(part, pos0, dtBirth);
                                    if (dtOrb > dtStart)
                                        yield return new AspectDual(pl1, pl2, asp, dtOrb);
                                }
                            }
                        }
                    }
                    n++;
                }
                pos0 = pos;
            }
        }

        public double GetAspectMoonPart(AspectDelta aspDelt, MoonValues moonHours,
                Aspect aspect, double part, float valMoon24, float valPlan1, float valPlan2)
        {
            float[] mhs24 = moonHours.GetMoonHours(valMoon24);
            MoonValues moonHors22 = new MoonValues(valPlan1, valPlan2);
            float[] mhs22 = moonHors22.GetMoonHours(valPlan2);

            int mpth = (int)Math.Floor(24 * part);
            int d1 = mpth > 0 ? mpth - 1 : mpth;
            int d2 = mpth < 24 ? mpth + 1 : mpth;
            if (d2 < 24) { d2++; }

            for (int i = d1; i < d2; i++)
            {
                AspectDelta ad = aspect.IsAspectingExactly(mhs24[i], mhs22[i], mhs24[i + 1], mhs22[i + 1]);
                if (ad.IsMidle)
                {
                    return (i + ad.Part) / 24;
                }
            }

            return aspDelt.Part;
        }

        /// <summary>
        /// Lazily yields direction aspects: each year of life adds that many degrees to the natal
        /// chart and the houses. Directed bodies are tested against natal points, and directed
        /// cusps and axes against natal bodies, over roughly 11 years.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkDirections()
        {
            IEnumerable<SkyInstance> planetSettings = SkyInstance.PlanetFullUse1;
            IEnumerable<SkyInstanceNameValue> natalInfo = SkyInstanceNameValue.ListInstance
                .Where(s => s.Instance.IsFullUse0);
            
            Dictionary<HouseSetting, double> homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            IEnumerable<Aspect> asps = Aspect.ListActiveAspects;
            // The extra cusp aspects leave out the conjunction and the opposition, which the cusp
            // and axis hits already give.
            IEnumerable<Aspect> aspsNo0180 = asps.Where(a => a.Type != AspectType.Asp0 && a.Type != AspectType.Asp180);
            // The first two entries of Aspect.ListAspect serve for the cusp and axis contacts.
            Aspect aspM0 = Aspect.ListAspect[0];
            Aspect aspM180 = Aspect.ListAspect[1];

            DateTime dtStart = StaticAstroData.CurrentDateTime;
            dtStart = dtStart.AddHours(-StaticAstroData.CurrentGmt);
            DateTime dt0 = StaticAstroData.PeopleBirthday;
            dt0 = dt0.AddHours(-StaticAstroData.PeopleGmt);
            // Not read further below.
            DateTime dtNext = dt0.AddYears(11);
            
            // Starts a year before the current age: born 1990, now 2024 gives 34, reduced to 33,
            // and the states then run to 44, giving 12 yearly states and 11 intervals.
            int yCount = StaticAstroData.CurrentDateTime.Year - StaticAstroData.PeopleBirthday.Year;
            if (yCount > 0)
                yCount--;
            int yCount2 = yCount + 11;

            List<EphemeridesMidle> ephs = new List<EphemeridesMidle>();
            List<Dictionary<HouseSetting, double>> homesList = 
                new List<Dictionary<HouseSetting, double>>();
            List<Houses> housesList = new List<Houses>();

            // Builds one directed chart, cusp set and house set per year, all indexed alike by n.
            for (int i = yCount; i <= yCount2; i++)
            {
                // The second argument is the year count i.
                EphemeridesMidle eph = new EphemeridesMidle(StaticAstroData.Eph, i);
                // Directed charts are dated on the birthday anniversary in GMT terms.
                eph.DateId = dt0.AddYears(i);
                ephs.Add(eph);

                Dictionary<HouseSetting, double> homesAngles = new Dictionary<HouseSetting, double>();
                foreach (KeyValuePair<HouseSetting, double> dict in homesNatal)
                {
                    // Natal cusps shifted by i degrees and kept in 0–360; for example, 359.5 plus
                    // 1 becomes 0.5.
                    homesAngles.Add(dict.Key, (dict.Value + i).ToAngle360());
                }
                homesList.Add(homesAngles);
                // Houses shifted by the same i, used for the Asc and MC checks against natal
                // bodies.
                housesList.Add(new Houses(StaticAstroData.Hb.HousesGroup, i));
            }

            EphemeridesMidle pos0 = null;
            Dictionary<HouseSetting, double> homes0 = null;
            // Natal houses as a placeholder; both this and homes0 are replaced at the end of the
            // first iteration, before either is read.
            Houses houses0 = StaticAstroData.Hb.HousesGroup;
            int n = 0;
            foreach (EphemeridesMidle pos in ephs)
            {
                // Cusps and houses for the directed year that ends this interval.
                Dictionary<HouseSetting, double> homesNext = homesList[n];
                Houses housesNext = housesList[n];

                if (pos0 != null)
                {
                    foreach (SkyInstance planetSetting in planetSettings)
                    {
                        // PropertyFuncDegree reads the directed value out of the EphemeridesMidle
                        // state.
                        float angle0 = planetSetting.PropertyFuncDegree(pos0);
                        float angle = planetSetting.PropertyFuncDegree(pos);

                        foreach (SkyInstanceNameValue natalPlanet in natalInfo)
                        {
                            foreach (Aspect asp in asps)
                            {
                                AspectDelta aspDelt = asp.IsAspectingExactly(natalPlanet.Value, angle0, angle);
                                if (aspDelt.IsMidle)
                                {
                                    DateTime dtOrb = GetAspectDirectionDate(aspDelt, pos0, dt0);
                                    if (dtOrb > dtStart)
                                        yield return new AspectDual(natalPlanet, planetSetting, asp, dtOrb);
                                }
                            }
                        }

                        foreach (KeyValuePair<HouseSetting, double> natalHome in homesNatal)
                        {
                            // Conjunction-style contact of a directed body with a natal cusp.
                            AspectDelta aspDelt = aspM0.IsAspectingExactly(natalHome.Value, angle0, angle);
                            if (aspDelt.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDelt, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(natalHome.Key, planetSetting, aspM0, dtOrb);
                            }
                        }

                        // дополнительные аспекты на куспиды
                        if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                        {
                            // Extra aspects go only to the first natal cusp.
                            KeyValuePair<HouseSetting, double> natalHome1 = homesNatal.ElementAt(0);
                            foreach (Aspect asp in aspsNo0180)
                            {
                                AspectDelta aspDelt = asp.IsAspectingExactly(natalHome1.Value, angle0, angle);
                                if (aspDelt.IsMidle)
                                {
                                    DateTime dtOrb = GetAspectDirectionDate(aspDelt, pos0, dt0);
                                    if (dtOrb > dtStart)
                                        yield return new AspectDual(natalHome1.Key, planetSetting, asp, dtOrb);
                                }
                            }
                        }

                        // extra my calc or house system
                        if (!StaticAstroData.Hb.IsAscIsOne)
                        {
                            AspectDelta aspDeltAsc = aspM0.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                            if (aspDeltAsc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltAsc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Asc, planetSetting, aspM0, dtOrb);
                            }

                            AspectDelta aspDeltDsc = aspM180.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                            if (aspDeltDsc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltDsc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Dsc, planetSetting, aspM0, dtOrb);
                            }

                            // дополнительные аспекты на куспиды
                            if (HouseSetting.ListHouseSettings[0].IsAspectUse)
                            {
                                foreach (Aspect asp in aspsNo0180)
                                {
                                    aspDeltAsc = asp.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Asc, angle0, angle);
                                    if (aspDeltAsc.IsMidle)
                                    {
                                        DateTime dtOrb = GetAspectDirectionDate(aspDeltAsc, pos0, dt0);
                                        if (dtOrb > dtStart)
                                            yield return new AspectDual(House.Asc, planetSetting, asp, dtOrb);
                                    }
                                }
                            }
                        }
                        if (!StaticAstroData.Hb.IsMcIsTen)
                        {
                            AspectDelta aspDeltMc = aspM0.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Mc, angle0, angle);
                            if (aspDeltMc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltMc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Mc, planetSetting, aspM0, dtOrb);
                            }

                            AspectDelta aspDeltIc = aspM180.IsAspectingExactly(StaticAstroData.Hb.HousesGroup.Mc, angle0, angle);
                            if (aspDeltIc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltIc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(House.Ic, planetSetting, aspM0, dtOrb);
                            }
                        }
                    }

                    // The directed cusps and angles reaching the natal planets: rows with no moving
                    // body, whose house the transit filter lists.
                    foreach (SkyInstanceNameValue natalPlanet in natalInfo)
                    {
                        // homes0 and homesNext share keys, since both come from the natal cusp
                        // dictionary.
                        foreach (KeyValuePair<HouseSetting, double> home in homes0)
                        {
                            // The natal body is fixed while the directed cusp moves from last
                            // year's position to this year's.
                            AspectDelta aspDelt = aspM0.IsAspectingExactly(natalPlanet.Value, home.Value, homesNext[home.Key]);
                            if (aspDelt.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDelt, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(natalPlanet, home.Key, aspM0, dtOrb);
                            }
                        }

                        if (!StaticAstroData.Hb.IsAscIsOne)
                        {
                            // Directed Ascendant against a fixed natal body, over this one-year
                            // step.
                            AspectDelta aspDeltAsc = aspM0.IsAspectingExactly(natalPlanet.Value, houses0.Asc, housesNext.Asc);
                            if (aspDeltAsc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltAsc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(natalPlanet, House.Asc, aspM0, dtOrb);
                            }

                            AspectDelta aspDeltDsc = aspM180.IsAspectingExactly(natalPlanet.Value, houses0.Asc, housesNext.Asc);
                            if (aspDeltDsc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltDsc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(natalPlanet, House.Dsc, aspM0, dtOrb);
                            }
                        }
                        if (!StaticAstroData.Hb.IsMcIsTen)
                        {
                            AspectDelta aspDeltMc = aspM0.IsAspectingExactly(natalPlanet.Value, houses0.Mc, housesNext.Mc);
                            if (aspDeltMc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltMc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(natalPlanet, House.Mc, aspM0, dtOrb);
                            }

                            AspectDelta aspDeltIc = aspM180.IsAspectingExactly(natalPlanet.Value, houses0.Mc, housesNext.Mc);
                            if (aspDeltIc.IsMidle)
                            {
                                DateTime dtOrb = GetAspectDirectionDate(aspDeltIc, pos0, dt0);
                                if (dtOrb > dtStart)
                                    yield return new AspectDual(natalPlanet, House.Ic, aspM0, dtOrb);
                            }
                        }
                    }
                }

                // The current year becomes the start of the next interval, together with its cusps
                // and houses.
                pos0 = pos;
                homes0 = homesNext;
                houses0 = housesNext;
                n++;
            }
        }

        /// <summary>
        /// Turns a fraction of a one-year step into a date: Part 0.4 gives 0.4 × YearLength() days
        /// after pos0's date.
        /// </summary>
        private DateTime GetAspectDirectionDate(AspectDelta aspDelta, EphemeridesMidle pos0, DateTime dt0)
        {
            double deltDays = StaticAstroData.YearLength() * aspDelta.Part;
            return pos0.DateId.AddDays(deltDays);
        }

        /// <summary>
        /// Lists every exact aspect between two moving bodies from 1 January of from (or today's
        /// GMT date when from is 0) to the end of to, each with the chart at the exact moment and
        /// local-time tables.
        /// </summary>
        public List<ExactAspectInfoDate> GetAspectExactlyWork(SkyInstance skySet1, SkyInstance skySet2,
                                            Aspect aspect, int from, int to)
        {
            // A house calculator for the current location, handed to every result.
            HomesBase hb = HomesBase.GetInstance(SettingsDataContext.Sdc["HouseSystem"].ObjToInt());
            hb.TangLat = StaticAstroData.CurrentLat;
            hb.LngHours = StaticAstroData.CurrentLng;

            List<ExactAspectInfoDate> asps = new List<ExactAspectInfoDate>();
            // from 0 means "start today"; any other value is a calendar year.
            DateTime dt1 = from != 0 ? new DateTime(from, 1, 1)
                            : (StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt)).Date;
            // The range runs up to 1 January of the following year, so the whole of the year to is
            // included.
            DateTime dt2 = new DateTime(to + 1, 1, 1);

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);
            // Rows with sidereal offsets already applied.
            List<Ephemerides> poss = GetUnrealEphemerides(dt1, dt2).ToList();
                       
            Ephemerides pos1 = poss.FirstOrDefault();
            IEnumerable<Ephemerides> pos2 = poss.Skip(1);

            // Values of the first row seed the pair scan.
            float valI1 = skySet1.PropertyFunc(pos1);
            float valI2 = skySet2.PropertyFunc(pos1);

            foreach (Ephemerides pos in pos2)
            {
                float valIP1 = skySet1.PropertyFunc(pos);
                float valIP2 = skySet2.PropertyFunc(pos);

                AspectDelta aspDelt = aspect.IsAspectingExactly(valI1, valI2, valIP1, valIP2);
                if (aspDelt.IsMidle)
                {
                    // The linear GMT estimate, kept if no Moon refinement succeeds.
                    DateTime aspDtGmt = pos1.DateId.AddDays(aspDelt.Part);
                    // The chart interpolated at the estimated moment, built before any Moon
                    // refinement.
                    EphemeridesMidle posAsp = new EphemeridesMidle(pos1, pos, aspDtGmt);
                    if(ZodType > 0)
                        posAsp.DeltaSid = pos1.DeltaSid;
                    if (skySet1.PlanetEnum == Planet.Moon)
                    {
                        // When either body is the Moon, the other body's start and end values give
                        // the hourly comparison.
                        aspDtGmt = GetAspectMoonDate(pos1, pos, aspDelt.Part, valI2, valIP2, aspect, aspDtGmt);
                    }
                    if (skySet2.PlanetEnum == Planet.Moon)
                    {
                        aspDtGmt = GetAspectMoonDate(pos1, pos, aspDelt.Part, valI1, valIP1, aspect, aspDtGmt);
                    }
                    // Each hit becomes one result; a year range can yield several for the same
                    // pair.
                    asps.Add(new ExactAspectInfoDate(aspDtGmt, aspect, skySet1, skySet2, hb, posAsp, tzvs));
                }

                // The end of this pair becomes the next start.
                valI1 = valIP1;
                valI2 = valIP2;
                pos1 = pos;
            }

            return asps;
        }

        /// <summary>
        /// Hourly refinement for a Moon aspect to a moving body; it returns dtAsp unchanged when
        /// the table row is missing or no hour matches.
        /// </summary>
        public DateTime GetAspectMoonDate(Ephemerides pos1, Ephemerides pos2, double part,
                        float valPlan1, float valPlan2, Aspect aspect, DateTime dtAsp)
        {
            // Hourly row for the pair's first day.
            MoonValues moonHors1 = moonCon.Query<MoonValues>("SELECT * FROM MoonValues WHERE DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(pos1.DateId)).FirstOrDefault();

            if (moonHors1 != null)
            {
                // The tropical hourly table is shifted to sidereal so it matches the daily values.
                if (ZodType > 0)
                    moonHors1.SetZodiac(pos1.DeltaSid);

                // pos2.Moon supplies the value for hour 24.
                float[] mhs2 = moonHors1.GetMoonHours(pos2.Moon);
                MoonValues moonHors22 = new MoonValues(valPlan1, valPlan2);
                float[] mhs22 = moonHors22.GetMoonHours(valPlan2);

                int mpth = (int)Math.Floor(24 * part);
                int d1 = mpth > 0 ? mpth - 1 : mpth;
                int d2 = mpth < 24 ? mpth + 1 : mpth;
                if (d2 < 24) { d2++; }

                for (int i = d1; i < d2; i++)
                {
                    AspectDelta ad = aspect.IsAspectingExactly(mhs2[i], mhs22[i], mhs2[i + 1], mhs22[i + 1]);
                    if (ad.IsMidle)
                    {
                        return pos1.DateId.AddHours(i + ad.Part);
                    }
                }
            }

            // Fallback: the daily estimate passed in by the caller.
            return dtAsp;
        }

        /// <summary>
        /// Like the two-body overload, but one side is a fixed natal value val and only the transit
        /// body moves.
        /// </summary>
        public List<ExactAspectInfoDate> GetAspectExactlyWork(SkyInstance skySetTransit, SkyInstance skySetNatal, float val,
                                    Aspect aspect, int from, int to)
        {
            HomesBase hb = HomesBase.GetInstance(SettingsDataContext.Sdc["HouseSystem"].ObjToInt());
            hb.TangLat = StaticAstroData.CurrentLat;
            hb.LngHours = StaticAstroData.CurrentLng;

            List<ExactAspectInfoDate> asps = new List<ExactAspectInfoDate>();
            // A positive from is a calendar year; zero or a negative value start from today's GMT
            // date.
            DateTime dt1 = from > 0 ? new DateTime(from, 1, 1)
                            : (StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt)).Date;
            DateTime dt2 = new DateTime(to + 1, 1, 1);
            // A negative from counts years back from today; for example, -2 starts two years
            // before today.
            if (from < 0)
                dt1 = dt1.AddYears(from);

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);
            List<Ephemerides> poss = GetUnrealEphemerides(dt1, dt2).ToList();
                       
            Ephemerides pos1 = poss.FirstOrDefault();
            IEnumerable<Ephemerides> pos2 = poss.Skip(1);

            float valI1 = skySetTransit.PropertyFunc(pos1);

            foreach (Ephemerides pos in pos2)
            {
                float valIP1 = skySetTransit.PropertyFunc(pos);

                // The fixed value is compared with the transit body's start and end values for the
                // day.
                AspectDelta aspDelt = aspect.IsAspectingExactly(val, valI1, valIP1);
                if (aspDelt.IsMidle)
                {
                    DateTime aspDtGmt = pos1.DateId.AddDays(aspDelt.Part);
                    EphemeridesMidle posAsp = new EphemeridesMidle(pos1, pos, aspDtGmt);
                    if (ZodType > 0)
                        posAsp.DeltaSid = pos1.DeltaSid;
                    if (skySetTransit.PlanetEnum == Planet.Moon)
                    {
                        // Moon transits get an hour-level time from the table.
                        aspDtGmt = GetAspectMoonDate(pos1, pos, aspDelt.Part, val, aspect, aspDtGmt);
                    }
                    
                    asps.Add(new ExactAspectInfoDate(aspDtGmt, aspect, skySetTransit, skySetNatal, hb, val, posAsp, tzvs));
                }

                valI1 = valIP1;
                pos1 = pos;
            }

            return asps;
        }

        /// <summary>
        /// Hourly refinement for a moving Moon against a fixed degree; it falls back to dtAsp.
        /// </summary>
        public DateTime GetAspectMoonDate(Ephemerides pos1, Ephemerides pos2, double part,
                        double valObj, Aspect aspect, DateTime dtAsp)
        {
            MoonValues moonHors1 = moonCon.Query<MoonValues>("SELECT * FROM MoonValues WHERE DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(pos1.DateId)).FirstOrDefault();

            if (moonHors1 != null)
            {
                if (ZodType > 0)
                    moonHors1.SetZodiac(pos1.DeltaSid);

                // pos2.Moon is the hour-24 value.
                float[] mhs2 = moonHors1.GetMoonHours(pos2.Moon);

                int mpth = (int)Math.Floor(24 * part);
                int d1 = mpth > 0 ? mpth - 1 : mpth;
                int d2 = mpth < 24 ? mpth + 1 : mpth;
                if (d2 < 24) { d2++; }

                for (int i = d1; i < d2; i++)
                {
                    AspectDelta ad = aspect.IsAspectingExactly(valObj, mhs2[i], mhs2[i + 1]);
                    if (ad.IsMidle)
                    {
                        return pos1.DateId.AddHours(i + ad.Part);
                    }
                }
            }

            return dtAsp;
        }

        /// <summary>
        /// Lists Moon–Sun phase events over about four months: hits of the aspects at indices 0, 1,
        /// 2, 7 and 8 of Aspect.ListAspect, each tagged with a sector number.
        /// </summary>
        public List<MoonCicleDate> GetPhasesMoon(DateTime? dtFrom = null)
        {
            List<MoonCicleDate> mccs = new List<MoonCicleDate>();
            
            DateTime dtStart, dtEnd;
            // Without dtFrom the window starts 31 days before now, or before birth when a natal
            // chart is countable; with dtFrom it starts the next day, so paging continues without
            // overlap.
            if (!dtFrom.HasValue)
            {
                DateTime dtTime;
                if (!StaticAstroData.IsNatalCountable)
                {
                    dtTime = StaticAstroData.CurrentDateTime;
                    dtTime = dtTime.AddHours(-StaticAstroData.CurrentGmt);
                }
                else
                {
                    dtTime = StaticAstroData.PeopleBirthday;
                    dtTime = dtTime.AddHours(-StaticAstroData.PeopleGmt);
                }

                DateTime dtDay = dtTime.Date;
                // Looks back a month so the phase in effect at the start is included.
                dtStart = dtDay.AddDays(-31);
                dtEnd = dtDay.AddMonths(4);
            }
            else
            {
                DateTime dt = dtFrom.Value;
                DateTime dtDay = dt.Date;
                // Starts the day after the previous page's end.
                dtStart = dtDay.AddDays(1);
                dtEnd = dtStart.AddMonths(4);
            }

            // Exclusive bounds: these rows start the day after dtStart, and pos1 is the row at
            // dtStart itself.
            IEnumerable<EphemerideSunMoon> poss = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtEnd));

            // Only the Moon–Sun difference is used, so no sidereal offset is applied here.
            EphemerideSunMoon pos1 = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId=datetime(?)",
                StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();
            
            // Phase times are localised with the Moon-specific time zone.
            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.TimeZoneForMoon, dtStart, dtEnd);

            Aspect asp0 = Aspect.ListAspect[0];
            Aspect asp60 = Aspect.ListAspect[1];
            Aspect asp90 = Aspect.ListAspect[2];
            Aspect asp135 = Aspect.ListAspect[7];
            Aspect asp170 = Aspect.ListAspect[8];

            // listMoonHours[n] is the row of the pair's first day, because both lists start at
            // dtStart.
            List<MoonValues> listMoonHours = GetMoonHours(dtStart, dtEnd);
            int n = 0;
            foreach (var pos in poss)
            {
                // The four-value test follows the Moon–Sun separation across the day.
                AspectDelta aspDeltH1 = asp135.IsAspectingExactly(pos1.Moon, pos1.Sun, pos.Moon, pos.Sun);
                if (aspDeltH1.IsMidle)
                {
                    // The sign of the Moon–Sun difference picks which of the two sector numbers
                    // the event gets.
                    int sectorInt = (pos.Moon - pos.Sun).ToDelta360() > 0 ? 45 : 315;
                    MoonCicleDate mcc = new MoonCicleDate(
                            GetAspectMoonDate(listMoonHours[n], asp135, aspDeltH1.Part, pos.Moon, pos1.Sun, pos.Sun),
                            tzvs, sectorInt);
                    mccs.Add(mcc);
                }

                AspectDelta aspDelt = asp90.IsAspectingExactly(pos1.Moon, pos1.Sun, pos.Moon, pos.Sun);
                if (aspDelt.IsMidle)
                {
                    int sectorInt = ((pos.Moon - pos.Sun).ToDelta360() > 0 ? 90 : 270);
                    MoonCicleDate mcc = new MoonCicleDate(
                            GetAspectMoonDate(listMoonHours[n], asp90, aspDelt.Part, pos.Moon, pos1.Sun, pos.Sun),
                            tzvs, sectorInt);
                    mccs.Add(mcc);
                }

                AspectDelta aspDeltH2 = asp170.IsAspectingExactly(pos1.Moon, pos1.Sun, pos.Moon, pos.Sun);
                if (aspDeltH2.IsMidle)
                {
                    int sectorInt = ((pos.Moon - pos.Sun).ToDelta360() > 0 ? 135 : 225);
                    MoonCicleDate mcc = new MoonCicleDate(
                            GetAspectMoonDate(listMoonHours[n], asp170, aspDeltH2.Part, pos.Moon, pos1.Sun, pos.Sun),
                            tzvs, sectorInt);
                    mccs.Add(mcc);
                }

                // The first-entry aspect is recorded with sector 0.
                AspectDelta aspDelt0 = asp0.IsAspectingExactly(pos1.Moon, pos1.Sun, pos.Moon, pos.Sun);
                if (aspDelt0.IsMidle)
                {
                    MoonCicleDate mcc = new MoonCicleDate(
                            GetAspectMoonDate(listMoonHours[n], asp0, aspDelt0.Part, pos.Moon, pos1.Sun, pos.Sun),
                            tzvs, 0);
                    mccs.Add(mcc);
                }

                AspectDelta aspDelt180 = asp60.IsAspectingExactly(pos1.Moon, pos1.Sun, pos.Moon, pos.Sun);
                if (aspDelt180.IsMidle)
                {
                    MoonCicleDate mcc = new MoonCicleDate(
                            GetAspectMoonDate(listMoonHours[n], asp60, aspDelt180.Part, pos.Moon, pos1.Sun, pos.Sun),
                            tzvs, 180);
                    mccs.Add(mcc);
                }

                // The end of this pair becomes the start of the next one.
                pos1 = pos;
                n++;
            }

            return mccs;
        }

        /// <summary>
        /// Returns Zodiac.Vc when the Moon's last exact aspect before its next sign change after
        /// eph falls at or before eph's moment, and an empty string otherwise; the search window
        /// runs from 3 days before to 4 days after.
        /// </summary>
        public string IsVoidOfCourceMoon(EphemeridesMidle eph)
        {
            DateTime dtBeg = eph.DateId.Date;
            DateTime dtStart = dtBeg.AddDays(-3);
            DateTime dtEnd = dtBeg.AddDays(4);

            List<DateTime> dts = new List<DateTime>();
            // Rows after dtStart up to dtEnd inclusive; pos1 below is the row at dtStart.
            IEnumerable<Ephemerides> poss = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtEnd));

            // If this row is missing, pos1 is null and the sidereal step below throws.
            Ephemerides pos1 = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?)",
                StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();

            // Offsets go on every row so that SetZodiac and the sidereal values agree.
            if (ZodType > 1)
            {
                pos1.DeltaSid += SidIncr;
                foreach (Ephemerides posi in poss)
                {
                    posi.DeltaSid += SidIncr;
                }
            }
            
            // Moon aspects are collected only to the other bodies of Planets10.
            IEnumerable<SkyInstance> planetSettings = SkyInstance.Planets10.Where(s => s.PlanetEnum != Planet.Moon);
            
            // Asp0, Asp60, Asp90, Asp120, Asp180
            IEnumerable<Aspect> asps = Aspect.ListAspect.Take(5);

            // Hourly rows aligned with pairs by n, starting at dtStart.
            List<MoonValues> listMoonHours = GetMoonHours(dtStart, dtEnd);
            int n = 0;
            foreach (var pos in poss)
            {
                MoonValues moonHours = listMoonHours[n];
                // The hourly row is shifted with the day's start DeltaSid in sidereal modes.
                if (ZodType > 0)
                    moonHours.SetZodiac(pos1.DeltaSid);

                foreach (SkyInstance planetSetting in planetSettings)
                {
                    float angle0 = planetSetting.PropertyFunc(pos1);
                    float angle = planetSetting.PropertyFunc(pos);

                    foreach (Aspect asp in asps)
                    {
                        // Every exact Moon aspect in the window is collected, including those
                        // before eph.
                        AspectDelta aspDelt = asp.IsAspectingExactly(pos1.Moon, angle0, pos.Moon, angle);
                        if (aspDelt.IsMidle)
                        {
                            // Hour-level time for the aspect.
                            DateTime aspDate = GetAspectMoonDate(moonHours, asp, aspDelt.Part, pos.Moon, angle0, angle);
                            dts.Add(aspDate);
                        }
                    }
                }

                // Sign index from 30° steps; for example, 95.3 gives 3.
                Int32 zPos1 = Convert.ToInt32(Math.Floor(pos1.Moon / 30));
                Int32 zPos = Convert.ToInt32(Math.Floor(pos.Moon / 30));
                if (zPos1 != zPos)
                {
                    Zodiac zod_new = Zodiac.zodiacs[zPos];
                    // Exact ingress moment, from the day fraction the hourly row gives for
                    // reaching the new sign's Angle.
                    DateTime dtIntegr = pos1.DateId.AddDays(moonHours.GetDayPart(zod_new.Angle, pos.Moon));
                    // Only the first ingress after eph decides the result; earlier ingresses are
                    // passed over.
                    if (dtIntegr > eph.DateId)
                    {
                        if (dts.Count > 0)
                        {
                            // If no aspect precedes the ingress, LastOrDefault returns
                            // DateTime.MinValue, which is at or before eph and so gives Vc.
                            DateTime dtIntegrOld = dts.OrderBy(d => d).LastOrDefault(d => d < dtIntegr);
                            // Only aspects found up to the current pair are in dts, since later
                            // pairs have not been scanned yet.
                            if (dtIntegrOld <= eph.DateId)
                            {
                                return Zodiac.Vc;
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                    }
                }

                // The end of this pair becomes the start of the next one.
                pos1 = pos;
                n++;
            }

            return string.Empty;
        }

        /// <summary>
        /// Lists Moon sign ingresses and exact Moon aspects over two months, sorted by local time.
        /// </summary>
        public List<MoonCicleDate> GetAspectesMoon(DateTime? dtFrom = null)
        {
            List<MoonCicleDate> mccs = new List<MoonCicleDate>();

            DateTime dtStart, dtEnd;
            if (!dtFrom.HasValue)
            {
                DateTime dtTime;
                if (!StaticAstroData.IsNatalCountable)
                {
                    dtTime = StaticAstroData.CurrentDateTime;
                    // Starts four days back so that recent events appear.
                    dtTime = dtTime.AddDays(-4);
                    dtTime = dtTime.AddHours(-StaticAstroData.CurrentGmt);
                }
                else
                {
                    dtTime = StaticAstroData.PeopleBirthday;
                    dtTime = dtTime.AddDays(-4);
                    dtTime = dtTime.AddHours(-StaticAstroData.PeopleGmt);
                }

                DateTime dt = dtTime.Date;

                dtStart = dt.Date;
            }
            else
            {
                DateTime dt = dtFrom.Value;
                DateTime dtDay = dt.Date;
                // Starts the day after dtFrom, so pages do not repeat.
                dtStart = dtDay.AddDays(1);
            }

            // Two-month window in both cases.
            dtEnd = dtStart.AddMonths(2);

            // Exclusive bounds; pos1 below is the row at dtStart.
            IEnumerable<Ephemerides> poss = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtEnd));
            
            Ephemerides pos1 = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?)",
                StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();

            if (ZodType > 1)
            {
                pos1.DeltaSid += SidIncr;
                foreach (Ephemerides posi in poss)
                {
                    posi.DeltaSid += SidIncr;
                }
            }

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.TimeZoneForMoon, dtStart, dtEnd);

            // Bodies marked IsFullUse0 or ordered before Cerera in the enum, leaving out the Moon
            // itself and Earth.
            IEnumerable<SkyInstance> planetSettings = SkyInstance.ListSkyInst
                    .Where(s => (s.IsFullUse0 || s.PlanetEnum < Planet.Cerera) && 
                        s.PlanetEnum != Planet.Moon && s.PlanetEnum != Planet.Earth);

            // The first nine aspects, limited to active ones or those whose Type is ordered before
            // Asp30.
            IEnumerable<Aspect> asps = Aspect.ListAspect.Take(9).Where(a => a.Active > 0 || a.Type < AspectType.Asp30);

            List<MoonValues> listMoonHours = GetMoonHours(dtStart, dtEnd);
            int n = 0;
            foreach (var pos in poss)
            {
                MoonValues moonHours = listMoonHours[n];
                if (ZodType > 0)
                    moonHours.SetZodiac(pos1.DeltaSid);

                Int32 zPos1 = Convert.ToInt32(Math.Floor(pos1.Moon / 30));
                Int32 zPos = Convert.ToInt32(Math.Floor(pos.Moon / 30));
                // A change of 30° sector between the two days means an ingress during that pair.
                if (zPos1 != zPos)
                {
                    Zodiac zod_new = Zodiac.zodiacs[zPos];
                    mccs.Add(
                        new MoonCicleDate(zod_new,
                            pos1.DateId.AddDays(moonHours.GetDayPart(zod_new.Angle, pos.Moon)),
                        tzvs));
                }

                foreach(SkyInstance planetSetting in planetSettings)
                {
                    float angle0 = planetSetting.PropertyFunc(pos1);
                    float angle = planetSetting.PropertyFunc(pos);

                    foreach (Aspect asp in asps)
                    {
                        AspectDelta aspDelt = asp.IsAspectingExactly(pos1.Moon, angle0, pos.Moon, angle);
                        if (aspDelt.IsMidle)
                        {
                            DateTime dtDate = GetAspectMoonDate(moonHours, asp, aspDelt.Part, pos.Moon, angle0, angle);
                            // Each exact Moon aspect is recorded with its body and aspect.
                            mccs.Add(new MoonCicleDate(planetSetting, asp, dtDate, tzvs));
                        }
                    }
                }

                pos1 = pos;
                n++;
            }

            // Ingresses and aspects are added in scan order per day, so the list is sorted at the
            // end.
            return mccs.OrderBy(o => o.DateCicleLocal).ToList();
        }

        /// <summary>
        /// Returns the lunar day at eph: it finds the last new Moon before eph within the previous
        /// 31 days, then counts each time the Ascendant passes the Moon (a moonrise) afterwards,
        /// each one starting the next lunar day.
        /// </summary>
        public int GetMoonDay(EphemeridesMidle eph, HomesBase hb)
        {
            // Maps each lunar day number to its start time.
            Dictionary<int, DateTime> res = new Dictionary<int, DateTime>();

            DateTime dtBeg = eph.DateId.Date;
            DateTime dtStart = dtBeg.AddDays(-31);
            DateTime dtEnd = dtBeg.AddDays(3);

            IEnumerable<EphemerideSunMoonSid> poss = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtEnd));

            EphemerideSunMoonSid pos1 = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?)",
                StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();

            // posAsc refers to the same object as pos1, so the offset added here is also present
            // when pos1 is reused for the second scan.
            EphemerideSunMoonSid posAsc = pos1;
            if (ZodType > 1)
            {
                posAsc.DeltaSid += SidIncr;
                foreach (EphemerideSunMoonSid posi in poss)
                {
                    posi.DeltaSid += SidIncr;
                }
            }

            Aspect asp0 = Aspect.ListAspect[0];

            // Ascendant at the window start, for the chart's location in hb.
            double ascStart = hb.GetAscOnly(posAsc.TimeSid, posAsc.DateId);
            float sp2 = posAsc.Moon;
            int curDay = 1;

            // Day 1 defaults to eph itself; it is overwritten when a new Moon is found before eph.
            res.Add(1, eph.DateId);

            List<MoonValues> listMoonHours = GetMoonHours(dtStart, dtEnd);
            int n = 0;
            foreach (var pos in poss)
            {
                MoonValues moonHours = listMoonHours[n];
                // The first-entry aspect between Moon and Sun marks each new Moon.
                AspectDelta aspDelt = asp0.IsAspectingExactly(posAsc.Moon, posAsc.Sun, pos.Moon, pos.Sun);
                if (aspDelt.IsMidle)
                {
                    DateTime date = GetAspectMoonDate(moonHours, asp0, aspDelt.Part, pos.Moon, posAsc.Sun, pos.Sun);
                    // The loop keeps overwriting, so the last new Moon before eph is what stays.
                    if (date < eph.DateId)
                        res[1] = date;
                }
                posAsc = pos;
                n++;
            }

            // Second scan from the window start, this time for moonrises.
            posAsc = pos1;
            n = 0;
            foreach (var pos in poss)
            {
                MoonValues moonHours = listMoonHours[n];

                // Only days after the new Moon are scanned, and at most 30 further lunar days are
                // counted.
                if (pos.DateId > res[1] && curDay < 31)
                {
                    // Hourly Moon positions for the day, with pos.Moon as the end value.
                    float[] mhs2 = moonHours.GetMoonHours(pos.Moon);
                    // One-hour steps; hour 24 uses the next row's own values.
                    for (int i = 1; i <= 24; i++)
                    {
                        double ascEnd = 0;
                        float sp3 = 0;
                        if (i == 24)
                        {
                            ascEnd = hb.GetAscOnly(pos.TimeSid, pos.DateId);
                            sp3 = pos.Moon;
                        }
                        else
                        {
                            // The Ascendant at hour i, from the sidereal time interpolated for
                            // that hour.
                            float part = (float)i / (float)24;
                            ascEnd = hb.GetAscOnly(
                                StaticAstroData.GetTimeBetween(posAsc.TimeSid, pos.TimeSid, part),
                                    posAsc.DateId.AddHours(i));
                            sp3 = mhs2[i];
                        }
                        bool isOver_1 = false;
                        bool isOver_3 = false;

                        // If the Ascendant passed 360 during the hour, its end is lifted by 360;
                        // the Moon is lifted too when both Moon values sit just after 0 below the
                        // new Ascendant, so all values are on one unbroken scale.
                        if (ascStart > ascEnd)
                        {
                            if (0 <= sp2 && 0 <= sp3 && sp2 < ascEnd && sp3 < ascEnd)
                            {
                                isOver_3 = true;
                                sp2 += 360;
                                sp3 += 360;
                            }

                            isOver_1 = true;
                            ascEnd += 360;
                        }
                        // A Moon that itself passed 360 during the hour gets its end value lifted.
                        if (sp2 > sp3)
                        {
                            isOver_3 = true;
                            sp3 += 360;
                        }

                        // The Ascendant was at or behind the Moon at the start of the hour and
                        // past it at the end, so the Moon rose during this hour.
                        if (ascStart <= sp2 && ascStart <= sp3 && sp2 < ascEnd && sp3 < ascEnd)
                        {
                            // The lifts are undone so the minute scan can redo them minute by
                            // minute.
                            if (isOver_1)
                            {
                                isOver_1 = false;
                                ascEnd -= 360;
                            }
                            if (isOver_3)
                            {
                                isOver_3 = false;
                                sp3 -= 360;
                            }

                            // Minute scan inside the hour, starting from the hour's opening
                            // values.
                            double ascStart_1 = ascStart;
                            float sp2_1 = sp2;

                            // Minute 60 reuses the hour's end values instead of interpolating
                            // them.
                            for (int j = 1; j <= 60; j++)
                            {
                                double ascEnd_1 = 0;
                                float sp3_1 = 0;
                                DateTime timeShort = DateTime.MinValue;
                                if (j == 60)
                                {
                                    timeShort = posAsc.DateId.AddHours(i);
                                    ascEnd_1 = ascEnd;
                                    sp3_1 = sp3;
                                    if (isOver_1)
                                    {
                                        ascEnd_1 -= 360;
                                    }
                                    if (isOver_3)
                                    {
                                        sp3_1 -= 360;
                                    }
                                }
                                else
                                {
                                    // Fraction of the day for minute j of hour i; for example, i 5
                                    // and j 30 give 4/24 + 30/1440 = 0.1875, which is 4.5 hours.
                                    float part2 = (float)(i - 1) / (float)24 + (float)j / (float)1440;
                                    timeShort = posAsc.DateId;
                                    timeShort = timeShort.AddHours(i - 1);
                                    timeShort = timeShort.AddMinutes(j);
                                    ascEnd_1 = hb.GetAscOnly(
                                        StaticAstroData.GetTimeBetween(posAsc.TimeSid, pos.TimeSid, part2),
                                            timeShort);
                                    // The Moon is interpolated linearly within the hour.
                                    sp3_1 = StaticAstroData.GetAngleBetween(sp2, sp3, (float)j / (float)60);
                                }

                                bool isOver_2 = false;
                                bool isOver_4 = false;

                                // Same wrap lifting as at the hour level, applied per minute.
                                if (ascStart_1 > ascEnd_1)
                                {
                                    if (0 <= sp2_1 && 0 < sp3_1 && sp2_1 < ascEnd_1 && sp3_1 < ascEnd_1)
                                    {
                                        isOver_4 = true;
                                        sp2_1 += 360;
                                        sp3_1 += 360;
                                    }
                                    isOver_2 = true;
                                    ascEnd_1 += 360;
                                }
                                if (sp2_1 > sp3_1)
                                {
                                    isOver_4 = true;
                                    sp3_1 += 360;
                                }

                                // The crossing minute must also come after the start of the
                                // current lunar day.
                                if (ascStart_1 <= sp2_1 && ascStart_1 <= sp3_1 && sp2_1 < ascEnd_1
                                    && sp3_1 < ascEnd_1 && timeShort > res[1])
                                {
                                    curDay++;
                                    // Seconds to step back from the end of the minute, by the
                                    // share of the Ascendant's move that still lay before the
                                    // Moon; for example, 100 to 100.25 with the Moon at 100.1
                                    // gives 61 - 24 = 37.
                                    int sec = 61 - Convert.ToInt32(60 * (sp3_1 - ascStart_1) / (ascEnd_1 - ascStart_1));
                                    res.Add(curDay, timeShort.AddSeconds(-sec));
                                    // At most one moonrise is taken per hour.
                                    break;
                                }
                                else
                                {
                                    if (isOver_2)
                                    {
                                        ascEnd_1 -= 360;
                                    }
                                    if (isOver_4)
                                    {
                                        sp3_1 -= 360;
                                    }
                                    ascStart_1 = ascEnd_1;
                                    sp2_1 = sp3_1;
                                }
                            }
                        }

                        // The lifts are undone so the next hour starts from values in 0–360.
                        if (isOver_1)
                        {
                            ascEnd -= 360;
                        }
                        if (isOver_3)
                        {
                            sp3 -= 360;
                        }

                        // The hour's end values start the next hour.
                        ascStart = ascEnd;
                        sp2 = sp3;
                        
                        // As soon as a lunar day starts after eph, the previous number is the
                        // answer.
                        if (res[curDay] > eph.DateId)
                        {
                            return curDay - 1;
                        }
                    }
                }

                posAsc = pos;
                n++;
            }

            // If no later day start was found, the first dictionary entry whose start is not after
            // eph is returned, or key 0 when there is none.
            var resDays = res.FirstOrDefault(r => r.Value <= eph.DateId);
            return resDays.Key;
        }

        /// <summary>
        /// Lists lunar day starts, new Moons and Moon sign ingresses from 45 days before now (or
        /// before birth) for up to 160 days, covering the first four new Moons in that span.
        /// </summary>
        public List<MoonCicleDate> GetMoonDays()
        {
            List<MoonCicleDate> result = new List<MoonCicleDate>();
            int curDay = 0;

            DateTime dtTime;
            if (!StaticAstroData.IsNatalCountable)
            {
                dtTime = StaticAstroData.CurrentDateTime;
                // Steps back 45 days so the lunar month in progress is included.
                dtTime = dtTime.AddDays(-45);
                dtTime = dtTime.AddHours(-StaticAstroData.CurrentGmt);
            }
            else
            {
                dtTime = StaticAstroData.PeopleBirthday;
                dtTime = dtTime.AddDays(-45);
                dtTime = dtTime.AddHours(-StaticAstroData.PeopleGmt);
            }

            DateTime dt = dtTime.Date;
            DateTime dtStart = dt.Date;
            // The window is 160 days long from its start.
            DateTime dtEnd = dtStart.AddDays(160);

            IEnumerable<EphemerideSunMoonSid> poss = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart), StaticAstroData.ToDateSqlite(dtEnd));

            EphemerideSunMoonSid pos1 = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?)",
                    StaticAstroData.ToDateSqlite(dtStart)).FirstOrDefault();

            if (ZodType > 1)
            {
                pos1.DeltaSid += SidIncr;
                foreach (EphemerideSunMoonSid posi in poss)
                {
                    posi.DeltaSid += SidIncr;
                }
            }

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.TimeZoneForMoon, dtStart, dtEnd);

            Aspect asp0 = Aspect.ListAspect[0];

            // Moonrises are computed for the birth location when a natal chart is countable, and
            // for the current location otherwise.
            HomesBase hb = StaticAstroData.IsNatalCountable ? new HomesBase(dtStart,
                StaticAstroData.PeopleLat, StaticAstroData.PeopleLng) : new HomesBase(dtStart,
                StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
            // Ascendant at the window start, updated hour by hour below.
            double start_asc = hb.GetAscOnly(pos1.TimeSid, pos1.DateId);
            
            float sp2 = pos1.Moon;
            int new_moon_day = 0;
            // Lunar day number for crossings that fall before the current new Moon's time.
            int moon_day = 1;
            // MinValue until the first new Moon, so every crossing counts as after it.
            DateTime new_moon_time = DateTime.MinValue;
            
            List<MoonValues> listMoonHours = GetMoonHours(dtStart, dtEnd);
            int n = 0;
            foreach (var pos in poss)
            {
                MoonValues moonHours = listMoonHours[n];
                AspectDelta aspDelt = asp0.IsAspectingExactly(pos1.Moon, pos1.Sun, pos.Moon, pos.Sun);
                if (aspDelt.IsMidle)
                {
                    // Each new Moon restarts the day count at 1.
                    new_moon_day = 1;

                    // Counts new Moons; once five have been seen, the curDay < 5 checks stop any
                    // further recording.
                    curDay++;
                    // Only the first four new Moons are recorded.
                    if (curDay < 5)
                    {
                        new_moon_time = GetAspectMoonDate(moonHours, asp0, aspDelt.Part, pos.Moon, pos1.Sun, pos.Sun);
                        MoonCicleDate mcc = new MoonCicleDate(
                            new_moon_day,
                            new_moon_time,
                            tzvs);
                        result.Add(mcc);
                    }
                }

                // Lunar days and ingresses are traced only from the first new Moon on, and only
                // while fewer than five new Moons have been found.
                if (new_moon_day > 0 && curDay < 5)
                {
                    // Sign changes are judged in the active zodiac.
                    float angleMoon1 = ZodType > 0 ? pos1.GetSidMoon() : pos1.Moon;
                    float angleMoon2 = ZodType > 0 ? pos.GetSidMoon() : pos.Moon;

                    Int32 zPos1 = Convert.ToInt32(Math.Floor(angleMoon1 / 30));
                    Int32 zPos = Convert.ToInt32(Math.Floor(angleMoon2 / 30));

                    float[] mhs2 = moonHours.GetMoonHours(pos.Moon);

                    if (ZodType > 0)
                        moonHours.SetZodiac(pos1.DeltaSid);

                    // A change of 30° sector between the two days records an ingress at the
                    // hourly-table time.
                    if (zPos1 != zPos)
                    {
                        Zodiac zod_new = Zodiac.zodiacs[zPos];
                        result.Add(
                            new MoonCicleDate(zod_new,
                                pos1.DateId.AddDays(moonHours.GetDayPart(zod_new.Angle, angleMoon2)),
                            tzvs));
                    }

                    // Hourly moonrise scan, the same as in GetMoonDay.
                    for (int i = 1; i <= 24; i++)
                    {
                        double ascEnd = 0;
                        float sp3 = 0;
                        if (i == 24)
                        {
                            ascEnd = hb.GetAscOnly(pos.TimeSid, pos.DateId);
                            sp3 = pos.Moon;
                        }
                        else
                        {
                            float part = (float)i / (float)24;
                            ascEnd = hb.GetAscOnly(
                                StaticAstroData.GetTimeBetween(pos1.TimeSid, pos.TimeSid, part),
                                    pos1.DateId.AddHours(i));
                            sp3 = mhs2[i];
                        }
                        bool isOver_1 = false;
                        bool isOver_3 = false;

                        if (start_asc > ascEnd)
                        {
                            if (0 <= sp2 && 0 <= sp3 && sp2 < ascEnd && sp3 < ascEnd)
                            {
                                isOver_3 = true;
                                sp2 += 360;
                                sp3 += 360;
                            }

                            isOver_1 = true;
                            ascEnd += 360;
                        }
                        if (sp2 > sp3)
                        {
                            isOver_3 = true;
                            sp3 += 360;
                        }

                        // The Ascendant passed the Moon during this hour.
                        if (start_asc <= sp2 && start_asc <= sp3 && sp2 < ascEnd && sp3 < ascEnd)
                        {
                            if (isOver_1)
                            {
                                isOver_1 = false;
                                ascEnd -= 360;
                            }
                            if (isOver_3)
                            {
                                isOver_3 = false;
                                sp3 -= 360;
                            }

                            double ascStart_1 = start_asc;
                            float sp2_1 = sp2;

                            for (int j = 1; j <= 60; j++)
                            {
                                double ascEnd_1 = 0;
                                float sp3_1 = 0;
                                DateTime timeShort = DateTime.MinValue;
                                if (j == 60)
                                {
                                    timeShort = pos1.DateId.AddHours(i);
                                    ascEnd_1 = ascEnd;
                                    sp3_1 = sp3;
                                    if (isOver_1)
                                    {
                                        ascEnd_1 -= 360;
                                    }
                                    if (isOver_3)
                                    {
                                        sp3_1 -= 360;
                                    }
                                }
                                else
                                {
                                    float part2 = (float)(i - 1) / (float)24 + (float)j / (float)1440;
                                    timeShort = pos1.DateId;
                                    timeShort = timeShort.AddHours(i - 1);
                                    timeShort = timeShort.AddMinutes(j);
                                    ascEnd_1 = hb.GetAscOnly(
                                        StaticAstroData.GetTimeBetween(pos1.TimeSid, pos.TimeSid, part2),
                                            timeShort);
                                    sp3_1 = StaticAstroData.GetAngleBetween(sp2, sp3, (float)j / (float)60);
                                }

                                bool isOver_2 = false;
                                bool isOver_4 = false;

                                if (ascStart_1 > ascEnd_1)
                                {
                                    if (0 <= sp2_1 && 0 < sp3_1 && sp2_1 < ascEnd_1 && sp3_1 < ascEnd_1)
                                    {
                                        isOver_4 = true;
                                        sp2_1 += 360;
                                        sp3_1 += 360;
                                    }
                                    isOver_2 = true;
                                    ascEnd_1 += 360;
                                }
                                if (sp2_1 > sp3_1)
                                {
                                    isOver_4 = true;
                                    sp3_1 += 360;
                                }

                                // The added size check rejects minutes in which the wrap lifting
                                // produced a jump of 180° or more.
                                if (ascStart_1 <= sp2_1 && ascStart_1 <= sp3_1 && sp2_1 < ascEnd_1
                                        && sp3_1 < ascEnd_1 && Math.Abs(ascEnd_1 - ascStart_1) < 180)
                                {
                                    // Crossings after the new Moon start new lunar days of the
                                    // current cycle.
                                    if (timeShort > new_moon_time)
                                    {
                                        new_moon_day++;
                                        moon_day = new_moon_day;
                                        int sec = 61 - Convert.ToInt32(60 * (sp3_1 - ascStart_1) / (ascEnd_1 - ascStart_1));
                                        MoonCicleDate mcc1 = new MoonCicleDate(
                                            new_moon_day,
                                            timeShort.AddSeconds(-sec),
                                            tzvs);
                                        result.Add(mcc1);

                                        break;
                                    }
                                    else if(moon_day > 1)
                                    {
                                        // Crossings before the new Moon's time continue the
                                        // previous cycle's count; before the first new Moon's time
                                        // moon_day is 1, so these are skipped.
                                        moon_day++;
                                        int sec2 = 61 - Convert.ToInt32(60 * (sp3_1 - ascStart_1) / (ascEnd_1 - ascStart_1));
                                        MoonCicleDate mcc2 = new MoonCicleDate(
                                            moon_day,
                                            timeShort.AddSeconds(-sec2),
                                            tzvs);
                                        result.Add(mcc2);

                                        break;
                                    }
                                }

                                // The minute lifts are undone so the next minute starts from
                                // unshifted values.
                                if (isOver_2)
                                {
                                    ascEnd_1 -= 360;
                                }
                                if (isOver_4)
                                {
                                    sp3_1 -= 360;
                                }
                                ascStart_1 = ascEnd_1;
                                sp2_1 = sp3_1;
                            }
                        }

                        if (isOver_1)
                        {
                            ascEnd -= 360;
                        }
                        if (isOver_3)
                        {
                            sp3 -= 360;
                        }

                        // The hour's end values start the next hour.
                        start_asc = ascEnd;
                        sp2 = sp3;
                    }
                }

                pos1 = pos;
                n++;
            }

            // Lunar days, new Moons and ingresses are added in scan order, so the list is sorted
            // by local time.
            return result.OrderBy(o => o.DateCicleLocal).ToList();
        }

        /// <summary>
        /// Builds "start - end sign" strings, pairing each ingress item (one with a non-empty
        /// ZodSim) with the latest IsLastAspect item before it; ingresses without such an item
        /// produce no entry.
        /// </summary>
        public List<string> GetVoidOfMoon(IEnumerable<MoonCicleDate> list)
        {
            List<string> result = new List<string>();
            foreach (MoonCicleDate itemEnd in list)
            {
                if (!string.IsNullOrEmpty(itemEnd.ZodSim))
                {
                    // Searches the whole list for every ingress, so each ingress can find its own
                    // preceding last aspect.
                    MoonCicleDate itemStart = list.LastOrDefault(i => i.IsLastAspect && i.DateCicle < itemEnd.DateCicle);
                    if(itemStart != null)
                        result.Add(string.Format("{0} - {1} {2}", itemStart.DateShow, itemEnd.DateShow, itemEnd.ZodSim));
                }
            }

            return result;
        }

        /// <summary>
        /// Lists the moments a body enters a new sign, from 1 January of from (or today's GMT date
        /// when from is 0) to the end of to; retrograde entries are flagged.
        /// </summary>
        public List<IntegresDate> GetIntegres(SkyInstance skySet, int from, int to)
        {
            bool isMoon = skySet.PlanetEnum == Planet.Moon;
            
            List<IntegresDate> result = new List<IntegresDate>();
            // from 0 starts today; otherwise a calendar year.
            DateTime dt1 = from != 0 ? new DateTime(from, 1, 1)
                : (StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt)).Date;
            // The end bound is exclusive, so the whole of the year to is covered.
            DateTime dt2 = new DateTime(to + 1, 1, 1);

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);
            List<Ephemerides> poss = GetUnrealEphemerides(dt1, dt2).ToList();

            Ephemerides pos1 = poss.FirstOrDefault();
            IEnumerable<Ephemerides> pos2 = poss.Skip(1);

            // The first row seeds the pair scan.
            float valI1 = skySet.PropertyFunc(pos1);

            int n = 0;
            // Hourly rows are loaded only for the Moon.
            List<MoonValues> listMoonHours = null;
            if (isMoon)
                listMoonHours = GetMoonHours(dt1, dt2);

            {
                foreach (Ephemerides pos in pos2)
                {
                    float valIP1 = skySet.PropertyFunc(pos);
                    // Sign index in 30° steps at each end of the day.
                    int zPos1 = Convert.ToInt32(Math.Floor(valI1 / 30));
                    int zPos = Convert.ToInt32(Math.Floor(valIP1 / 30));
                    if (zPos1 != zPos)
                    {
                        Zodiac zod_new = Zodiac.zodiacs[zPos];

                        // The Moon's entry time comes from the hourly table, shifted for the
                        // sidereal zodiac when needed.
                        if (isMoon && listMoonHours != null)
                        {
                            MoonValues moonHours = listMoonHours[n];
                            if(ZodType > 0)
                                moonHours.SetZodiac(pos1.DeltaSid);

                            // Day fraction at which the Moon reaches the new sign's Angle.
                            double dayPart = moonHours.GetDayPart(zod_new.Angle, pos.Moon);
                            result.Add(new IntegresDate(skySet, zod_new,
                                pos1.DateId.AddDays(dayPart), tzvs));
                        }
                        else
                        {
                            // For other bodies the direction decides which boundary the linear
                            // fraction is measured from.
                            Zodiac zod_old = Zodiac.zodiacs[zPos1];
                            // Forward motion into the next sign, or the Pisces-to-Aries wrap,
                            // counts as direct entry.
                            if ((valIP1 > valI1 && zod_new.Angle - zod_old.Angle == 30) ||
                                (valIP1 < valI1 && zod_new.Zodiak == Zod.Ari && zod_old.Zodiak == Zod.Psc))
                            {
                                // Direct: distance to the new sign's Angle over the day's motion;
                                // for example, 29.5 to 30.5 gives 0.5 / 1 = 0.5 days.
                                double part = (zod_new.Angle - valI1).ToAngle360() / (valIP1 - valI1).ToAngle360();
                                result.Add(new IntegresDate(skySet, zod_new, pos1.DateId.AddDays(part), tzvs));
                            }
                            else
                            {
                                // Retrograde: measured from the old sign's Angle backwards; for
                                // example, 30.4 to 29.6 gives 0.4 / 0.8 = 0.5, and the entry is
                                // flagged reverse.
                                double part = (valI1 - zod_old.Angle).ToAngle360() / (valI1 - valIP1).ToAngle360();
                                result.Add(new IntegresDate(skySet, zod_new, pos1.DateId.AddDays(part), tzvs, true));
                            }
                        }
                    }

                    pos1 = pos;
                    valI1 = valIP1;
                    n++;
                }
            }

            return result;
        }

        /// <summary>
        /// Lists when a body moves into another natal house over the year range; the Moon is timed
        /// from the hourly table and the other bodies linearly, with a flag for backward moves.
        /// </summary>
        public List<IntegresDate> GetHouseChanges(SkyInstance skySet, int from, int to)
        {
            bool isMoon = skySet.PlanetEnum == Planet.Moon;

            List<IntegresDate> result = new List<IntegresDate>();
            DateTime dt1 = from != 0 ? new DateTime(from, 1, 1)
                : (StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt)).Date;
            DateTime dt2 = new DateTime(to + 1, 1, 1);

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);
            List<Ephemerides> poss = GetUnrealEphemerides(dt1, dt2).ToList();

            Ephemerides pos1 = poss.FirstOrDefault();
            IEnumerable<Ephemerides> pos2 = poss.Skip(1);

            float valI1 = skySet.PropertyFunc(pos1);
            // Prepares the house settings before GetHouseSetting1 is called.
            StaticAstroData.Hb.SetHouseSetting();

            int n = 0;
            List<MoonValues> listMoonHours = null;
            if (isMoon)
                listMoonHours = GetMoonHours(dt1, dt2);

            {
                foreach (Ephemerides pos in pos2)
                {
                    float valIP1 = skySet.PropertyFunc(pos);
                    // The house at each end of the day, found from the natal cusps.
                    HouseSetting oldH = StaticAstroData.Hb.GetHouseSetting1(valI1);
                    HouseSetting newH = StaticAstroData.Hb.GetHouseSetting1(valIP1);

                    // Reference comparison; a different house object means a change.
                    if (oldH != newH)
                    {
                        // The Moon's change time comes from the hourly table and the new house's
                        // Angle1.
                        if (isMoon && listMoonHours != null)
                        {
                            MoonValues moonHours = listMoonHours[n];
                            if (ZodType > 0)
                                moonHours.SetZodiac(pos1.DeltaSid);

                            double dayPart = moonHours.GetDayPart(newH.Angle1, pos.Moon);
                            result.Add(new IntegresDate(skySet, newH,
                                pos1.DateId.AddDays(dayPart), tzvs));
                        }
                        else if ((valIP1 > valI1 && valIP1 - valI1 < 180) || (valIP1 < valI1 && valI1 - valIP1 > 180))
                        {
                            // Forward motion (a rise under 180, or a fall over 180 across 0°): the
                            // fraction runs up to the new house's Angle1. For example, 358 to 2 is
                            // a fall of 356, so it counts as forward.
                            double part = (newH.Angle1 - valI1).ToAngle360() / (valIP1 - valI1).ToAngle360();
                            result.Add(new IntegresDate(skySet, newH, pos1.DateId.AddDays(part), tzvs));
                        }
                        else
                        {
                            // Backward motion: the fraction runs back to the old house's Angle1,
                            // and the change is flagged reverse.
                            double part = (valI1 - oldH.Angle1).ToAngle360() / (valI1 - valIP1).ToAngle360();
                            result.Add(new IntegresDate(skySet, newH, pos1.DateId.AddDays(part), tzvs, true));
                        }
                    }

                    pos1 = pos;
                    valI1 = valIP1;
                    n++;
                }
            }

            return result;
        }

        /// <summary>
        /// Progressed sign ingresses: ingresses found in ephemeris days after the base date are
        /// scaled by YearLength into calendar dates, roughly one day per year.
        /// </summary>
        public List<IntegresDate> GetIntegresProgr(SkyInstance skySet, int from, int to)
        {
            bool isMoon = skySet.PlanetEnum == Planet.Moon;

            List<IntegresDate> result = new List<IntegresDate>();
            // Today's GMT date; its year sets how many progressed years are scanned.
            DateTime dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt).Date;

            DateTime dt1 = from == 0 ? dtStart : new DateTime(from, 1, 1);
            DateTime dt2 = new DateTime(to + 1, 1, 1);
            // One ephemeris day per year up to the year to; for example, to 2030 and now 2024 give
            // 7 days.
            int yCount = to - dtStart.Year + 1;

            DateTime dtEph = StaticAstroData.Eph.DateId;

            // Without a from year, the scan starts at Eph2's date; with one, at the natal date.
            DateTime dtEphStart = from == 0 ? StaticAstroData.Eph2.DateId.Date : dtEph.Date;

            // The end of the scan is counted from Eph2's date in both cases.
            DateTime dtTrtStart = StaticAstroData.Eph2.DateId.Date;
            DateTime dtTrtEnd = dtTrtStart.AddDays(yCount);

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);
            // Ephemeris rows for the scanned days.
            List<Ephemerides> poss = GetUnrealEphemerides(dtEphStart, dtTrtEnd).ToList();

            Ephemerides pos1 = poss.FirstOrDefault();
            IEnumerable<Ephemerides> pos2 = poss.Skip(1);

            float valI1 = skySet.PropertyFunc(pos1);

            int n = 0;
            List<MoonValues> listMoonHours = null;
            if (isMoon)
                listMoonHours = GetMoonHours(dtEphStart, dtTrtEnd);

            {
                foreach (Ephemerides pos in pos2)
                {
                    float valIP1 = skySet.PropertyFunc(pos);
                    int zPos1 = Convert.ToInt32(Math.Floor(valI1 / 30));
                    int zPos = Convert.ToInt32(Math.Floor(valIP1 / 30));
                    if (zPos1 != zPos)
                    {
                        Zodiac zod_new = Zodiac.zodiacs[zPos];
                        Zodiac zod_old = Zodiac.zodiacs[zPos1];

                        double part;
                        bool isReverse;
                        DateTime dtProgr;
                        TimeSpan deltaDate;
                        // The Moon gets an hour-level fraction from the table.
                        if (isMoon && listMoonHours != null)
                        {
                            isReverse = false;
                            MoonValues moonHours = listMoonHours[n];
                            if(ZodType > 0)
                                moonHours.SetZodiac(pos1.DeltaSid);
    
                            part = moonHours.GetDayPart(zod_new.Angle, pos.Moon);
                            dtProgr = pos1.DateId.AddDays(part);
                            // The offset of the ephemeris moment from the natal moment, scaled
                            // below.
                            deltaDate = dtProgr - dtEph;
                        }
                        else
                        {
                            if ((valIP1 > valI1 && zod_new.Angle - zod_old.Angle == 30) ||
                                (valIP1 < valI1 && zod_new.Zodiak == Zod.Ari && zod_old.Zodiak == Zod.Psc))
                            {
                                part = (zod_new.Angle - valI1).ToAngle360() / (valIP1 - valI1).ToAngle360();
                                isReverse = false;
                            }
                            else
                            {
                                part = (valI1 - zod_old.Angle).ToAngle360() / (valI1 - valIP1).ToAngle360();
                                isReverse = true;
                            }

                            dtProgr = pos1.DateId.AddDays(part);
                            deltaDate = dtProgr - dtEph;
                        }

                        // The ephemeris offset is stretched by YearLength and added to the natal
                        // moment to give the calendar date.
                        float yLen = StaticAstroData.YearLength();
                        dtProgr = dtEph.AddDays(deltaDate.TotalDays * yLen);

                        result.Add(new IntegresDate(skySet, zod_new, dtProgr, tzvs, isReverse));
                    }

                    pos1 = pos;
                    valI1 = valIP1;
                    n++;
                }
            }

            return result;
        }

        /// <summary>
        /// Progressed house changes: like GetIntegresProgr, but the base moment depends on
        /// HideNatalInReturnProgres, and the natal houses come from Hb.
        /// </summary>
        public List<IntegresDate> GetHouseChangesProgr(SkyInstance skySet, int from, int to)
        {
            bool isMoon = skySet.PlanetEnum == Planet.Moon;

            List<IntegresDate> result = new List<IntegresDate>();
            DateTime dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt).Date;

            DateTime dt1 = from == 0 ? dtStart : new DateTime(from, 1, 1);
            DateTime dt2 = new DateTime(to + 1, 1, 1);
            int yCount = to - dtStart.Year + 1;


            DateTime dt;
            DateTime dtTrtStart;
            DateTime dtTrtEnd;
            // When set, progressions count from birth in GMT and run to Eph; otherwise they count
            // from Eph and run to Eph2.
            if (StaticAstroData.HideNatalInReturnProgres)
            {
                dt = StaticAstroData.PeopleBirthday;
                dt = dt.AddHours(-StaticAstroData.PeopleGmt);
                DateTime dtEphStart = from == 0 ? StaticAstroData.Eph.DateId.Date : dt.Date;
                dtTrtStart = dtEphStart;
                dtTrtEnd = StaticAstroData.Eph.DateId.Date.AddDays(yCount);
            }
            else
            {
                // Eph's moment is the base from which the ephemeris offsets are scaled.
                dt = StaticAstroData.Eph.DateId;
                DateTime dtEphStart = from == 0 ? StaticAstroData.Eph2.DateId.Date : dt.Date;
                dtTrtStart = dtEphStart;
                dtTrtEnd = StaticAstroData.Eph2.DateId.Date.AddDays(yCount);
            }

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);
            // Rows for the progressed days scanned.
            List<Ephemerides> poss = GetUnrealEphemerides(dtTrtStart, dtTrtEnd).ToList();

            Ephemerides pos1 = poss.FirstOrDefault();
            IEnumerable<Ephemerides> pos2 = poss.Skip(1);

            float valI1 = skySet.PropertyFunc(pos1);
            StaticAstroData.Hb.SetHouseSetting();

            int n = 0;
            List<MoonValues> listMoonHours = null;
            if (isMoon)
                listMoonHours = GetMoonHours(dtTrtStart, dtTrtEnd);

            foreach (Ephemerides pos in pos2)
            {
                float valIP1 = skySet.PropertyFunc(pos);
                HouseSetting oldH = StaticAstroData.Hb.GetHouseSetting1(valI1);
                HouseSetting newH = StaticAstroData.Hb.GetHouseSetting1(valIP1);

                if (oldH != newH)
                {
                    double part;
                    bool isReverse;
                    DateTime dtProgr;
                    TimeSpan deltaDate;
                    if (isMoon && listMoonHours != null)
                    {
                        isReverse = false;
                        MoonValues moonHours = listMoonHours[n];
                        if (ZodType > 0)
                            moonHours.SetZodiac(pos1.DeltaSid);

                        part = moonHours.GetDayPart(newH.Angle1, pos.Moon);
                        dtProgr = pos1.DateId.AddDays(part);
                        // Offset of the ephemeris moment from the chosen base, scaled by
                        // YearLength below.
                        deltaDate = dtProgr - dt;
                    }
                    else
                    {
                        if ((valIP1 > valI1 && valIP1 - valI1 < 180) || (valIP1 < valI1 && valI1 - valIP1 > 180))
                        {
                            part = (newH.Angle1 - valI1).ToAngle360() / (valIP1 - valI1).ToAngle360();
                            isReverse = false;
                        }
                        else
                        {
                            part = (valI1 - oldH.Angle1).ToAngle360() / (valI1 - valIP1).ToAngle360();
                            isReverse = true;
                        }

                        dtProgr = pos1.DateId.AddDays(part);
                        deltaDate = dtProgr - dt;
                    }

                    float yLen = StaticAstroData.YearLength();
                    dtProgr = dt.AddDays(deltaDate.TotalDays * yLen);

                    result.Add(new IntegresDate(skySet, newH, dtProgr, tzvs, isReverse));
                }

                pos1 = pos;
                valI1 = valIP1;
                n++;
            }

            return result;
        }

        /// <summary>
        /// Direction ingresses: every year adds one step of arc to the natal chart, and a sign
        /// change between consecutive yearly states gets a date from the fraction of the year.
        /// </summary>
        public List<IntegresDate> GetIntegresDirect(SkyInstance skySet, int from, int to)
        {
            List<IntegresDate> result = new List<IntegresDate>();
            DateTime dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt).Date;

            DateTime dt1 = from == 0 ? dtStart : new DateTime(from, 1, 1);
            DateTime dt2 = new DateTime(to + 1, 1, 1);
            int yCount = to - dtStart.Year + 1;

            DateTime dtEph = StaticAstroData.Eph.DateId;

            // Starts a year before the current age, as in GetAspectWorkDirections.
            int yearStart = StaticAstroData.CurrentDateTime.Year - dtEph.Year;
            if (yearStart > 0)
                yearStart--;

            // yearEnd is fixed before the from check, so setting yearStart to 0 afterwards
            // stretches the scan back to the natal chart.
            int yearEnd = yearStart + yCount;

            EphemeridesMidle pos1;
            // With a from year the scan starts from the natal chart itself.
            if (from > 0)
            {
                yearStart = 0;
                pos1 = StaticAstroData.Eph;
            }
            else
            {
                // The directed state for yearStart, dated yearStart × YearLength() days after the
                // natal moment.
                pos1 = new EphemeridesMidle(StaticAstroData.Eph, yearStart);
                pos1.DateId = dtEph.AddDays(yearStart * StaticAstroData.YearLength());
            }

            List<EphemeridesMidle> poss = new List<EphemeridesMidle>();
            // One directed state per year up to yearEnd.
            for (int i = yearStart + 1; i <= yearEnd; i++)
            {
                EphemeridesMidle posNext = new EphemeridesMidle(StaticAstroData.Eph, i);
                posNext.DateId = dtEph.AddDays(i * StaticAstroData.YearLength());
                poss.Add(posNext);
            }

            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);

            // Directed longitude read from the state.
            double valI1 = skySet.PropertyFuncDegree(pos1);

            foreach (EphemeridesMidle pos in poss)
            {
                double valIP1 = skySet.PropertyFuncDegree(pos);
                Int32 zPos1 = Convert.ToInt32(Math.Floor(valI1 / 30));
                Int32 zPos = Convert.ToInt32(Math.Floor(valIP1 / 30));
                if (zPos1 != zPos)
                {
                    Zodiac zod_new = Zodiac.zodiacs[zPos];

                    // Fraction of the year until the new sign's Angle is reached.
                    double part = (zod_new.Angle - valI1).ToAngle360() / (valIP1 - valI1).ToAngle360();
                    // That fraction turned into days after the earlier state's date.
                    double deltDays = StaticAstroData.YearLength() * part;

                    DateTime ingGmt = pos1.DateId.AddDays(deltDays);
                    result.Add(new IntegresDate(skySet, zod_new, ingGmt, tzvs, false));
                }

                pos1 = pos;
                valI1 = valIP1;
            }

            return result;
        }

        /// <summary>
        /// Direction house changes: yearly directed states against natal cusps, as in
        /// GetIntegresDirect.
        /// </summary>
        public List<IntegresDate> GetHouseChangesDirect(SkyInstance skySet, int from, int to)
        {
            List<IntegresDate> result = new List<IntegresDate>();
            DateTime dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt).Date;

            DateTime dt1 = from == 0 ? dtStart : new DateTime(from, 1, 1);
            DateTime dt2 = new DateTime(to + 1, 1, 1);
            int yCount = to - dtStart.Year + 1;

            DateTime dtEph = StaticAstroData.Eph.DateId;

            int yearStart = StaticAstroData.CurrentDateTime.Year - dtEph.Year;
            if (yearStart > 0)
                yearStart--;

            int yearEnd = yearStart + yCount;

            EphemeridesMidle pos1;
            if (from > 0)
            {
                yearStart = 0;
                pos1 = StaticAstroData.Eph;
            }
            else
            {
                pos1 = new EphemeridesMidle(StaticAstroData.Eph, yearStart);
                pos1.DateId = dtEph.AddDays(yearStart * StaticAstroData.YearLength());
            }

            List<EphemeridesMidle> poss = new List<EphemeridesMidle>();
            for (int i = yearStart + 1; i <= yearEnd; i++)
            {
                EphemeridesMidle posNext = new EphemeridesMidle(StaticAstroData.Eph, i);
                posNext.DateId = dtEph.AddDays(i * StaticAstroData.YearLength());
                poss.Add(posNext);
            }

            // Prepares the house settings before GetHouseSetting1 is called.
            StaticAstroData.Hb.SetHouseSetting();
            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);

            float valI1 = skySet.PropertyFuncDegree(pos1);

            foreach (EphemeridesMidle pos in poss)
            {
                float valIP1 = skySet.PropertyFuncDegree(pos);

                HouseSetting oldH = StaticAstroData.Hb.GetHouseSetting1(valI1);
                HouseSetting newH = StaticAstroData.Hb.GetHouseSetting1(valIP1);
                if (oldH != newH)
                {
                    // Directions only move forward, so the fraction always runs to the new house's
                    // Angle1.
                    double part = (newH.Angle1 - valI1).ToAngle360() / (valIP1 - valI1).ToAngle360();
                    
                    double deltDays = StaticAstroData.YearLength() * part;

                    DateTime ingGmt = pos1.DateId.AddDays(deltDays);
                    result.Add(new IntegresDate(skySet, newH, ingGmt, tzvs, false));
                }

                pos1 = pos;
                valI1 = valIP1;
            }

            return result;
        }

        /// <summary>
        /// Returns, as local time, the first minute in which the Ascendant passes the Sun while the
        /// Sun is below 2° longitude, scanning the daily rows minute by minute; it returns dt1 when
        /// there is no such minute.
        /// </summary>
        public DateTime GetFirstSolarDay(DateTime dt1, List<EphemerideSunTime> positions, double gmt, HomesBase hb)
        {
            // Each consecutive pair of rows is one day; its minutes are interpolated between them.
            for(int j = 0; j < positions.Count() - 1; j++)
            {
                EphemerideSunTime eph = positions.ElementAt(j);
                EphemerideSunTime eph2 = positions.ElementAt(j + 1);

                DateTime dtDay = dt1.AddDays(j);
                AscDscAngles anglesOld = hb.GetAscReady(eph.TimeSid, dtDay);

                // 1440 one-minute steps per day.
                for (int i = 1; i <= 1440; i++)
                {
                    // dtDay advances one minute per step, so dtPlus is always the end of the
                    // minute.
                    DateTime dtPlus = dtDay.AddMinutes(1);
                    // The Sun and sidereal time interpolated at minute i of the day.
                    SunValueTime pos = new SunValueTime(eph, eph2, i / 1440f);
                    AscDscAngles angles = hb.GetAscReady(pos.TimeSid, dtPlus);

                    // The Ascendant rose normally during the minute.
                    if (angles.Asc > anglesOld.Asc)
                    {
                        // The Ascendant passed the Sun during the minute, with the Sun within 2°
                        // after 0.
                        if (angles.Asc > pos.Sun && anglesOld.Asc <= pos.Sun && pos.Sun < 2)
                        {
                            return dtDay.AddHours(gmt);
                        }
                    }
                    else
                    {
                        // The Ascendant passed 360 during the minute; the Sun counts when it lies
                        // between 0 and the new Ascendant.
                        if (pos.Sun >= 0 && pos.Sun < angles.Asc && pos.Sun < 2)
                        {
                            return dtDay.AddHours(gmt);
                        }
                    }

                    dtDay = dtPlus;
                    anglesOld = angles;
                }
            }

            // No match: dt1 is returned without the gmt shift.
            return dt1;
        }

        // день солнечного года для местного времени
        public DateTime GetFirstSolarDay(DateTime date, double gmt, HomesBase hb)
        {
            // Searches 20 to 23 March of the given date's year.
            DateTime dt1 = new DateTime(date.Year, 3, 20);
            DateTime dt2 = new DateTime(date.Year, 3, 23);
            List<EphemerideSunTime> poss = astroCon.Query<EphemerideSunTime>("SELECT DateId,TimeSid,Sun FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)",
                StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

            // The minute scan over those days.
            DateTime solarDateDay = GetFirstSolarDay(dt1, poss, gmt, hb);
            // A result after the given date means that year's solar day has not come yet, so the
            // previous year's window is searched instead; for example, 10 February finds last
            // March.
            if (solarDateDay > date)
            {
                dt1 = new DateTime(date.Year - 1, 3, 20);
                dt2 = new DateTime(date.Year - 1, 3, 23);
                poss = astroCon.Query<EphemerideSunTime>("SELECT DateId,TimeSid,Sun FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)",
                    StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

                solarDateDay = GetFirstSolarDay(dt1, poss, gmt, hb);
            }

            return solarDateDay;
        }

        /// <summary>
        /// State codes handed to StateCicleDate by GetDirectRetrograde.
        /// </summary>
        const string r = "R";
        const string d = "D";
        const string s = "S";
        const string rs = "RS";
        const string ds = "DS";

        /// <summary>
        /// Lazily yields sunrises and sunsets over four days, starting the day before dtNow's GMT
        /// date, from the minutes in which the Ascendant or Descendant passes the Sun.
        /// </summary>
        public IEnumerable<DayNight> GetDayNight(DateTime dtNow, double gmt, HomesBase hb)
        {
            DateTime dt2;
            // Local time to GMT date.
            DateTime dt1 = dtNow.AddHours(-gmt).Date;
            DateTime dt0 = dt1.AddDays(-1);
            // Rows from dt0 to dt0 + 4 inclusive: five rows, so four day pairs.
            dt2 = dt0.AddDays(4);
            
            List<EphemerideSunTime> poss = astroCon.Query<EphemerideSunTime>("SELECT DateId,TimeSid,Sun FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)",
                StaticAstroData.ToDateSqlite(dt0), StaticAstroData.ToDateSqlite(dt2));

            // Each pair of rows is one day, scanned minute by minute.
            for (int j = 0; j < poss.Count() - 1; j++)
            {
                EphemerideSunTime pos1 = poss.ElementAt(j);
                EphemerideSunTime pos2 = poss.ElementAt(j + 1);

                DateTime dtDay = dt0.AddDays(j);
                AscDscAngles anglesOld = hb.GetAscReady(pos1.TimeSid, dtDay);

                // 1440 minute steps; dtDay moves forward one minute each step.
                for (int i = 1; i <= 1440; i++)
                {
                    DateTime dtPlus = dtDay.AddMinutes(1);
                    SunValueTime pos = new SunValueTime(pos1, pos2, i / 1440f);
                    AscDscAngles angles = hb.GetAscReady(pos.TimeSid, dtPlus);

                    // The Ascendant rose without wrapping during the minute.
                    if (angles.Asc > anglesOld.Asc)
                    {
                        if (angles.Asc > pos.Sun && anglesOld.Asc <= pos.Sun)
                        {
                            // Sunrise is stamped with the start of the minute in local time.
                            yield return new SunRise(dtDay.AddHours(gmt));
                        }
                    }
                    else
                    {
                        // The Ascendant wrapped through 360: the Sun counts whether it lies after
                        // the old Ascendant or before the new one.
                        if ((pos.Sun >= 0 && pos.Sun < angles.Asc) || (pos.Sun < 360 && pos.Sun >= anglesOld.Asc))
                        {
                            yield return new SunRise(dtDay.AddHours(gmt));
                        }
                    }

                    if (angles.Dsc > anglesOld.Dsc)
                    {
                        if (angles.Dsc > pos.Sun && anglesOld.Dsc <= pos.Sun)
                        {
                            // Sunset is stamped with the end of the minute.
                            yield return new SunSet(dtPlus.AddHours(gmt));
                        }
                    }
                    else
                    {
                        if ((pos.Sun >= 0 && pos.Sun < angles.Dsc) || (pos.Sun < 360 && pos.Sun >= anglesOld.Dsc))
                        {
                            yield return new SunSet(dtPlus.AddHours(gmt));
                        }
                    }

                    dtDay = dtPlus;
                    anglesOld = angles;
                }
            }
        }

        /// <summary>
        /// Finds stations, where a body's daily motion slows past a threshold or changes sign, from
        /// four consecutive daily longitudes, and returns them with state codes and local times.
        /// </summary>
        public List<StateCicleDate> GetDirectRetrograde(SkyInstance inst, DateTime dt1, DateTime dt2)
        {
            List<StateCicleDate> result = new List<StateCicleDate>();
            List<TimeZoneValues> tzvs = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dt1, dt2);
            // Threshold speed: one tenth of the body's average daily speed for the current centre
            // system.
            double sp2 = SpeedAdapter.GetDictPlanetAvgSpeed(IsHelioCentr)[inst.PlanetEnum] * 0.1;

            // The planet name becomes the column; both bounds are inclusive.
            List<EphemerideOne> poss = astroCon.Query<EphemerideOne>("SELECT DateId, " + inst.PlanetEnum.ToString() +
                    " as Angle, DeltaSid FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)",
                    StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

            if (ZodType > 1)
            {
                foreach (EphemerideOne e in poss)
                {
                    e.DeltaSid += SidIncr;
                }
            }

            // At least four rows are needed for one set of three speeds.
            if (poss.Count > 3)
            {
                // Stops so that a3 = poss[i + 2] still exists.
                for (int i = 1; i < poss.Count - 2; i++)
                {
                    EphemerideOne a0 = poss[i - 1];
                    EphemerideOne a1 = poss[i];
                    EphemerideOne a2 = poss[i + 1];
                    EphemerideOne a3 = poss[i + 2];

                    // Daily motion from a0 to a1; a jump above 3° or below -3° is folded by 360 as
                    // a wrap through 0.
                    double speed01 = a1.Angle - a0.Angle;
                    if (speed01 > 3)
                        speed01 -= 360;
                    if (speed01 < -3)
                        speed01 += 360;

                    double speed12 = a2.Angle - a1.Angle;
                    if (speed12 > 3)
                        speed12 -= 360;
                    if (speed12 < -3)
                        speed12 += 360;

                    // Change of speed from the first interval to the second, used as the daily
                    // slope for the fractions.
                    double espdDelt = speed12 - speed01;

                    double speed23 = a3.Angle - a2.Angle;
                    if (speed23 > 3)
                        speed23 -= 360;
                    if (speed23 < -3)
                        speed23 += 360;

                    double speedDelt = speed23 - speed12;

                    // Average of the two speeds, used as the speed at a1; sp2_12 below is the
                    // speed at a2 in the same way.
                    double sp1 = speed01 + 0.5 * espdDelt;
                    double sp2_12 = speed12 + 0.5 * speedDelt;

                    // Speed fell through the positive threshold.
                    if (sp1 > sp2 && sp2_12 < sp2)
                    {
                        AddStateCicleDate(s, result, Math.Abs((sp1 - sp2) / espdDelt), a1, speed12, tzvs);
                    }
                    if (sp1 < -sp2 && sp2_12 > -sp2)
                    {
                        AddStateCicleDate(s, result, Math.Abs((-sp2 - sp1) / espdDelt), a1, speed12, tzvs);
                    }
                    // Speed changed from positive to negative. For example, speeds 0.09, 0.01 and
                    // -0.07 give a slope of -0.08 and speeds 0.05 and -0.03, so the station is
                    // |0.05 / -0.08| = 0.625 days after a1.
                    if (sp1 > 0 && sp2_12 < 0)
                    {
                        AddStateCicleDate(rs, result, Math.Abs(sp1 / espdDelt), a1, speed12, tzvs);
                    }
                    if (sp1 < 0 && sp2_12 > 0)
                    {
                        AddStateCicleDate(ds, result, Math.Abs(sp1 / espdDelt), a1, speed12, tzvs);
                    }
                    // Speed fell through the negative threshold.
                    if (sp1 > -sp2 && sp2_12 < -sp2)
                    {
                        AddStateCicleDate(r, result, Math.Abs((sp1 + sp2) / espdDelt), a1, speed12, tzvs);
                    }
                    if (sp1 < sp2 && sp2_12 > sp2)
                    {
                        AddStateCicleDate(d, result, Math.Abs((sp2 - sp1) / espdDelt), a1, speed12, tzvs);
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Records a state with the longitude extrapolated by part days at speed sp2, in sidereal
        /// terms when a sidereal mode is on.
        /// </summary>
        private void AddStateCicleDate(string state, List<StateCicleDate> result, double part,
                    EphemerideOne a1, double sp2, List<TimeZoneValues> tzvs)
        {
            if (ZodType > 0)
            {
                result.Add(new StateCicleDate(state, a1.GetSidVal() + part * sp2, a1.DateId.AddDays(part), tzvs));
            }
            else
            {
                result.Add(new StateCicleDate(state, a1.Angle + part * sp2, a1.DateId.AddDays(part), tzvs));
            }
        }

        /// <summary>
        /// Disposes the ephemeris connection.
        /// </summary>
        public void Dispose()
        {
            astroCon.Dispose();
        }
    }
}
