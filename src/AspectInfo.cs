using Android.Graphics;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// One aspect found in a chart, with its first body and a second body, house or angle given by
    /// the subclass.
    /// </summary>
    public abstract class AspectInfo
    {
        protected AspectingParts aspectPart;
        protected string object1, object2, aspValue;
        protected SkyInstanceNameValue instance1;

        public abstract RowAspectInfo GetVisualisation(SkyInstanceNameValue instance = null);

        public abstract string Object2 { get; }
        public abstract double ValueInstance2 { get; }
        public abstract bool IsEqualInstance(SkyInstanceNameValue instance);
        public abstract bool IsEqualInstances(SkyInstance instance);
        public abstract bool IsEqualHouse(HouseSetting house);

        public AspectingParts AspectPart { get { return aspectPart; } }

        public SkyInstanceNameValue Instance1 { get { return instance1; } }
        public double ValueInstance1
        {
            get
            {
                // With no first body, the position 0 is used.
                if (instance1 == null)
                {
                    return 0;
                }
                return instance1.Value;
            }
        }

        protected AspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1)
        {
            aspectPart = aspPart;
            instance1 = inst1;
        }

        public string Object1
        {
            get
            {
                // The name is cached on first read. Bodies from the second chart get a "2" suffix
                // so the two charts stay apart.
                if (string.IsNullOrEmpty(object1))
                {
                    object1 = instance1.Instance.SkyInstanceNameEnum;
                    if (instance1 is SkyInstanceNameValue2)
                    {
                        object1 = object1 + "2";
                    }
                }
                return object1;
            }
        }

        public string AspectValue
        {
            get
            {
                if (string.IsNullOrEmpty(aspValue))
                {
                    // The value is rounded to whole degrees and cached. Later changes to
                    // aspectPart are not reflected.
                    aspValue = System.Math.Round(aspectPart.DeltaValue, 0).ToString();
                }
                return aspValue;
            }
        }

        public int AspectVisualisation { get { return aspectPart.AspectWork.ResourceId; } }

        public string AspectSymvol { get { return aspectPart.AspectWork.Symvol; } }

        /// <summary>
        /// begin
        /// </summary>
        public float X1 { get; set; }

        /// <summary>
        /// begin
        /// </summary>
        public float Y1 { get; set; }
        /// <summary>
        /// end
        /// </summary>
        public float X2 { get; set; }
        /// <summary>
        /// end
        /// </summary>
        public float Y2 { get; set; }

        /// <summary>
        /// ASC isue
        /// </summary>
        public bool IsAscDangerous { get; protected set; }
        /// <summary>
        /// Set when the second point must be drawn at the ascendant; see AspectAntis.DrawAspect.
        /// </summary>
        public bool IsHouseDangerous { get; protected set; }

        public bool SecondHouse { get; protected set; }

        public virtual bool IsUseDraw { get { return true; } }
    }
}
