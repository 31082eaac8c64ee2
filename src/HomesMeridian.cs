using System;

namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Domiciles / Meridian Houses / Analogus Houses / Horizontal system / houses
    /// </summary>
    public class HomesMeridian : HomesBase
        {
        /// <summary>
        /// Cusps are projected from the equator through the ecliptic pole, so they depend on RAMC
        /// and obliquity only, not on latitude.
        /// </summary>
        public override Houses GetHouses(EphemerideBase eph)
            {

            SetEu(eph.DateId);

            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double asc = GetAsc(ramc);
            double mc = GetMc(ramc);

            // Each intermediate cusp is RAMC plus a multiple of 30° converted to radians before
            // tan is taken.
            double hEleven = (ramc + 30) * nepi;
            double hTwelv = (ramc + 60) * nepi;
            double hFirst = (ramc + 90) * nepi;
            double hSecond = (ramc + 120) * nepi;
            double hThird = (ramc + 150) * nepi;

            // Tenth is taken as the MC, so it is turned by 180° together with mc below.
            double tenth = mc, eleventh = pi * Math.Atan(Math.Tan(hEleven) / cose), twelvth = pi * Math.Atan(Math.Tan(hTwelv) / cose), 
                second = pi * Math.Atan(Math.Tan(hSecond) / cose), third = pi * Math.Atan(Math.Tan(hThird) / cose);

            double first = pi * Math.Atan(Math.Tan(hFirst) / cose);

            double vx = GetVertex(ramc);

            if (ramc > 90 && ramc <= 270)
                {
                asc += 180; mc += 180; tenth += 180;
                }
            if (StaticAstroData.IsLeftToLine(vx, mc)) // IsLeftToLine
                vx += 180;
            
            // Every angle, including tenth, gets the same sidereal offset so the cusps keep their
            // spacing.
            if (eph.DeltaSid > 0)
                {
                asc -= eph.DeltaSid; mc -= eph.DeltaSid;  tenth -= eph.DeltaSid; eleventh -= eph.DeltaSid;
                twelvth -= eph.DeltaSid; second -= eph.DeltaSid; first -= eph.DeltaSid; third -= eph.DeltaSid;
                vx -= eph.DeltaSid;
                }

            // Arguments follow the ten-angle constructor order: first, second, third, tenth,
            // eleventh, twelfth.
            HousesGroup = new Houses(ramc, mc, asc, first, second, third, tenth, eleventh, twelvth, vx);
            return HousesGroup;
            }

        public override int Key => 10;
        public override double[] GetAllHouses()
            { return GetAllHousesMeridian(); }
        }
    }
