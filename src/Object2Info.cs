namespace AstrologicalChartsFree
{
    /// <summary>
    /// Adds second-chart data to ObjectInfo; all extra fields stay at their defaults unless dual is
    /// true.
    /// </summary>
    public class Object2Info : ObjectInfo
    {
        public Object2Info(SkyInstance inst, bool dual) : base(inst)
        {
            if (dual)
            {
                ImageId2 = inst.ResourceId2;
                var ires = StaticAstroData.ToDegreeMinuteZod(inst.Value2);
                Value2 = ires.Value;
                ZodId2 = ires.Zod.ResourceId;
                HouseNumber2 = StaticAstroData.Hb2.GetHouseSetting(inst.Value2).HomeNameShort;
                // The second-chart position is also placed in the first chart's houses, for the
                // house overlay.
                HouseNumber1to2 = StaticAstroData.Hb.GetHouseSetting(inst.Value2).HomeNameShort;
            }
        }

        public Object2Info(int houseNumber, bool dual) : base(houseNumber)
        {
            if (dual)
            {
                // houseNumber is a 0-based index into the second chart's cusps.
                var ires = StaticAstroData.ToDegreeMinuteZod(StaticAstroData.Hb2.AllHoses[houseNumber]);
                Value2 = ires.Value;
                ZodId2 = ires.Zod.ResourceId;
            }
        }

        public int ImageId2 { get; private set; }
        public string Value2 { get; private set; }
        public int  ZodId2 { get; private set; }
        public string  HouseNumber2 { get; private set; }
        public string HouseNumber1to2 { get; private set; }
    }
}
