namespace AstrologicalChartsFree
{
    /// <summary>
    /// Result of a single aspect test: whether it holds, the measured value, the limit it was
    /// checked against, and its timing.
    /// </summary>
    public struct AspectingParts
    {
        public bool IsAspecting;
        public double DeltaValue;
        public double DeltaMax;
        public Aspect AspectWork;
        public AspectTime AspTime;

        public AspectingParts(bool isAsp, double delta, double max, Aspect asp, AspectTime time = AspectTime.Unknown)
        {
            IsAspecting = isAsp;
            DeltaValue = delta;
            DeltaMax = max;
            AspectWork = asp;
            AspTime = time;
        }

        public void ChangeAspTime(AspectTime value)
        {
            AspTime = value;
        }

        /// <summary>
        /// Tells whether the aspect is within the given fraction of its allowed orb. For antiscia
        /// DeltaValue is already the orb, so 1 with DeltaMax 4 gives 0.25.
        /// </summary>
        public bool IsPart(double part)
        {
            if (AspectWork == null)
            {
                return false;
            }
            if (AspectWork.Type == AspectType.Antis || AspectWork.Type == AspectType.ContrAntis)
            {
                return DeltaValue / DeltaMax < part;
            }
            // For other aspects the distance from exact is taken relative to DeltaMax - Angle.
            return System.Math.Abs(AspectWork.Angle - DeltaValue) / (DeltaMax - AspectWork.Angle) < part;
        }
    }
}
