namespace AstrologicalChartsFree
{
    /// <summary>
    /// Pixel origin of a cell of the chain diagram.
    /// </summary>
    public class OnePoint
    {
        public int X { get; private set; }
        public int Y { get; private set; }

        public OnePoint(int x, int y)
        {
            X = x; Y = y;
        }
    }
}
