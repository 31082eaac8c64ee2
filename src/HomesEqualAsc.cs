namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Равнодомная система координат или домов от точки. Также система домов Сассанидов, Найбиида или 30°
    /// </summary>
    public class HomesEqualAsc : HomesBase
        {
        /// <summary>
        /// In this system the tenth cusp is not the MC; cusps are laid out from the ascendant.
        /// </summary>
        public override bool IsMcIsTen => false;
        
        public override bool IsAscIsOne => true;

        public override int Key => 3;

        public override Houses GetHouses(EphemerideBase eph)
            {
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double asc = GetAsc(ramc);
            double mc = GetMc(ramc);
            double vx = GetVertex(ramc);

            if (ramc > 90 && ramc <= 270)
                {
                asc += 180; mc += 180;
                }

            if (StaticAstroData.IsLeftToLine(vx, mc)) // IsLeftToLine
                vx += 180;

            // The sidereal shift is applied before the cusps are derived, so every cusp inherits
            // it from asc.
            if (eph.DeltaSid > 0)
                {
                asc -= eph.DeltaSid; mc -= eph.DeltaSid; vx -= eph.DeltaSid;
                }

            // Cusps are asc, asc+30, asc+60 and asc+270, asc+300, asc+330; Houses normalises each
            // into 0..360, e.g. asc 350 gives second 20.
            HousesGroup = new Houses(ramc, mc, asc, asc,
                asc + 30, asc + 60, asc + 270, asc + 300, asc + 330, vx);
            return HousesGroup;
            }

        /// <summary>
        /// Fills the four missing cusps as asc+90..asc+240 so the twelve entries stay 30° apart, in
        /// order from the first house.
        /// </summary>
        public override double[] GetAllHouses()
            {
            double[] arr = new double[12];
            arr[0] = HousesGroup.Asc;
            arr[1] = HousesGroup.Second;
            arr[2] = HousesGroup.Third;
            arr[3] = StaticAstroData.ToAngle360(HousesGroup.Asc + 90);
            arr[4] = StaticAstroData.ToAngle360(HousesGroup.Asc + 120);
            arr[5] = StaticAstroData.ToAngle360(HousesGroup.Asc + 150);
            arr[6] = StaticAstroData.ToAngle360(HousesGroup.Asc + 180);
            arr[7] = StaticAstroData.ToAngle360(HousesGroup.Asc + 210);
            arr[8] = StaticAstroData.ToAngle360(HousesGroup.Asc + 240);
            arr[9] = HousesGroup.Tenth;
            arr[10] = HousesGroup.Eleventh;
            arr[11] = HousesGroup.Twelvth;
            // Cached in AllHoses so later readers get the same array without recomputing.
            AllHoses = arr;
            return arr;
            }

        }
    }
