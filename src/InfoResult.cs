namespace AstrologicalChartsFree
{
    /// <summary>
    /// Formatted position text paired with the sign it falls in.
    /// </summary>
    public class InfoResult
    {
        public string Value { get; private set; }
        public Zodiac Zod { get; private set; }

        public InfoResult(string val, Zodiac zod)
        {
            Value = val;
            Zod = zod;
        }
    }
}
