namespace AstrologicalChartsFree
{
    /// <summary>
    /// Result of a crossing search. Part is the fraction, from 0 to 1, of the interval where the
    /// exact point lies.
    /// </summary>
    public struct AspectDelta
    {
        public bool IsMidle;
        public double Part;

        public AspectDelta(bool isMidle, double part)
        {
            IsMidle = isMidle;
            Part = part;
        }
    }
}
