using Android.Graphics;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// An aspect between a body and one of the angles Asc, Dsc, Mc or Ic.
    /// </summary>
    public class AspectInfoPlanetAscMc : AspectInfo
    {
        private House instance2;
        private double houseValue;
       
        public AspectInfoPlanetAscMc(AspectingParts aspPart, SkyInstanceNameValue inst1, House houseEnum, double value, bool houseSecond = false)
            : base(aspPart, inst1)
        {
            instance2 = houseEnum;
            houseValue = value;

            SecondHouse = houseSecond;

            if (!houseSecond)
            {
                IsAscDangerous = houseEnum == House.Asc;

                // The house flag is set only for Asc, only when Asc starts the first house, and
                // only in zodiac mode 13.
                IsHouseDangerous = IsAscDangerous && !StaticAstroData.Hb.AscNoFirstHouse && StaticAstroData.ZodStartFrom == 13;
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
                    object2 = instance2.ToString();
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
            return false;
        }

        public override bool IsUseDraw
        {
            get
            {
                var isDr = (!instance1.IsSecond && instance1.Instance.IsFullUseDraw0) || (instance1.IsSecond && instance1.Instance.IsFullUseDraw1);
                // Each angle follows the draw setting of the house it starts: indexes 0, 6, 9 and
                // 3 are houses 1, 7, 10 and 4.
                switch (instance2)
                {
                    case House.Asc:
                        return isDr && HouseSetting.ListHouseSettings[0].IsAspectDraw;
                    case House.Dsc:
                        return isDr && HouseSetting.ListHouseSettings[6].IsAspectDraw;
                    case House.Mc:
                        return isDr && HouseSetting.ListHouseSettings[9].IsAspectDraw;
                    case House.Ic:
                        return isDr && HouseSetting.ListHouseSettings[3].IsAspectDraw;
                }
                // Any other House value is always drawn, whatever the body's flags.
                return true;
            }
        }
    }
}
