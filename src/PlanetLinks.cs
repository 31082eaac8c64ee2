namespace AstrologicalChartsFree
{
    public class Point2
    {
        public Point2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>
    /// A point with an extra radius offset stored in Plus.
    /// </summary>
    public class RadiusPoint
    {
        public float Plus { get; set; }
        public Point2 PointPlus { get; set; }

        public RadiusPoint(Point2 p, float r)
        {
            PointPlus = p;
            Plus = r;
        }
    }
}
