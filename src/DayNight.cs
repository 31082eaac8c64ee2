using System;
using System.Linq;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A sunrise or sunset event. Subclasses set state and time in their constructors.
    /// </summary>
    public abstract class DayNight
    {
        protected DayState state;
        protected DateTime time;

        public DayState State
        {
            get
            {
                return this.state;
            }
        }

        public string Time
        {
            get
            {
                // This uses the current culture's default DateTime format.
                return time.ToString();
            }
        }

        public DateTime TimeValue
        {
            get
            {
                return time;
            }
        }
    }

    public class SunSet : DayNight
    {
        public SunSet(DateTime t)
        {
            time = t;
            state = DayState.SunSet;
        }
    }

    public class SunRise : DayNight
    {
        public SunRise(DateTime t)
        {
            time = t;
            state = DayState.SunRice;
        }
    }

    /// <summary>
    /// One row of a planetary hours table, or, through the second constructor, a lunar day row.
    /// </summary>
    public class PlanetClockLine
    {
        private string planet;

        public string Number { get; private set; }

        public DateTime DateTimeValue { get; set; }

        public string Time { get; private set; }

        public string Planet
        {
            get
            {
                return planet;
            }
        }

        public PlanetClockLine(int n, DateTime dt, Planet pl)
        {
            Number = n.ToString();
            DateTimeValue = dt;
            Time = StaticAstroData.ToStringOptimal(DateTimeValue);
            var sky = SkyInstance.ListSkyInst.FirstOrDefault(p => p.PlanetEnum == pl);
            // Planet stays null when no sky instance matches pl.
            if (sky != null)
                planet = sky.SkyInstanceName;
        }

        /// <summary>
        /// For this lunar day row, Number and Planet stay null. Time comes from a mask in which DD
        /// and MM are replaced, for example DD.MM with day 5 and month 3 gives 5.3.
        /// </summary>
        public PlanetClockLine(DateTime dt, int day, int month)
        {
            DateTimeValue = dt;
            var mask = Android.App.Application.Context.GetString(Resource.String.MaskLunD);
            Time = mask.Replace("DD", day.ToString()).Replace("MM", month.ToString());
        }
    }
}
