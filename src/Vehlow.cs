namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Система домов Welho / Welhow
    /// </summary>
    public class Vehlow : HomesBase
        {
        /// <summary>
        /// The MC does not mark the tenth cusp here; all cusps are offset from the ascendant.
        /// </summary>
        public override bool IsMcIsTen => false;

        public override Houses GetHouses(EphemerideBase eph)
            {
            SetEu(eph.DateId);

            double ramc = Ramc(eph.TimeSid, eph.DateId);

            double asc = GetAsc(ramc);
            double mc = GetMc(ramc);
            double vx = GetVertex(ramc);
            if (ramc > 90 && ramc <= 270)
                {
                asc += 180;mc += 180;
                }
            if (StaticAstroData.IsLeftToLine(vx, mc)) // IsLeftToLine
                vx += 180;

            if (eph.DeltaSid > 0)
                {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid; vx -= eph.DeltaSid;
                }

            // The ascendant sits in the middle of the first house, so the first cusp is asc-15,
            // e.g. asc 100 gives cusps 85, 115, 145.
            HousesGroup = new Houses(ramc, mc, asc, asc - 15,
                asc + 15, asc + 45, asc + 255, asc + 285, asc + 315, vx);

            return HousesGroup;
            }

        public override int Key => 12;
        /// <summary>
        /// Missing cusps continue from third in 30° steps, so all twelve stay evenly spaced.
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
        }
    }
