using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Midpoint of two objects, or of an object and a house cusp; only one of Instance2 and
    /// HouseInstance is set.
    /// </summary>
    public class Midpoint
    {
        public double Value { get; private set; }
        public InfoResult ValueShow { get; private set; }
        public List<SkyInstanceNameValue> Objects { get { return objects; } }

        public HouseSetting HouseInstance { get; set; }
        public SkyInstance Instance1 { get; set; }
        public SkyInstance Instance2 { get; set; }

        public int ResId1 { get { return Instance1.ResourceId; } }
        /// <summary>
        /// Returns 0 for a house midpoint, which has no second object.
        /// </summary>
        public int ResId2 { get { if (Instance2 == null) return 0; return Instance2.ResourceId; } }
        /// <summary>
        /// Null for an object-to-object midpoint.
        /// </summary>
        public string HouseName { get { if (HouseInstance == null) return null; return HouseInstance.HomeNameShort; } }

        private List<SkyInstanceNameValue> objects = new List<SkyInstanceNameValue>();

        public Midpoint(SkyInstance inst1, SkyInstance inst2)
        {
            Instance1 = inst1;
            Instance2 = inst2;
            Value = StaticAstroData.GetMidpoint(inst1.Value, inst2.Value);
            ValueShow = StaticAstroData.ToDegreeMinuteZod(Value);
        }

        /// <summary>
        /// The pair holds a house and its cusp degree.
        /// </summary>
        public Midpoint(SkyInstance inst1, KeyValuePair<HouseSetting, double> inst2)
        {
            Instance1 = inst1;
            HouseInstance = (HouseSetting)inst2.Key;
            Value = StaticAstroData.GetMidpoint(inst1.Value, (double)inst2.Value);
            ValueShow = StaticAstroData.ToDegreeMinuteZod(Value);
        }
    }
}
