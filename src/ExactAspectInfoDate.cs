using System;
using System.Collections.Generic;

using Android.App;
using Android.Graphics;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Dated exact aspect for a transit-transit or transit-natal pair, with zodiac positions and
    /// houses for each side.
    /// </summary>
    public class ExactAspectInfoDate : CicleDate
    {
        #region Fields

        SkyInstance inst1;
        SkyInstance inst2;

        bool isTransitNatal;

        #endregion

        #region Constructors

        public ExactAspectInfoDate(DateTime date, Aspect asp, SkyInstance transit1, SkyInstance transit2, HomesBase hb, EphemeridesMidle eph, IEnumerable<TimeZoneValues> timeZones) : base(date, timeZones)
        {
            AspectInst = asp;
            inst1 = transit1;
            inst2 = transit2;
            var degree1 = transit1.PropertyFuncDegree(eph);
            var degree2 = transit2.PropertyFuncDegree(eph);
            ValueZod1 = StaticAstroData.ToDegreeMinuteZod(degree1);
            ValueZod2 = StaticAstroData.ToDegreeMinuteZod(degree2);
            // Houses are recomputed for this ephemeris moment before any house name is read,
            // because hb holds state from the last call.
            hb.GetHouses(eph);
            hb.GetAllHouses();
            HouseNumber1 = hb.GetHouseName(degree1);
            HouseNumber2 = hb.GetHouseName(degree2);
            if(StaticAstroData.IsDarkMode)
                TextColor = Color.White;
            else
                TextColor = Color.Black;
        }

        /// <summary>
        /// Transit to natal. The natal degree and house come from the fixed natal data, and
        /// HouseNumber2in1 gives the transit planet's natal house.
        /// </summary>
        public ExactAspectInfoDate(DateTime date, Aspect asp, SkyInstance transit, SkyInstance natal, HomesBase hb, double valueNatal, EphemeridesMidle eph, IEnumerable<TimeZoneValues> timeZones) : base(date, timeZones)
        {
            isTransitNatal = true;
            AspectInst = asp;
            inst1 = transit;
            inst2 = natal;
            var degree = transit.PropertyFuncDegree(eph);
            ValueZod1 = StaticAstroData.ToDegreeMinuteZod(degree);
            ValueZod2 = StaticAstroData.ToDegreeMinuteZod(valueNatal);
            hb.GetHouses(eph);
            hb.GetAllHouses();
            HouseNumber1 = hb.GetHouseName(degree);
            HouseNumber2 = StaticAstroData.Hb.GetHouseName(valueNatal);
            HouseNumber2in1 = StaticAstroData.Hb.GetHouseName(degree);
            if(StaticAstroData.IsDarkMode)
                TextColor = Color.RoyalBlue;
            else
                TextColor = Color.Blue;
        }

        #endregion

        #region Public Properties

        public int PlanetRes2 { get { return inst2.GetResourceId(); } }

        public int PlanetRes1 {
            get 
            {
                // Transit planets in a transit-natal pair use their second icon so they differ
                // from natal ones.
                if(isTransitNatal)
                    return inst1.ResourceId2; 
                return inst1.GetResourceId();
            }
        }

        public override string Title
        {
            get
            {
                if (string.IsNullOrEmpty(title))
                {
                    if(isTransitNatal)
                        title = String.Format("{0} {1} {2} - {3} {4}", AspectInst.NameFull, Application.Context.GetString(Resource.String.to_transit), inst1.SkyInstanceName, Application.Context.GetString(Resource.String.to_natal), inst2.SkyInstanceName);
                    else
                        title = String.Format("{0} {1} - {2}", AspectInst.NameFull, inst1.SkyInstanceName, inst2.SkyInstanceName);
                }
                return title;
            }
        }

        public InfoResult ValueZod1 { get; private set; }
        public InfoResult ValueZod2 { get; private set; }

        public string HouseNumber1 { get; private set; }
        public string HouseNumber2 { get; private set; }

        public Color TextColor { get; private set; }

        public Aspect AspectInst { get; private set; }

        public string HouseNumber2in1 { get; private set; }

        #endregion
    }
}
