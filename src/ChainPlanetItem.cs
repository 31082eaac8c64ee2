namespace AstrologicalChartsFree
{
    /// <summary>
    /// One link of a dispositor chain: the planet (PlanetObj) and the ruler of the sign or house
    /// it stands in (PlanetZod).
    /// </summary>
    public class ChainPlanetItem
    {
        public Planet PlanetObj { get; private set; }
        public Planet PlanetZod { get; private set; }

        public ChainPlanetItem(Planet planetObj, Planet planetZod)
        {
            PlanetObj = planetObj;
            PlanetZod = planetZod;
        }
    }
}
