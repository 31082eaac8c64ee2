namespace AstrologicalChartsFree
{
    /// <summary>
    /// Chart-type numbers as they stand in StaticAstroData.ChartTypes, which is the position in
    /// the chart-type list of the chart selector.
    /// </summary>
    public static class ChartTypes
    {
        public const int Transits = 1;
        public const int Synastry = 2;
        public const int Progressions = 3;
        public const int Partnership = 9;
    }
}
