using Android.App;
using System;
using System.Collections.Generic;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Moon cycle event that is a phase (Number holds the phase angle), an aspect to another
    /// planet, a sign entry, or a numbered day. Which constructor ran decides which fields stay
    /// null.
    /// </summary>
    public class MoonCicleDate : CicleDate
    {
        /// <summary>
        /// These are read once from the application context when the type is first used, so they
        /// keep the language that was active at that moment.
        /// </summary>
        private static string nov = Application.Context.GetString(Resource.String.CicleNov);
        private static string ful = Application.Context.GetString(Resource.String.CicleFul);
        private static string dtFullPro = Application.Context.GetString(Resource.String.dtFull);
        private SkyInstance planet;
        private Aspect aspect = null;
        private Zodiac zodiak = null;

        public int AspectSymvol
        {
            get
            {
                if (aspect == null)
                    return 0;
                return aspect.ResourceId;
            }
        }

        public bool IsLastAspect
        {
            get
            {
                if (aspect == null)
                    return false;
                if (planet == null)
                    return false;
                // Only aspects whose Type value is below 5, with planets whose PlanetEnum value is
                // below 10, count here.
                if ((int)aspect.Type < 5 && (int)planet.PlanetEnum < 10)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Number is -1 so that none of the phase icons in PhaseSymvol match.
        /// </summary>
        public MoonCicleDate(DateTime date, IEnumerable<TimeZoneValues> timeZones)
            : base(date, timeZones, false)
        {
            Number = -1;
        }

        public MoonCicleDate(DateTime date, IEnumerable<TimeZoneValues> timeZones, int num)
            : base(date, timeZones, false)
        {
            Number = num;
            // Only the 0 and 180 phases get a label with a suffix. Other angles keep whatever
            // dateShow the base constructor set.
            if (num == 0)
                dateShow = StaticAstroData.ToStringOptimal(this.DateCicleLocal) + " " + nov;
            if (num == 180)
                dateShow = StaticAstroData.ToStringOptimal(this.DateCicleLocal) + " " + ful;
        }

        public MoonCicleDate(DateTime date, IEnumerable<TimeZoneValues> timeZones, SkyInstance inst)
            : base(date, timeZones, false)
        {
            Number = -1;
            this.planet = inst;
        }

        public MoonCicleDate(SkyInstance pl, Aspect asp, DateTime date, IEnumerable<TimeZoneValues> timeZones)
            : base(date, timeZones, false)
        {
            this.planet = pl;
            this.aspect = asp;
            Number = -1;
        }

        /// <summary>
        /// This constructor skips the time zone list and applies a fixed offset. For example, 12:00
        /// UTC with gmt 3 gives a local time of 15:00.
        /// </summary>
        public MoonCicleDate(SkyInstance pl, Aspect asp, DateTime date, double gmt)
        {
            this.DateCicle = date;
            this.GmtValue = gmt;
            this.DateCicleLocal = date.AddHours(gmt);
            this.planet = pl;
            this.aspect = asp;
            Number = -1;
        }

        public MoonCicleDate(Zodiac sign, DateTime date, IEnumerable<TimeZoneValues> timeZones)
            : base(date, timeZones, false)
        {
            Number = -1;
            this.zodiak = sign;
        }

        public MoonCicleDate(int day, DateTime date, IEnumerable<TimeZoneValues> timeZones)
            : base(date, timeZones, false)
        {
            Number = day;
            // Days 0 and 1 keep the base dateShow. Every later day shows the same fixed text.
            if (day > 1)
                dateShow = dtFullPro;
        }

        public Zodiac Zodiak
        {
            get
            {
                return this.zodiak;
            }
        }

        public int Number { get; private set; }

        public int Sign
        {
            get
            {
                if (zodiak == null)
                    return 0;
                return this.zodiak.ResourceId;
            }
        }

        public string ZodSim
        {
            get
            {
                if (this.zodiak == null)
                    return null;
                return this.zodiak.Symvol;
            }
        }

        /// <summary>
        /// With no planet, this falls back to the sign icon. It returns 0 when there is neither a
        /// planet nor a sign.
        /// </summary>
        public int PlanetSymvol
        {
            get
            {
                if (this.planet == null)
                {
                    if (Sign > 0)
                        return Sign;
                    return 0;
                }
                return this.planet.GetResourceId();
            }
        }

        /// <summary>
        /// The icons cover only the eight multiples of 45 degrees. Any other Number, including -1,
        /// gives 0.
        /// </summary>
        public int PhaseSymvol
        {
            get
            {
                if (StaticAstroData.IsDarkMode)
                    switch (Number)
                    {
                        case 0:
                            return Resource.Drawable.Black;
                        case 180:
                            return Resource.Drawable.Ball1;
                        case 45:
                            return Resource.Drawable.Symv45br;
                        case 90:
                            return Resource.Drawable.Symv90br;
                        case 135:
                            return Resource.Drawable.Symv135br;
                        case 225:
                            return Resource.Drawable.Symv225br;
                        case 270:
                            return Resource.Drawable.Symv270br;
                        case 315:
                            return Resource.Drawable.Symv315br;
                    }
                else
                    switch (Number)
                    {
                        case 0:
                            return Resource.Drawable.Black0;
                        case 180:
                            return Resource.Drawable.Ball;
                        case 45:
                            return Resource.Drawable.Symv45bl;
                        case 90:
                            return Resource.Drawable.Symv90bl;
                        case 135:
                            return Resource.Drawable.Symv135bl;
                        case 225:
                            return Resource.Drawable.Symv225bl;
                        case 270:
                            return Resource.Drawable.Symv270bl;
                        case 315:
                            return Resource.Drawable.Symv315bl;
                    }
                return 0;
            }
        }

        public override string Title
        {
            get
            {
                // The title is built once and cached. Changing the language later does not rebuild
                // it.
                if (string.IsNullOrEmpty(title))
                {
                    if (zodiak == null)
                    {
                        if (aspect == null)
                        {
                            // Index 2 of ListSkyInst is used as the Moon entry in every title.
                            title = SkyInstance.ListSkyInst[2].SkyInstanceName;
                            if (Number == 0)
                                title = nov + title;
                            if (Number == 180)
                                title = ful + title;
                        }
                        else
                        {
                            // In the aspect case, planet is dereferenced without a check, so the
                            // aspect constructors must also receive a planet.
                            title = aspect.NameFull + " " + SkyInstance.ListSkyInst[2].SkyInstanceName + " - " + planet.SkyInstanceName;
                        }
                    }
                    else
                    {
                        title = SkyInstance.ListSkyInst[2].SkyInstanceName + Zodiac.Inv + zodiak.NameShow;
                    }
                }
                return title;
            }
        }

    }
}
