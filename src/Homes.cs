using System;
using System.Collections.Generic;
using System.Linq;


namespace AstrologicalChartsFree
{
    public class HomesBase
    {
        private static Dictionary<int, Func<HomesBase>> dictInst;
        public static double pi;
        public static double nepi;

        protected double sine;
        protected double cose;
        protected double eu;
        protected double lngHours;
        protected double tgf;
        protected double sinf;
        /// <summary>
        /// Starts at 1, which is cos(0), so code that divides by cosf behaves as at latitude 0
        /// until TangLat is assigned.
        /// </summary>
        protected double cosf = 1;
        protected double tgfPolar;
        protected bool isPolar;
        protected bool isAscInOne;
        public static int zm;
        private bool isVeryPolar;
        private double limitLat = 66.5;

        public HomesBase() { }

        /// <summary>
        /// Registers one factory per house-system tag. Each call to GetInstance builds a fresh
        /// instance, so no house state is shared between callers.
        /// </summary>
        static HomesBase()
        {
            dictInst = new Dictionary<int, Func<HomesBase>>();
            // Degrees per radian (180/π). Multiplying a radian result by pi converts it to
            // degrees.
            pi = 57.29577951308232;
            // Radians per degree (π/180). Every angle in degrees is multiplied by nepi before any
            // Math trig call.
            nepi = 0.017453292519943295;
            zm = -1;
            dictInst.Add(2, GetEqualMc);
            dictInst.Add(3, GetEqualAsc);
            dictInst.Add(0, GetPlacidusa);
            dictInst.Add(1, GetKoxa);
            dictInst.Add(4, GetRegiomontanusa);
            dictInst.Add(5, GetWholeSign);
            dictInst.Add(6, GetWholeSign1);
            dictInst.Add(7, GetPorphiriy);
            dictInst.Add(8, GetCampanusa);
            dictInst.Add(9, GetTopocentric);
            dictInst.Add(10, GetMeridian);
            dictInst.Add(11, GetMorinus);
            dictInst.Add(12, GetVehlow);

            // nonstansarts houses

            dictInst.Add(13, GetWholeSun);
            dictInst.Add(14, GetWholeMoon);
            dictInst.Add(15, GetWholeMercury);
            dictInst.Add(16, GetWholeVenus);
            dictInst.Add(17, GetWholeMars);
            dictInst.Add(18, GetWholeJupiter);
            dictInst.Add(19, GetWholeSaturn);
            dictInst.Add(20, GetWholeUranus);
            dictInst.Add(21, GetWholeNeptune);
            dictInst.Add(22, GetWholePluto);

        }

        /// <summary>
        /// True when the ascendant is not cusp 1. That is the case at polar latitudes, for the
        /// MC-based equal system (2), both whole-sign variants (5, 6), and every tag above 9.
        /// </summary>
        public bool AscNoFirstHouse => isPolar || Key == 2 || Key == 5 || Key == 6 || Key > 9;
        public HomesBase(DateTime dt, double lat, double lng)
        {
            SetEu(dt);
            TangLat = lat;
            LngHours = lng;
        }
        /// <summary>
        /// Obliquity of the ecliptic, decreasing linearly with the years since 1900. Example: June
        /// 2000 gives 2000.5 - 1900 = 100.5, so eu = 23.452294 - 0.00013012*100.5/100 ≈ 23.45216°.
        /// Callers must run this before any cusp formula, because sine and cose feed them all.
        /// </summary>
        protected void SetEu(DateTime date)
        {
            eu = (23.452294 - 0.00013012 * ((date.Year + date.Month / 12.0) - 1900.0) / 100.0) * nepi;
            sine = Math.Sin(eu);
            cose = Math.Cos(eu);
        }

        public static HomesBase GetPlacidusa()
        {
            return new HomesPlacidusa();
        }
        public static HomesBase GetKoxa()
        {
            return new HomesKoxa();
        }

        public static HomesBase GetEqualMc()
        {
            return new HomesEqualMc();
        }
        public static HomesBase GetEqualAsc()
        {
            return new HomesEqualAsc();
        }
        public static HomesBase GetRegiomontanusa()
        {
            return new HomesRegiomontanusa();
        }

        public static HomesBase GetPorphiriy()
        {
            return new HomesPorphiriy();
        }
        public static HomesBase GetCampanusa()
        {
            return new HomesCampanusa();
        }
        public static HomesBase GetTopocentric()
        {
            return new HomesTopocentric();
        }
        public static HomesBase GetMeridian()
        {
            return new HomesMeridian();
        }
        public static HomesBase GetMorinus()
        {
            return new HomesMorinus();
        }
        public static HomesBase GetVehlow()
        {
            return new Vehlow();
        }
        public static HomesBase GetWholeSign()
        {
            return new HomesWholeSign(5);
        }
        public static HomesBase GetWholeSign1()
        {
            return new HomesWholeSign(6);
        }

