using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    public class MidpointViewModel
    {
        public List<SkyInstanceNameValue> InstancesWithModpoints { get; private set; }

        private List<SkyInstanceNameValue> connectedObjects = new List<SkyInstanceNameValue>();
        private List<Midpoint> midpoints = new List<Midpoint>();

        /// <summary>
        /// Pairs come from the first chart only, each unordered pair once (j starts at i+1). With n
        /// objects and h houses this gives n(n-1)/2 plus n·h midpoints, for example 10 objects and
        /// 12 houses give 45 + 120 = 165.
        /// </summary>
        public MidpointViewModel()
        {
            connectedObjects.AddRange(SkyInstanceNameValue.ListInstance.Where(w => w.Instance.SettingValue0 != 0));
            Dictionary<HouseSetting, double> dic = StaticAstroData.Hb.GetHouseNameAngleFull;
            for (int i = 0; i < connectedObjects.Count; i++)
            {
                SkyInstanceNameValue item = connectedObjects[i];

                for (int j = i + 1; j < connectedObjects.Count; j++)
                {
                    SkyInstanceNameValue item2 = connectedObjects[j];
                    midpoints.Add(new Midpoint(item.Instance, item2.Instance));
                }
            }
            for (int i = 0; i < connectedObjects.Count; i++)
            {
                SkyInstanceNameValue item = connectedObjects[i];
                foreach (var item2 in dic)
                {
                    midpoints.Add(new Midpoint(item.Instance, item2));
                }
            }
            // Second-chart objects are added only after the midpoints are built, so they add none
            // of their own but are still matched against the first chart's midpoints.
            if (StaticAstroData.IsDualChart)
                connectedObjects.AddRange(SkyInstanceNameValue2.ListInstance2.Where(w => w.Instance.SettingValue1 != 0));
            foreach (SkyInstanceNameValue item in connectedObjects)
            {
                item.FillMidpoints(midpoints);
            }
            MidpointsByValue = midpoints.OrderBy(o => o.Value).ToList();
            // Keeps only midpoints that FillMidpoints gave at least one object, in value order.
            MidpointsWithInstances = MidpointsByValue.Where(m => m.Objects.Any()).ToList();
            InstancesWithModpoints = connectedObjects.Where(c => c.Midpoints.Any()).ToList();
        }




        public List<Midpoint> MidpointsWithInstances { get; set; }
        public List<Midpoint> MidpointsByName { get { return midpoints; } }

        public List<Midpoint> MidpointsByValue { get; set; }

    }
}
