namespace AstrologicalChartsFree
{
    /// <summary>
    /// Degrees in a half circle and a full circle.
    /// </summary>
    public static class AstrologicalConstants
    {
        public const double Angle180 = 180;
        public const double Angle360 = 360;
    }
}
