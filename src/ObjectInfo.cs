using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Display row for one object or one house cusp; Instance is null for a house row, and Name is
    /// only set for a house row.
    /// </summary>
    public class ObjectInfo
    {
        public ObjectInfo(SkyInstance inst)
        {
            Instance = inst;
            // Dark mode uses the alternate icon set.
            ImageId = StaticAstroData.IsDarkMode ? inst.ResourceId0 : inst.ResourceId;
            var ires = StaticAstroData.ToDegreeMinuteZod(inst.Value);
            Value = ires.Value;
            ZodId = ires.Zod.ResourceId;
            HouseNumber = StaticAstroData.Hb.GetHouseSetting(inst.Value).HomeNameShort;
        }

        public ObjectInfo(int houseNumber)
        {
            // houseNumber is 0-based, from 0 to 11.
            Home = HouseSetting.ListHouseSettings[houseNumber];
            Name = Home.HomeNameShort;
            var ires = StaticAstroData.ToDegreeMinuteZod(StaticAstroData.Hb.AllHoses[houseNumber]);
            Value = ires.Value;
            ZodId = ires.Zod.ResourceId;
        }

        public SkyInstance Instance { get; private set; }
        public HouseSetting Home { get; private set; }

        public int ImageId { get; private set; }
        public string Name { get; private set; }
        public string Value { get; private set; }
        public int ZodId { get; private set; }
        public string HouseNumber { get; private set; }

        /// <summary>
        /// Creates a new list of the twelve first-chart cusps on every read.
        /// </summary>
        public static List<ObjectInfo> GetHousesInfo 
        { 
            get 
            {
                List<ObjectInfo> res = new List<ObjectInfo>();
                for (int h = 0; h < 12; h++) 
                {
                    res.Add(new ObjectInfo(h));
                }
                return res;
            }
        }
    }
}
