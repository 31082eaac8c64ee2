namespace AstrologicalChartsFree
{
    /// <summary>
    /// An aspect between two bodies, either of which may belong to the second chart.
    /// </summary>
    public class AspectInfoPlanetNatal : AspectInfo
    {
        private SkyInstanceNameValue instance2;

        public SkyInstanceNameValue Instance2 { get { return instance2; } }

        public AspectInfoPlanetNatal(AspectingParts aspPart, SkyInstanceNameValue inst1, SkyInstanceNameValue inst2)
            : base(aspPart, inst1)
        {
            instance2 = inst2;
        }

        /// <summary>
        /// Returns the partner of the given planet, or null when neither body is that planet.
        /// </summary>
        public SkyInstance GetOpositeInstance(Planet planet)
        {
            if (instance1.Instance.PlanetEnum == planet)
            {
                return instance2.Instance;
            }
            if (instance2.Instance.PlanetEnum == planet)
            {
                return instance1.Instance;
            }
            return null;
        }

        /// <summary>
        /// Puts the given planet first. When it matches neither body, the second body is put first.
        /// </summary>
        public RowAspectInfo GetRowAspInfo(Planet pl)
        {
            if (instance1.Instance.PlanetEnum == pl)
            {
                return new RowAspectInfo(aspectPart, instance1, instance2);
            }
            return new RowAspectInfo(aspectPart, instance2, instance1);
        }

        public override RowAspectInfo GetVisualisation(SkyInstanceNameValue instance = null)
        {
            if (instance == null)
            {
                return new RowAspectInfo(aspectPart, instance1, instance2);
            }
            // Equals decides which side is put first. Anything not equal to instance1 is treated
            // as the second body.
            if (instance.Equals(instance1))
            {
                return new RowAspectInfo(aspectPart, instance1, instance2);
            }
            return new RowAspectInfo(aspectPart, instance2, instance1);
        }

        public override string Object2
        {
            get
            {
                if (string.IsNullOrEmpty(object2))
                {
                    object2 = instance2.Instance.SkyInstanceNameEnum;
                    if (instance2 is SkyInstanceNameValue2)
                    {
                        object2 = object2 + "2";
                    }
                }
                return object2;
            }
        }

        public override double ValueInstance2
        {
            get
            {
                if (instance2 == null)
                {
                    return 0;
                }
                return instance2.Value;
            }
        }

        public override bool IsEqualInstance(SkyInstanceNameValue instance)
        {
            return Equals(instance1, instance) || Equals(instance2, instance);
        }

        public override bool IsEqualInstances(SkyInstance instance)
        {
            return Equals(instance1.Instance, instance) || Equals(instance2.Instance, instance);
        }

        public override bool IsEqualHouse(HouseSetting house)
        {
            return false;
        }

        public override bool IsUseDraw
        {
            get
            {
                // Each body is checked against the draw flag of its own chart: flag 0 for the
                // first chart, flag 1 for the second.
                return (!instance1.IsSecond && instance1.Instance.IsFullUseDraw0 || instance1.IsSecond && instance1.Instance.IsFullUseDraw1) && (!instance2.IsSecond && instance2.Instance.IsFullUseDraw0 || instance2.IsSecond && instance2.Instance.IsFullUseDraw1);
            }
        }

    }
}
