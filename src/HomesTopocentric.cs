using System;

namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Топоцентрическая система координат или домов Сайта. 
    /// </summary>
    public class HomesTopocentric : HomesBase
        {
        /// <summary>
        /// Дома
        /// </summary>
        public override Houses GetHouses(EphemerideBase eph)
            {
            // Polar charts fall back to the base calculation, so none of the cusp formulas below
            // run there.
            if (isPolar) return base.GetHouses(eph);

            isAscInOne = true;
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);

            // When RAMC lies in (90, 270] the arctangent-based angles land in the opposite half of
            // the circle, so the ascendant and midheaven are turned by 180°.
            if (ramc > 90 && ramc <= 270)
                {
                asc += 180; mc += 180;
                }

            // The vertex is flipped by 180° when it falls on the wrong side of the MC line, so it
            // stays on the western side relative to the midheaven.
            if (StaticAstroData.IsLeftToLine(vx, mc)) // IsLeftToLine
                vx += 180;

            double x = (ramc + 30) * nepi;
            double y = (ramc + 60) * nepi;
            double z = (ramc + 120) * nepi;
            double w = (ramc + 150) * nepi;

            // Pole heights for the intermediate cusps use one third and two thirds of tgf, e.g.
            // tgf = 0.9 gives atan(0.3) and atan(0.6).
            double g1 = tgf / 3;
            double hEleven = Math.Atan(g1);
            double hTwelv = Math.Atan(2 * g1);
            double le = Math.Atan(Math.Tan(hEleven) / Math.Cos(x));
            double tw = Math.Atan(Math.Tan(hTwelv) / Math.Cos(y));
            double te = Math.Atan(Math.Tan(hTwelv) / Math.Cos(z));
            double el = Math.Atan(Math.Tan(hEleven) / Math.Cos(w));

            double second = pi * Math.Atan(Math.Tan(x) * Math.Cos(le) / Math.Cos(le + eu));
            double third = pi * Math.Atan(Math.Tan(y) * Math.Cos(tw) / Math.Cos(tw + eu));
            double tenth = pi * Math.Atan(Math.Tan(z) * Math.Cos(te) / Math.Cos(te + eu));
            double eleven = pi * Math.Atan(Math.Tan(w) * Math.Cos(el) / Math.Cos(el + eu));
            // The sidereal offset is subtracted from every angle only when it is positive; zero or
            // negative leaves tropical values.
            if (eph.DeltaSid > 0)
                {
                asc -= eph.DeltaSid; mc -= eph.DeltaSid;  second -= eph.DeltaSid; third -= eph.DeltaSid;
                tenth -= eph.DeltaSid; eleven -= eph.DeltaSid; vx -= eph.DeltaSid;
                }

            HousesGroup = new Houses(ramc, mc, asc, tenth, eleven, second, third, vx);
            return HousesGroup;
            }

        /// <summary>
        /// Key values identify the house system and must stay unique across all HomesBase
        /// subclasses.
        /// </summary>
        public override int Key => 9;
        }
    }
