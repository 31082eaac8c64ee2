using System;

namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Системы домов: по Знаку(Whole sign),по Планете(11 штук)
    /// </summary>
    public class HomesWholeSign : HomesBase
        {
        /// <summary>
        /// Values below 12 choose a whole-sign variant; 13..22 choose the planet whose longitude
        /// starts the first house.
        /// </summary>
        int key;

        public override bool IsMcIsTen => false;

        public HomesWholeSign(int n) => key = n;
        /// <summary>
        /// Planet values map onto keys from 13 upward, matching the switch in GetPlanet.
        /// </summary>
        public HomesWholeSign(Planet pl) => key = (int)pl + 13;

        double GetPlanet(EphemerideBase eph)
            {
            // Anything other than EphemeridesMidle, or a key without a case, yields 0, so the
            // first house starts at 0° Aries.
            if (!(eph is EphemeridesMidle ephm)) return 0;

            switch (key)
                {
                case 13: return ephm.Sun;
                case 14: return ephm.Moon;
                case 15: return ephm.Mercury;
                case 16: return ephm.Venus;
                case 17: return ephm.Mars;
                case 18: return ephm.Jupiter;
                case 19: return ephm.Saturn;
                case 20: return ephm.Uranus;
                case 21: return ephm.Neptune;
                case 22: return ephm.Pluto;
                }
            return 0;
            }

        public override int Key => key;

        /// <summary>
        /// The four missing cusps are filled from third plus 30..180, continuing the 30° spacing.
        /// </summary>
        public override double[] GetAllHouses()
            {
            double[] arr = new double[12];
            arr[0] = HousesGroup.First;
            arr[1] = HousesGroup.Second;
            arr[2] = HousesGroup.Third;
            arr[3] = StaticAstroData.ToAngle360(HousesGroup.Third + 30);
            arr[4] = StaticAstroData.ToAngle360(HousesGroup.Third + 60);
            arr[5] = StaticAstroData.ToAngle360(HousesGroup.Third + 90);
            arr[6] = StaticAstroData.ToAngle360(HousesGroup.Third + 120);
            arr[7] = StaticAstroData.ToAngle360(HousesGroup.Third + 150);
            arr[8] = StaticAstroData.ToAngle360(HousesGroup.Third + 180);
            arr[9] = HousesGroup.Tenth;
            arr[10] = HousesGroup.Eleventh;
            arr[11] = HousesGroup.Twelvth;
            AllHoses = arr;
            return arr;
            }

        public override Houses GetHouses(EphemerideBase eph)
            {

            SetEu(eph.DateId);

            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);

            if (ramc > 90 && ramc <= 270)
                {
                asc += 180; mc += 180;
                }

            if (StaticAstroData.IsLeftToLine(vx, mc)) // IsLeftToLine
                vx += 180;

            if (eph.DeltaSid > 0)
                {
                asc -= eph.DeltaSid;
                // Only asc is wrapped here, because the sign floor below needs it in 0..360.
                if (asc < 0) asc += 360;
                mc -= eph.DeltaSid; vx -= eph.DeltaSid;
                }

            double en;
            // Key 5 floors asc to its sign; other keys add 1° first, wrapping at 360, so asc 359.5
            // gives 0 instead of 330.
            if (key > 11)
                 en = GetPlanet(eph);
            else en = key == 5 ? Math.Floor(asc / 30) * 30 : Math.Floor(((asc + 1) >= 360 ? (asc + 1) - 360 : asc + 1) / 30) * 30;

            // Cusps run from en in 30° steps; en+270..en+330 fill the tenth to twelfth houses.
            HousesGroup = new Houses(ramc, mc, asc, en, en + 30, en + 60,
                en + 270, en + 300, en + 330, vx);

            return HousesGroup;
            }
        }
    }