        public static HomesBase GetWholeSun()
        {
            return new HomesWholeSign(Planet.Sun);
        }
        public static HomesBase GetWholeMoon()
        {
            return new HomesWholeSign(Planet.Moon);
        }
        public static HomesBase GetWholeMercury()
        {
            return new HomesWholeSign(Planet.Mercury);
        }
        public static HomesBase GetWholeVenus()
        {
            return new HomesWholeSign(Planet.Venus);
        }
        public static HomesBase GetWholeMars()
        {
            return new HomesWholeSign(Planet.Mars);
        }
        public static HomesBase GetWholeJupiter()
        {
            return new HomesWholeSign(Planet.Jupiter);
        }
        public static HomesBase GetWholeSaturn()
        {
            return new HomesWholeSign(Planet.Saturn);
        }
        public static HomesBase GetWholeUranus()
        {
            return new HomesWholeSign(Planet.Uranus);
        }
        public static HomesBase GetWholeNeptune()
        {
            return new HomesWholeSign(Planet.Neptune);
        }

        public static HomesBase GetWholePluto()
        {
            return new HomesWholeSign(Planet.Pluto);
        }



        public virtual int Key => 0;

        /// <summary>
        /// The getter returns the tangent of the latitude, not the latitude itself. Use Lat for
        /// degrees. The setter caches tan, sin and cos and sets both polar flags.
        /// </summary>
        public double TangLat
        {
            get { return tgf; }
            set
            {
                tgf = Math.Tan(value * nepi);
                sinf = Math.Sin(value * nepi);
                cosf = Math.Cos(value * nepi);
                Lat = value;
                isPolar = Lat > StaticAstroData.PolarLat || Lat < -StaticAstroData.PolarLat;
                isVeryPolar = Lat > limitLat || Lat < -limitLat;
                // Beyond ±66.5° the ascendant formula is fed the tangent of ±66.5° instead of the
                // real latitude, and the chart is always treated as polar, whatever PolarLat is.
                if (isVeryPolar)
                {
                    isPolar = true;
                    tgfPolar = (Lat > 0) ? Math.Tan(limitLat * nepi) : Math.Tan(-limitLat * nepi);
                }
            }
        }

        /// <summary>
        /// Stores the longitude in hours of time (15° per hour), so 30° becomes 2 hours. Lng keeps
        /// the original degrees.
        /// </summary>
        public double LngHours
        {
            get { return lngHours; }
            set
            {
                lngHours = value / 15.0;
                Lng = value;
            }
        }

        public double Lat { get; private set; }
        public double Lng { get; private set; }
        public double StarTime { get; private set; }



        /// <summary>
        /// Looks up the house-system factory registered under tag. Valid tags are 0 to 22. Any
        /// other tag throws KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public static HomesBase GetInstance(int tag)
        {
            return dictInst[tag]();
        }

        public virtual bool IsMcIsTen => true;

        public virtual bool IsAscIsOne => isAscInOne;

        /// <summary>
        /// Uses the unclamped latitude even above 66.5°, unlike GetAscOnly. The 180° flip picks the
        /// right root of the arctangent.
        /// </summary>
        public AscDscAngles GetAscReady(double sidTime, DateTime dt)
        {
            double ramc = Ramc0(sidTime, dt);
            double angle = GetAsc(ramc);
            if (ramc > 90 && ramc <= 270) angle = StaticAstroData.ToAngle360(angle + 180);
            return new AscDscAngles(angle);
        }

        public double GetAscOnly(double sidTime, DateTime dt)
        {
            double ramc = Ramc0(sidTime, dt);
            // Above the clamp latitude the ascendant comes from the clamped tangent, so the
            // arctangent stays well defined.
            double angle = isVeryPolar ? GetAscPolar(ramc) : GetAsc(ramc);
            if (ramc > 90 && ramc <= 270) angle = StaticAstroData.ToAngle360(angle + 180);
            return angle;
        }
        /// <summary>
        /// Math.Atan only returns values between -90° and 90°. The result is the MC up to a
        /// half-turn, and callers add 180° when RAMC lies in (90°, 270°].
        /// </summary>
        public double GetMc(double ramc)
        {
            return pi * Math.Atan(Math.Tan(ramc * nepi) / cose);
        }
        /// <summary>
        /// Ascendant up to a half-turn, for the same arctangent-range reason as GetMc. Where
        /// Math.Cos(rad) is zero, the division yields ±infinity and Atan gives ±90°.
        /// </summary>
        public double GetAsc(double ramc)
        {
            double rad = ramc * nepi;
            double den = -(tgf * sine + Math.Sin(rad) * cose) / Math.Cos(rad);
            return 90 - pi * Math.Atan(den);
        }

