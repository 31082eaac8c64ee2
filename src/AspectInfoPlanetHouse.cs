using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// An aspect between a body and a house cusp, with the cusp longitude stored apart from the
    /// house settings.
    /// </summary>
    public class AspectInfoPlanetHouse : AspectInfo
    {
        private HouseSetting instance2;
        private double houseValue;

        public AspectInfoPlanetHouse(AspectingParts aspPart, SkyInstanceNameValue inst1, KeyValuePair<HouseSetting, double> houseObject, bool houseSecond = false)
            : base(aspPart, inst1)
        {
            instance2 = houseObject.Key;
            houseValue = houseObject.Value;

            SecondHouse = houseSecond;

            // The danger flags only apply to houses of the first chart.
            if (!houseSecond)
            {
                IsAscDangerous = instance2.Home == House.Asc && !StaticAstroData.Hb.AscNoFirstHouse;

                // Zodiac start modes above 13 pick a house by ZodStartFrom - 13, and that house is
                // then flagged.
                IsHouseDangerous = (int)instance2.Home == StaticAstroData.ZodStartFrom - 13;
            }
        }

        public override RowAspectInfo GetVisualisation(SkyInstanceNameValue instance = null)
        {
            return new RowAspectInfo(aspectPart, instance1, instance2, houseValue, SecondHouse);
        }

        public override string Object2
        {
            get
            {
                if (string.IsNullOrEmpty(object2))
                {
                    object2 = instance2.Home.ToString();
                }
                return object2;
            }
        }

        public override double ValueInstance2 { get { return houseValue; } }

        public override bool IsEqualInstance(SkyInstanceNameValue instance)
        {
            return Equals(instance1, instance);
        }

        public override bool IsEqualInstances(SkyInstance instance)
        {
            return Equals(instance1.Instance, instance);
        }

        public override bool IsEqualHouse(HouseSetting house)
        {
            return Equals(house, instance2);
        }

        public override bool IsUseDraw
        {
            get
            {
                // The body's flag is picked by which chart the house belongs to, not by the body's
                // own IsSecond.
                return ((!SecondHouse && instance1.Instance.IsFullUseDraw0) || (SecondHouse && instance1.Instance.IsFullUseDraw1)) && instance2.IsAspectDraw;
            }
        }
    }
}
