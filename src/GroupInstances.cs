using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A set of sky instances grouped by a quality (cross) or an element.
    /// </summary>
    public class GroupInstances
    {
        private IEnumerable<SkyInstance> planets;

        public IEnumerable<SkyInstance> Planets
        {
            get
            {
                return this.planets;
            }
        }

        public GroupInstances(IEnumerable<SkyInstance> pl)
        {
            this.planets = pl;
        }
    }

    public class GroupCrossInstances : GroupInstances
    {
        public Quality Instance { get; set; }

        public GroupCrossInstances(Quality inst, IEnumerable<SkyInstance> pl)
            : base(pl)
        {
            Instance = inst;
        }
    }

    public class GroupElementInstances : GroupInstances
    {
        public Element Instance { get; set; }

        public GroupElementInstances(Element inst, IEnumerable<SkyInstance> pl)
            : base(pl)
        {
            Instance = inst;
        }
    }

    
}
