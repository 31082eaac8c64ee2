using System;

namespace AstrologicalChartsFree
{
    public class EphemerideSunTime
    {
        public DateTime DateId { get; set; }

        public float TimeSid { get; set; }

        public float Sun { get; set; }
    }

    public class SunValueTime
    {
        public float TimeSid { get; set; }

        public float Sun { get; set; }

        public SunValueTime()
        {
        }

        /// <summary>
        /// This interpolates a value between two samples, where part is the fraction from s1 to s2.
        /// </summary>
        public SunValueTime(EphemerideSunTime s1, EphemerideSunTime s2, float part)
        {
            TimeSid = (GetTimeBetween(s1.TimeSid, s2.TimeSid, part));
            Sun = (GetAngleBetween(s1.Sun, s2.Sun, part));
        }

        private float GetAngleBetween(float planetAngle1, float planetAngle2, float part)
        {
            // This takes the short way around the circle. For example, 350 to 10 is treated as
            // +20, not -340.
            var delta = planetAngle2 - planetAngle1;
            if (delta > 180f)
                delta -= 360f;
            if (delta < -180f)
            {
                delta += 360f;
            }

            var dd = planetAngle1 + delta * part;

            // There is no check for a negative result, so a value below 0 can be returned here,
            // unlike in EphemeridesMidle.
            if (dd >= 360f)
                dd -= 360f;
            return dd;
        }

        private float GetTimeBetween(float time1, float time2, float part)
        {
            var delta = time2 - time1;
            // Sidereal time wraps at 24 hours. For example, 23 to 1 is treated as +2 hours.
            if (delta > 12f)
                delta -= 24f;
            if (delta < -12f)
            {
                delta += 24f;
            }

            var dd = time1 + delta * part;

            if (dd >= 24f)
                dd -= 24f;
            return dd;
        }
    }
}
