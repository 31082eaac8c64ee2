using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Interpolates fixed-star positions between two monthly database rows.
    /// </summary>
    public class FixedStarsDataContext
    {
        private SQLiteConnection starsCon;
        private int dateNumber;

        private FixedStars fs1;
        private FixedStars fs2;
        private string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public FixedStarsDataContext()
        {
            starsCon = new SQLiteConnection(Path.Combine(dbPath, "Stars160"), true);
            ListStars = starsCon.Query<StarsNames>("SELECT * FROM StarsNames");
        }

        public List<StarsNames> ListStars { get; private set; }

        public void SetStars(DateTime datetime, double gmt = 0)
        {
            // Shifts local time to GMT by subtracting the offset, so +3 at 10:00 becomes 07:00.
            var dtime = gmt != 0 ? datetime.AddHours(-gmt) : datetime;
            var dnum = dtime.Year * 100 + dtime.Month;
            // Both monthly rows are reloaded only when the month changes; a missing row leaves
            // values untouched.
            if (fs1 == null || fs2 == null || dnum != dateNumber)
            {
                // DateId is year*100+month; December rolls to January of the next year, e.g.
                // 202412 -> 202501.
                var dnum2 = dtime.Month == 12 ? (dtime.Year + 1) * 100 + 1 : dtime.Year * 100 + dtime.Month + 1;
                fs1 = starsCon.Query<FixedStars>("SELECT * FROM FixedStars WHERE DateId=?", dnum).FirstOrDefault();
                fs2 = starsCon.Query<FixedStars>("SELECT * FROM FixedStars WHERE DateId=?", dnum2).FirstOrDefault();
                dateNumber = dnum;
            }

            if (fs1 != null && fs2 != null)
            {
                // Fraction of the month elapsed, 0 to just under 1: day 16 at 12:00 in a 30-day
                // month gives (15 + 0.5) / 30 ≈ 0.517.
                float pp = (dtime.Day - 1 + dtime.TimeOfDay.ToTimeNum()) / DateTime.DaysInMonth(dtime.Year, dtime.Month);

                foreach (var item in ListStars)
                {
                    var ang = GetAngleBetween((float)item.Property.GetValue(fs1), (float)item.Property.GetValue(fs2), pp);
                    item.Value = ang;
                }

                if (AstroDataContext.ZodType > 0)
                {
                    var fee = StaticAstroData.Eph;
                    if (fee != null)
                    {
                        foreach (var item in ListStars)
                        {
                            // Sidereal correction; adding 360 keeps values non-negative.
                            item.Value -= fee.DeltaSid;
                            if (item.Value < 0)
                                item.Value += 360;
                        }
                    }
                }

            }
        }

        private float GetAngleBetween(float planetAngle1, float planetAngle2, float part)
        {
            float d = planetAngle2 - planetAngle1;
            // if difference is bigger than 180, the shortest path between these two is the other way around
            if (d > 180)
                d -= 360;
            if (d < -180)
                d += 360;
            // Result is wrapped back into 0..360, e.g. 350 + 20*0.5 = 360 -> 0.
            float ax = planetAngle1 + d * part;
            if (ax >= 360)
                ax -= 360;
            if (ax < 0)
                ax += 360;
            return ax;
        }

    }

}
