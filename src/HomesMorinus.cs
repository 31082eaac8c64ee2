using System;

namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Домиция по Морину. Меридианная Прямосферическая система или Analogus Houses
    /// </summary>
    public class HomesMorinus : HomesBase
        {
        /// <summary>
        /// The MC is kept only as an angle; the tenth cusp is computed separately from RAMC + 120.
        /// </summary>
        public override bool IsMcIsTen => false;

        public override Houses GetHouses(EphemerideBase eph)
            {

            SetEu(eph.DateId);

            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double asc = GetAsc(ramc);
            double mc = GetMc(ramc);

            // Cusps step 30° along the equator from RAMC and are projected by multiplying tan by
            // cos of the obliquity.
            double first = ramc * nepi;
            double h1 = (ramc + 30) * nepi;
            double h2 = (ramc + 60) * nepi;
            double h3 = (ramc + 90) * nepi;
            double h4 = (ramc + 120) * nepi;
            double h5 = (ramc + 150) * nepi;

            double eleven = pi * Math.Atan(Math.Tan(first) * cose);
            double twelvth = pi * Math.Atan(Math.Tan(h1) * cose);
            double second = pi * Math.Atan(Math.Tan(h2) * cose);
            double third = pi * Math.Atan(Math.Tan(h3) * cose); 
            double tenth = pi * Math.Atan(Math.Tan(h4) * cose);
            double eleventh = pi * Math.Atan(Math.Tan(h5) * cose);

            double vx = GetVertex(ramc);

            // Only asc and mc are turned here; the cusp values already come out of atan and are
            // normalised later by Houses.
            if (ramc > 90 && ramc <= 270)
                {
                asc += 180; mc += 180;
                }
            if (StaticAstroData.IsLeftToLine(vx, mc)) // IsLeftToLine
                vx += 180;
            
            if (eph.DeltaSid > 0)
                {
                asc -= eph.DeltaSid; mc -= eph.DeltaSid; second -= eph.DeltaSid;
                third -= eph.DeltaSid; eleven -= eph.DeltaSid; eleventh -= eph.DeltaSid; twelvth -= eph.DeltaSid;
                tenth -= eph.DeltaSid; vx -= eph.DeltaSid;
                }

            // Argument order is first, second, third, tenth, eleventh, twelfth, so the names of
            // the locals do not match their slots.
            HousesGroup = new Houses(ramc, mc, asc, third, tenth, eleventh, eleven, twelvth, second, vx);
            return HousesGroup;
            }

        public override int Key => 11;
        public override double[] GetAllHouses()
            { return GetAllHousesMeridian(); }
        }
    }
