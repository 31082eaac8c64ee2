namespace AstrologicalChartsFree
{
    /// <summary>
    /// A planet of the chain diagram and the grid cell it has been placed in.
    /// </summary>
    public class SkyInstanceCell
    {
        public SkyInstance Instance { get; private set; }
        public CellCanvas Cell { get; set; }
        public bool WasSetted { get; set; }

        public SkyInstanceCell(SkyInstance instance)
        {
            Instance = instance;
        }
    }
}