        public double GetAscPolar(double ramc)
        {
            double rad = ramc * nepi;
            double den = -(tgfPolar * sine + Math.Sin(rad) * cose) / Math.Cos(rad);
            return 90 - pi * Math.Atan(den);
        }

        /// <summary>
        /// Shifts the date by longitude plus sidereal hours and keeps only the time of day, so
        /// whole days fall away. 15° per hour, 1/4° per minute, 1/240° per second. Example:
        /// 06:30:00 gives 97.5°. StarTime records the result in hours as a side effect.
        /// </summary>
        protected double Ramc(double sidTime, DateTime dt)
        {
            DateTime ldt = dt.AddHours(lngHours + sidTime);
            double ramc = 15 * ldt.Hour + ldt.Minute / 4.0 + ldt.Second / 240.0;
            while (ramc > 360) ramc -= 360;
            StarTime = ramc / 15.0;
            return ramc;
        }

        /// <summary>
        /// Same RAMC as Ramc, but without updating StarTime. The ascendant-only queries use this so
        /// they leave the cached sidereal time alone.
        /// </summary>
        private double Ramc0(double sidTime, DateTime dt)
        {
            DateTime ldt = dt.AddHours(lngHours + sidTime);
            double ramc = 15 * ldt.Hour + ldt.Minute / 4.0 + ldt.Second / 240.0;
            while (ramc > 360) ramc -= 360;
            return ramc;
        }

