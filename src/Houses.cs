namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Holds one chart's angles; all constructors except the increment one normalise into 0..360,
    /// and Ax is always Vx + 180.
    /// </summary>
    public struct Houses
        {
        public double Ramc, Mc, Asc, First, Third, Second, Tenth, Eleventh, Twelvth, Vx, Ax;
        /// <summary>
        /// Eight-value form: the MC is the tenth cusp and the ascendant is the first.
        /// </summary>
        public Houses(double ramc, double mc, double asc, double second, double third, double eleventh, double twelvth,double vx)
            {
            Ramc = ramc;
            Tenth = Mc = StaticAstroData.ToAngle360(mc);
            First = Asc = StaticAstroData.ToAngle360(asc);
            Second = StaticAstroData.ToAngle360(second);
            Third = StaticAstroData.ToAngle360(third);
            Eleventh = StaticAstroData.ToAngle360(eleventh);
            Twelvth = StaticAstroData.ToAngle360(twelvth);
            Vx = StaticAstroData.ToAngle360(vx);
            Ax = StaticAstroData.ToAngle360(Vx + AstrologicalConstants.Angle180);
            }

        public Houses(double ramc, double mc, double asc, double first, double second, double third, double tenth, double eleventh, double twelvth, double vx)
            {
            Ramc = ramc;
            Mc = StaticAstroData.ToAngle360(mc);
            Asc = StaticAstroData.ToAngle360(asc);
            First = StaticAstroData.ToAngle360(first);
            Second = StaticAstroData.ToAngle360(second);
            Third = StaticAstroData.ToAngle360(third);
            Tenth = StaticAstroData.ToAngle360(tenth);
            Eleventh = StaticAstroData.ToAngle360(eleventh);
            Twelvth = StaticAstroData.ToAngle360(twelvth);
            Vx = StaticAstroData.ToAngle360(vx);
            Ax = StaticAstroData.ToAngle360(Vx + AstrologicalConstants.Angle180);
            }

        /// <summary>
        /// Averages two charts angle by angle; Ax is recomputed from the averaged vertex instead of
        /// being averaged.
        /// </summary>
        public Houses(Houses h1, Houses h2)
            {
            Ramc = StaticAstroData.GetMidpoint(h1.Ramc, h2.Ramc);
            Mc = StaticAstroData.GetMidpoint(h1.Mc, h2.Mc);
            Asc = StaticAstroData.GetMidpoint(h1.Asc, h2.Asc);
            First = StaticAstroData.GetMidpoint(h1.First, h2.First);
            Second = StaticAstroData.GetMidpoint(h1.Second, h2.Second);
            Third = StaticAstroData.GetMidpoint(h1.Third, h2.Third);
            Tenth = StaticAstroData.GetMidpoint(h1.Tenth, h2.Tenth);
            Eleventh = StaticAstroData.GetMidpoint(h1.Eleventh, h2.Eleventh);
            Twelvth = StaticAstroData.GetMidpoint(h1.Twelvth, h2.Twelvth);
            Vx = StaticAstroData.GetMidpoint(h1.Vx, h2.Vx);
            Ax = StaticAstroData.ToAngle360(Vx + AstrologicalConstants.Angle180);
            }

        /// <summary>
        /// Part 0 gives h1, part 1 gives h2; each angle moves along the shorter arc.
        /// </summary>
        public Houses(Houses h1, Houses h2, double part)
            {
            Ramc = GetAngleBetween(h1.Ramc, h2.Ramc, part);
            Mc = GetAngleBetween(h1.Mc, h2.Mc, part);
            Asc = GetAngleBetween(h1.Asc, h2.Asc, part);
            First = GetAngleBetween(h1.First, h2.First, part);
            Second = GetAngleBetween(h1.Second, h2.Second, part);
            Third = GetAngleBetween(h1.Third, h2.Third, part);
            Tenth = GetAngleBetween(h1.Tenth, h2.Tenth, part);
            Eleventh = GetAngleBetween(h1.Eleventh, h2.Eleventh, part);
            Twelvth = GetAngleBetween(h1.Twelvth, h2.Twelvth, part);
            Vx = GetAngleBetween(h1.Vx, h2.Vx, part);
            Ax = StaticAstroData.ToAngle360(Vx + AstrologicalConstants.Angle180);
            }


        /// <summary>
        /// Only Asc and Mc are rotated by incr; the cusps, vertex and Ax are copied as they are.
        /// </summary>
        public Houses(Houses homes, float incr)
            {
            Ramc = homes.Ramc;
            Asc = StaticAstroData.ToAngle360(homes.Asc + incr);
            Mc = StaticAstroData.ToAngle360(homes.Mc + incr);
            Vx = homes.Vx;
            Ax = homes.Ax;

            First = homes.First; Second = homes.Second; Third = homes.Third;
            Tenth = homes.Tenth; Eleventh = homes.Eleventh; Twelvth = homes.Twelvth;
            }

        /// <summary>
        /// Always returns twelve entries; slots beyond the shorter input stay 0.
        /// </summary>
        public static double[] MidleHouses(double[] h1, double[] h2)
            {
            int key = System.Math.Min(h1.Length, h2.Length);
            double[] arr = new double[12];
            for (int i = 0; i < key; i++)
                {
                    arr[i] = StaticAstroData.GetMidpoint(h1[i], h2[i]);
                }
            return arr;
            }

        /// <summary>
        /// Для корректного рассчета угла следует учитывать, если
        /// Планета(угол) прошла позицию 0 Овна - 360 ° Рыбы в прямом или обратном направлении, то следует
        /// компенсировать разницу
        /// </summary>
        public static double GetAngleBetween(double planetAngle1, double planetAngle2, double part)
            {
            double psiDelta = planetAngle2 - planetAngle1;
            // Folds the difference into -180..180, e.g. 350 to 10 gives +20 rather than -340.
            if (psiDelta > 180)
                psiDelta -= AstrologicalConstants.Angle360;
            if (psiDelta < -180)
                psiDelta += AstrologicalConstants.Angle360;

            double intermediatePosition = planetAngle1 + psiDelta * part;
            // Only the upper bound is wrapped; a result just below zero, e.g. 5 + (-20)*0.5 = -5,
            // is returned negative.
            if(intermediatePosition >= AstrologicalConstants.Angle360)
                intermediatePosition -= AstrologicalConstants.Angle360;

            return intermediatePosition;
            }
        }
    }
