namespace AstrologicalChartsFree
{
    /// <summary>
    /// The two pixel ends of a line of the chain diagram.
    /// </summary>
    public class DualPoint
    {
        public int X1 { get; private set; }
        public int Y1 { get; private set; }
        public int X2 { get; private set; }
        public int Y2 { get; private set; }

        public DualPoint(int x1, int y1, int x2, int y2)
        {
            X1 = x1; Y1 = y1; X2 = x2; Y2 = y2;
        }
    }
}