        public double GetVertex(double ramc)
        {
            // A latitude of exactly 0 makes tgf zero and the sine/tgf term undefined, so the
            // vertex is reported as 0 there.
            if (tgf > 0 || tgf < 0)
            {
                double rad = ramc * nepi;
                double den = (sine / tgf - Math.Sin(rad) * cose) / Math.Cos(rad);
                return 90 - pi * Math.Atan(den);
            }
            return 0;
        }
        /// <summary>
        /// Default and polar fallback. Only MC and ascendant are computed; the other cusps are
        /// taken at 30° steps from the MC. The half-turn correction must run before the vertex side
        /// test, which compares against the corrected MC.
        /// </summary>
        public virtual Houses GetHouses(EphemerideBase eph)
        {
            isAscInOne = false;
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);
            if (ramc > 90 && ramc <= 270)
            {
                asc += 180;
                mc += 180;
            }
            if (StaticAstroData.IsLeftToLine(vx, mc)) vx += 180;
            // A sidereal offset is applied only when positive. Results are not wrapped back into
            // 0–360 here.
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                vx -= eph.DeltaSid;
            }
            HousesGroup = new Houses(ramc, mc, asc, mc + 90, mc + 120, mc + 150, mc, mc + 30, mc + 60, vx);
            return HousesGroup;
        }

        /// <summary>
        /// Recomputes the cusps from the ephemeris, then rebuilds AllHoses. This order matters
        /// because GetAllHouses reads HousesGroup.
        /// </summary>
        public void SetHousesFrom(EphemeridesMidle eph)
        {
            GetHouses(eph);
            GetAllHouses();
        }

        public void SetHousesFrom(Houses houseGroup)
        {
            HousesGroup = houseGroup;
            GetAllHouses();
        }

        public Houses HousesGroup { get; set; }
        public double[] AllHoses { get; set; }

        /// <summary>
        /// Returns null both when no cusps exist yet and when no house setting has IsAspectUse.
        /// This assumes at least 12 settings, indexed in house order.
        /// </summary>
        public Dictionary<HouseSetting, double> GetHouseNameAngle
        {
            get
            {
                if (AllHoses == null || !HouseSetting.ListHouseSettings.Any(h => h.IsAspectUse)) return null;
                Dictionary<HouseSetting, double> res = new Dictionary<HouseSetting, double>();
                for (int i = 0; i < 12; i++)
                {
                    if (HouseSetting.ListHouseSettings[i].IsAspectUse) res.Add(HouseSetting.ListHouseSettings[i], AllHoses[i]);
                }
                return res;
            }
        }

        /// <summary>
        /// Unlike GetHouseNameAngle, this returns an empty dictionary rather than null when cusps
        /// are missing.
        /// </summary>
        public Dictionary<HouseSetting, double> GetHouseNameAngleFull
        {
            get
            {
                Dictionary<HouseSetting, double> res = new Dictionary<HouseSetting, double>();
                
                if (AllHoses != null)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        res.Add(HouseSetting.ListHouseSettings[i], AllHoses[i]);
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Reads AllHoses without a null check, so this must only run after cusps are built.
        /// </summary>
        public List<KeyValuePair<House, double>> GetHousesOrderedByAngle
        {
            get
            {
                Dictionary<House, double> res = new Dictionary<House, double>();
                for (int i = 0; i < 12; i++)
                {
                    res.Add(HouseSetting.ListHouseSettings[i].Home, AllHoses[i]);
                }
                return res.OrderBy(o => o.Value).ToList();
            }
        }




        /// <summary>
        /// Each house spans [cusp i, cusp i+1), with house 12 closing on cusp 1. When the start
        /// cusp is larger than the end cusp, the house spans 0°. Example: 350→20 contains 355 and
        /// 10. With no cusps the result is an empty string.
        /// </summary>
        public string GetHouseName(double angle)
        {
            if (AllHoses != null)
            {
                for (int i = 0; i < 12; i++)
                {
                    HouseSetting h = HouseSetting.ListHouseSettings[i];
                    double ang1 = AllHoses[i];
                    double ang2;
                    if (i + 1 == 12) ang2 = AllHoses[0]; else ang2 = AllHoses[i + 1];
                    if (ang1 < ang2)
                    {
                        if (ang1 <= angle && ang2 > angle) return h.HomeNameShort;
                    }
                    else if ((ang1 <= angle && 360 > angle) || (0 <= angle && ang2 > angle)) return h.HomeNameShort;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Same lookup as GetHouseName, but it also writes Angle1 and Angle2 into the shared
        /// settings as it scans. It stops at the matching house, so later settings keep their old
        /// bounds. With no match it falls back to the first setting.
        /// </summary>
        public HouseSetting GetHouseSetting(double angle)
        {
            if (AllHoses != null)
            {
                for (int i = 0; i < 12; i++)
                {
                    HouseSetting h = HouseSetting.ListHouseSettings[i];
                    double ang1 = AllHoses[i];
                    h.Angle1 = ang1;
                    double ang2;
                    if (i + 1 == 12) ang2 = AllHoses[0]; else ang2 = AllHoses[i + 1];
                    h.Angle2 = ang2;
                    if (ang1 < ang2)
                    {
                        if (ang1 <= angle && ang2 > angle) return h;
                    }
                    else if ((ang1 <= angle && 360 > angle) || (0 <= angle && ang2 > angle)) return h;
                }
            }
            return HouseSetting.ListHouseSettings.FirstOrDefault();
        }

        /// <summary>
        /// Writes the bounds of all 12 houses into the shared settings, which GetHouseSetting1 then
        /// reads.
        /// </summary>
        public void SetHouseSetting()
        {
            if (AllHoses != null)
            {
                for (int i = 0; i < 12; i++)
                {
                    HouseSetting h = HouseSetting.ListHouseSettings[i];
                    double ang1 = AllHoses[i];
                    h.Angle1 = ang1;
                    double ang2;
                    if (i + 1 == 12) ang2 = AllHoses[0]; else ang2 = AllHoses[i + 1];
                    h.Angle2 = ang2;
                }
            }
        }

        /// <summary>
        /// Relies on Angle1 and Angle2 stored by an earlier SetHouseSetting or GetHouseSetting
        /// call, not on the current AllHoses values.
        /// </summary>
        public HouseSetting GetHouseSetting1(double angle)
        {
            if (AllHoses != null)
            {
                for (int i = 0; i < 12; i++)
                {
                    HouseSetting h = HouseSetting.ListHouseSettings[i];
                    double ang1 = h.Angle1;
                    double ang2 = h.Angle2;
                    if (ang1 < ang2)
                    {
                        if (ang1 <= angle && ang2 > angle) return h;
                    }
                    else if ((ang1 <= angle && 360 > angle) || (0 <= angle && ang2 > angle)) return h;
                }
            }
            return HouseSetting.ListHouseSettings.FirstOrDefault();
        }

        /// <summary>
        /// At polar latitudes the cusps are kept in fixed house order, each opposite house being
        /// its counterpart plus 180°, with no angular sorting.
        /// </summary>
        protected double[] GetAllHousesPolar()
        {
            double[] res = new double[]
            {
                HousesGroup.First, HousesGroup.Second, HousesGroup.Third,
                StaticAstroData.ToAngle360(HousesGroup.Tenth + 180), StaticAstroData.ToAngle360(HousesGroup.Eleventh + 180), StaticAstroData.ToAngle360(HousesGroup.Twelvth + 180), 
                StaticAstroData.ToAngle360(HousesGroup.First + 180), StaticAstroData.ToAngle360(HousesGroup.Second + 180), StaticAstroData.ToAngle360(HousesGroup.Third + 180),
                HousesGroup.Tenth, HousesGroup.Eleventh, HousesGroup.Twelvth,
            };
            this.AllHoses = res;
            return res;
        }

        /// <summary>
        /// Makes whichever of cusp 1 and its opposite lies nearer the ascendant (shortest arc
        /// around the circle) the first house. The remaining cusps are then reordered by angle
        /// starting from it.
        /// </summary>
        protected double[] GetAllHousesMeridian()
        {
            int ii = 0;
            double ang1 = HousesGroup.Asc;
            double[] res = new double[12];

            double cusp1 = HousesGroup.First;
            double cusp7 = StaticAstroData.ToAngle360(HousesGroup.First + 180);

            double delta1 = Math.Abs(ang1 - cusp1);
            double delta1a = 360 - delta1;
            double min1 = Math.Min(delta1, delta1a);

            double delta7 = Math.Abs(ang1 - cusp7);
            double delta7a = 360 - delta7;
            double min7 = Math.Min(delta7, delta7a);

            if (min1 > min7)
            {
                res[0] = cusp7;
                res[6] = cusp1;
            }
            else
            {
                res[0] = cusp1;
                res[6] = cusp7;
            }

            res[9] = HousesGroup.Tenth;
            res[3] = StaticAstroData.ToAngle360(HousesGroup.Tenth + 180);

            res[1] = HousesGroup.Second;
            res[2] = HousesGroup.Third;
            res[10] = HousesGroup.Eleventh;
            res[11] = HousesGroup.Twelvth;

            res[7] = StaticAstroData.ToAngle360(HousesGroup.Second + 180);
            res[8] = StaticAstroData.ToAngle360(HousesGroup.Third + 180);
            res[4] = StaticAstroData.ToAngle360(HousesGroup.Eleventh + 180);
            res[5] = StaticAstroData.ToAngle360(HousesGroup.Twelvth + 180);

            // Sorts all 12 cusps and rotates them so index 0 stays the chosen first cusp and the
            // rest follow in increasing longitude, wrapping past 360. Example: a sorted list of
            // 10, 40, …, 340 with the first cusp at 100 yields 100, 130, …, 340, 10, 40, 70.
            ang1 = res[0];
            List<double> lstSort = res.ToList();
            lstSort.Sort();
            int ni = lstSort.IndexOf(ang1);
            for (int i = ni + 1; i < 12; i++)
            {
                ii++;
                res[ii] = lstSort[i];
            }
            for (int i = 0; i < ni; i++)
            {
                ii++;
                res[ii] = lstSort[i];
            }
            AllHoses = res;
            return res;
        }

        /// <summary>
        /// Fills the six eastern cusps and derives each opposite cusp by adding 180°, then applies
        /// the same sort-and-rotate as GetAllHousesMeridian so index 0 is house 1.
        /// </summary>
        protected double[] GetAllHousesStandart()
        {
            int ii = 0;

            double[] res = new double[12];
            // этот массив всегда в естественном порядке, и index 0 = first hous, 1 - second hous, ...
            res[0] = HousesGroup.First;
            res[9] = HousesGroup.Tenth;
            res[6] = StaticAstroData.ToAngle360(HousesGroup.First + 180);
            res[3] = StaticAstroData.ToAngle360(HousesGroup.Tenth + 180);

            res[1] = HousesGroup.Second;
            res[2] = HousesGroup.Third;
            res[10] = HousesGroup.Eleventh;
            res[11] = HousesGroup.Twelvth;

            res[7] = StaticAstroData.ToAngle360(HousesGroup.Second + 180);
            res[8] = StaticAstroData.ToAngle360(HousesGroup.Third + 180);
            res[4] = StaticAstroData.ToAngle360(HousesGroup.Eleventh + 180);
            res[5] = StaticAstroData.ToAngle360(HousesGroup.Twelvth + 180);

            double ang1 = res[0];
            List<double> lstSort = res.ToList();
            lstSort.Sort();
            // IndexOf returns the first equal value, so two cusps at identical angles keep their
            // relative sorted order.
            int ni = lstSort.IndexOf(ang1);
            for (int i = ni + 1; i < 12; i++)
            {
                ii++;
                res[ii] = lstSort[i];
            }
            for (int i = 0; i < ni; i++)
            {
                ii++;
                res[ii] = lstSort[i];
            }
            AllHoses = res;
            return res;
        }
        public virtual double[] GetAllHouses()
        {
            if (isPolar) return GetAllHousesPolar();
            else return GetAllHousesStandart();
        }
    }



    public struct AscDscAngles
    {
        public double Asc;
        public double Dsc;

        /// <summary>
        /// The descendant is always the ascendant plus 180°, normalised into 0–360.
        /// </summary>
        public AscDscAngles(double asc)
        {
            Asc = asc;
            Dsc = StaticAstroData.ToAngle360(asc + 180);
        }
    }

    /// <summary>
    /// Placidus cusps from trisected semi-arcs. Polar charts fall back to the base computation.
    /// </summary>
    public class HomesPlacidusa : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            if (isPolar) return base.GetHouses(eph);

            isAscInOne = true;
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);
            if (ramc > 90 && ramc <= 270)
            {
                asc += 180;
                mc += 180;
            }
            if (StaticAstroData.IsLeftToLine(vx, mc)) vx += 180;

            double ramc30 = (ramc + 30) * nepi;
            double ramc60 = (ramc + 60) * nepi;
            double ramc120 = (ramc + 120) * nepi;
            double ramc150 = (ramc + 150) * nepi;
            double dz = Math.Asin(sine * Math.Sin(ramc30));
            double dl = Math.Asin(sine * Math.Sin(ramc60));
            double dx = Math.Asin(sine * Math.Sin(ramc120));
            double dn = Math.Asin(sine * Math.Sin(ramc150));
            // The 11th and 3rd cusps use one third of the arc and the 12th and 2nd use two thirds.
            // Math.Asin returns NaN when tgf*tan(declination) exceeds 1, which the polar fallback
            // is meant to avoid.
            double hz = Math.Asin(tgf * Math.Tan(dz)) / 3;
            double hl = 2 * Math.Asin(tgf * Math.Tan(dl)) / 3;
            double hx = 2 * Math.Asin(tgf * Math.Tan(dx)) / 3;
            double hn = Math.Asin(tgf * Math.Tan(dn)) / 3;
            double at = Math.Atan(Math.Sin(hz) / Math.Cos(ramc30) / Math.Tan(dz));
            double bd = Math.Atan(Math.Sin(hl) / Math.Cos(ramc60) / Math.Tan(dl));
            double cp = Math.Atan(Math.Sin(hx) / Math.Cos(ramc120) / Math.Tan(dx));
            double fg = Math.Atan(Math.Sin(hn) / Math.Cos(ramc150) / Math.Tan(dn));
            double z11 = pi * Math.Atan(Math.Tan(ramc30) * Math.Cos(at) / Math.Cos(at + eu));
            double z12 = pi * Math.Atan(Math.Tan(ramc60) * Math.Cos(bd) / Math.Cos(bd + eu));
            double z03 = pi * Math.Atan(Math.Tan(ramc120) * Math.Cos(cp) / Math.Cos(cp + eu));
            double z02 = pi * Math.Atan(Math.Tan(ramc150) * Math.Cos(fg) / Math.Cos(fg + eu));
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                z11 -= eph.DeltaSid;
                z12 -= eph.DeltaSid;
                z03 -= eph.DeltaSid;
                z02 -= eph.DeltaSid;
                vx -= eph.DeltaSid;
            }
            HousesGroup = new Houses(ramc, mc, asc, z03, z02, z11, z12, vx);
            return HousesGroup;
        }
        public override int Key => 0;

    }

    public class HomesKoxa : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            if (isPolar) return base.GetHouses(eph);

            isAscInOne = true;
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);
            if (ramc > 90 && ramc <= 270)
            {
                asc += 180;
                mc += 180;
            }
            if (StaticAstroData.IsLeftToLine(vx, mc)) vx += 180;


            // The MC's declination sets its diurnal semi-arc. The quadrant from RAMC-90 to RAMC is
            // split into three equal steps ds, and the opposite cusps are offset by two steps.
            double ddec = Math.Asin(Math.Sin(mc * nepi) * sine);
            double tanddec = Math.Asin(tgf * Math.Tan(ddec));
            double sa = ramc - tanddec * pi;
            double ds = (ramc + 90 - sa) / 3;
            double d11 = sa + ds - 90;
            double d12 = d11 + ds;
            double d03 = d12 + ds + ds;
            double d02 = d03 + ds;
            double z11 = Math.Atan(-Math.Cos(d11 * nepi) / (tgf * sine + Math.Sin(d11 * nepi) * cose)) * pi;
            double z12 = Math.Atan(-Math.Cos(d12 * nepi) / (tgf * sine + Math.Sin(d12 * nepi) * cose)) * pi;
            double z03 = Math.Atan(-Math.Cos(d03 * nepi) / (tgf * sine + Math.Sin(d03 * nepi) * cose)) * pi;
            double z02 = Math.Atan(-Math.Cos(d02 * nepi) / (tgf * sine + Math.Sin(d02 * nepi) * cose)) * pi;

            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                z11 -= eph.DeltaSid;
                z12 -= eph.DeltaSid;
                z03 -= eph.DeltaSid;
                z02 -= eph.DeltaSid;
                vx -= eph.DeltaSid;
            }

            HousesGroup = new Houses(ramc, mc, asc, z03, z02, z11, z12, vx);
            return HousesGroup;
        }
        public override int Key => 1;
    }

    /// <summary>
    /// Регимонтанус является разновидностью системы Плацидуса, но делает трисекцию экватора, а не эклиптики.
    /// </summary>
    public class HomesRegiomontanusa : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            if (isPolar) return base.GetHouses(eph);

            isAscInOne = true;
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);
            if (ramc > 90 && ramc <= 270)
            {
                asc += 180;
                mc += 180;
            }
            if (StaticAstroData.IsLeftToLine(vx, mc)) vx += 180;
            // The 30°, 60°, 120° and 150° steps are taken on the equator, independent of RAMC.
            // Only the projection terms below add RAMC.
            double ramc30 = 30 * nepi;
            double ramc60 = 60 * nepi;
            double ramc120 = 120 * nepi;
            double ramc150 = 150 * nepi;
            double ramcsid30 = (ramc + 30) * nepi;
            double ramcsid60 = (ramc + 60) * nepi;
            double ramcsid120 = (ramc + 120) * nepi;
            double ramcsid150 = (ramc + 150) * nepi;
            double decl30 = Math.Atan(tgf * Math.Sin(ramc30));
            double decl60 = Math.Atan(tgf * Math.Sin(ramc60));
            double decl120 = Math.Atan(tgf * Math.Sin(ramc120));
            double decl150 = Math.Atan(tgf * Math.Sin(ramc150));
            double dacl = Math.Atan(Math.Tan(decl30) / Math.Cos(ramcsid30));
            double bd = Math.Atan(Math.Tan(decl60) / Math.Cos(ramcsid60));
            double cp = Math.Atan(Math.Tan(decl120) / Math.Cos(ramcsid120));
            double fg = Math.Atan(Math.Tan(decl150) / Math.Cos(ramcsid150));
            double z11 = pi * Math.Atan(Math.Tan(ramcsid30) * Math.Cos(dacl) / Math.Cos(dacl + eu));
            double z12 = pi * Math.Atan(Math.Tan(ramcsid60) * Math.Cos(bd) / Math.Cos(bd + eu));
            double z03 = pi * Math.Atan(Math.Tan(ramcsid120) * Math.Cos(cp) / Math.Cos(cp + eu));
            double z02 = pi * Math.Atan(Math.Tan(ramcsid150) * Math.Cos(fg) / Math.Cos(fg + eu));
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                z11 -= eph.DeltaSid;
                z12 -= eph.DeltaSid;
                z03 -= eph.DeltaSid;
                z02 -= eph.DeltaSid;
                vx -= eph.DeltaSid;
            }

            HousesGroup = new Houses(ramc, mc, asc, z03, z02, z11, z12, vx);
            return HousesGroup;
        }
        public override int Key => 4;
    }

    /// <summary>
    /// Деление эклиптики на 12 равных частей между Ас и MC, а затем, соответственно, от MC до Ds, и от Ds до IC, от IC до Ас. 
    /// </summary>
    public class HomesPorphiriy : HomesBase
    {
        /// <summary>
        /// Always reports the ascendant as cusp 1, and GetAllHouses ignores the polar flag, because
        /// the cusps come from equal divisions of the arcs between the angles.
        /// </summary>
        public override bool IsAscIsOne => true;
        public override Houses GetHouses(EphemerideBase eph)
        {
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);
            if (ramc > 90 && ramc <= 270)
            {
                asc += 180;
                mc += 180;
            }
            if (StaticAstroData.IsLeftToLine(vx, mc)) vx += 180;
            // d is a third of the arc from MC forward to the ascendant, and dsc is a third of the
            // arc from the ascendant to the IC. Both are wrapped positive, so a wrap through 0°
            // still gives the forward arc.
            double dif1 = asc - mc;
            if (dif1<0) dif1 += 360;
            double d = dif1 / 3;
            double dc = mc + 180;
            double dif2 = dc - asc;
            if (dif2 < 0) dif2 += 360;
            double dsc = dif2 / 3;
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                dc -= eph.DeltaSid;
                vx -= eph.DeltaSid;
            }

            HousesGroup = new Houses(ramc, mc, asc, asc + dsc, dc - dsc, mc + d, asc - d, vx);
            return HousesGroup;
        }

        public override int Key => 7;

        public override double[] GetAllHouses()
        {
            return GetAllHousesStandart();
        }

    }
    /// <summary>
    /// делит окружность экватора на 12 равных частей, каждая из которых точкой пересечения с экватором проецируется на границы Трапеций, образованных: с одной стороны истинными вертикалами - квадрантами окружности, проходящими через точку северного (южного при широте <0) полюса мира, MC, восход (10-11-12 дома) и заход (4-5-6 дома) светил и с другой - меридианом, проходящими через IC, Дескендент (3-2-1 дома) и Асцендент (7-б-5 дома). Границы между соответствующими стыкующимися домами в одной Трапеции всегда являются продолжением друг друга.  
    /// </summary>
    public class HomesCampanusa : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            if (isPolar) return base.GetHouses(eph);

            isAscInOne = true;
            SetEu(eph.DateId);
            double ramc = Ramc(eph.TimeSid, eph.DateId);
            double mc = GetMc(ramc);
            double asc = GetAsc(ramc);
            double vx = GetVertex(ramc);
            if (ramc > 90 && ramc <= 270)
            {
                asc += 180;
                mc += 180;
            }
            if (StaticAstroData.IsLeftToLine(vx, mc)) vx += 180;

            double ramc30 = 30 * nepi;
            double ramc60 = 60 * nepi;
            double ramc120 = 120 * nepi;
            double ramc150 = 150 * nepi;
            // The prime-vertical divisions at 30° steps are projected onto the equator using the
            // latitude's cosine. ra values are offset from RAMC+90 in radians.
            double aa11 = Math.Atan(1 / (cosf * Math.Tan(ramc30))) * pi;
            double aa12 = Math.Atan(1 / (cosf * Math.Tan(ramc60))) * pi;
            double aa03 = Math.Atan(1 / (cosf * Math.Tan(ramc120))) * pi;
            double aa02 = Math.Atan(1 / (cosf * Math.Tan(ramc150))) * pi;
            double ra11 = (ramc + 90 - aa11) * nepi;
            double ra12 = (ramc + 90 - aa12) * nepi;
            double ra03 = (ramc + 90 - aa03) * nepi;
            double ra02 = (ramc + 90 - aa02) * nepi;
            double decl30 = Math.Asin(sinf * Math.Sin(ramc30));
            double decl60 = Math.Asin(sinf * Math.Sin(ramc60));
            double decl120 = Math.Asin(sinf * Math.Sin(ramc120));
            double decl150 = Math.Asin(sinf * Math.Sin(ramc150));
            double dacl = Math.Atan(Math.Tan(decl30) / Math.Cos(ra11));
            double dbd = Math.Atan(Math.Tan(decl60) / Math.Cos(ra12));
            double dcp = Math.Atan(Math.Tan(decl120) / Math.Cos(ra03));
            double dfg = Math.Atan(Math.Tan(decl150) / Math.Cos(ra02));
            double z11 = pi * Math.Atan(Math.Tan(ra11) * Math.Cos(dacl) / Math.Cos(dacl + eu));
            double z12 = pi * Math.Atan(Math.Tan(ra12) * Math.Cos(dbd) / Math.Cos(dbd + eu));
            double z03 = pi * Math.Atan(Math.Tan(ra03) * Math.Cos(dcp) / Math.Cos(dcp + eu));
            double z02 = pi * Math.Atan(Math.Tan(ra02) * Math.Cos(dfg) / Math.Cos(dfg + eu));
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                z11 -= eph.DeltaSid;
                z12 -= eph.DeltaSid;
                z03 -= eph.DeltaSid;
                z02 -= eph.DeltaSid;
                vx -= eph.DeltaSid;
            }


            HousesGroup = new Houses(ramc, mc, asc, z03, z02, z11, z12, vx);
            return HousesGroup;
        }
        public override int Key => 8;
    }
}
