using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    public class ElementQualiryViewModel
    {
        /// <summary>
        /// Static lookup tables, filled once by the static constructor below.
        /// </summary>
        public static readonly Dictionary<House, Element> ElementHouse = new Dictionary<House, Element>();
        public static readonly Dictionary<Zod, Element> ElementZod = new Dictionary<Zod, Element>();
        public static readonly Dictionary<House, Quality> QualityHouse = new Dictionary<House, Quality>();
        public static readonly Dictionary<Zod, Quality> QualityZod = new Dictionary<Zod, Quality>();

        static ElementQualiryViewModel()
        {
            // Houses follow the signs in order: Asc is paired like Aries, IIhome like Taurus, and
            // so on to XIIhome like Pisces.
            ElementHouse.Add(House.Asc, Element.Fire);
            ElementHouse.Add(House.IIhome, Element.Earth);
            ElementHouse.Add(House.IIIhome, Element.Air);
            ElementHouse.Add(House.Ic, Element.Water);
            ElementHouse.Add(House.Vhome, Element.Fire);
            ElementHouse.Add(House.VIhome, Element.Earth);
            ElementHouse.Add(House.Dsc, Element.Air);
            ElementHouse.Add(House.VIIIhome, Element.Water);
            ElementHouse.Add(House.IXhome, Element.Fire);
            ElementHouse.Add(House.Mc, Element.Earth);
            ElementHouse.Add(House.XIhome, Element.Air);
            ElementHouse.Add(House.XIIhome, Element.Water);

            ElementZod.Add(Zod.Ari, Element.Fire);
            ElementZod.Add(Zod.Tau, Element.Earth);
            ElementZod.Add(Zod.Gem, Element.Air);
            ElementZod.Add(Zod.Cnc, Element.Water);
            ElementZod.Add(Zod.Leo, Element.Fire);
            ElementZod.Add(Zod.Vir, Element.Earth);
            ElementZod.Add(Zod.Lib, Element.Air);
            ElementZod.Add(Zod.Sco, Element.Water);
            ElementZod.Add(Zod.Sgr, Element.Fire);
            ElementZod.Add(Zod.Cap, Element.Earth);
            ElementZod.Add(Zod.Aqr, Element.Air);
            ElementZod.Add(Zod.Psc, Element.Water);

            // Quality cycles Cardinal, Fixed, Mutable from Asc, so the angles Asc, Ic, Dsc and Mc
            // are all Cardinal.
            QualityHouse.Add(House.Asc, Quality.Cardinal);
            QualityHouse.Add(House.IIhome, Quality.Fixed);
            QualityHouse.Add(House.IIIhome, Quality.Mutable);
            QualityHouse.Add(House.Ic, Quality.Cardinal);
            QualityHouse.Add(House.Vhome, Quality.Fixed);
            QualityHouse.Add(House.VIhome, Quality.Mutable);
            QualityHouse.Add(House.Dsc, Quality.Cardinal);
            QualityHouse.Add(House.VIIIhome, Quality.Fixed);
            QualityHouse.Add(House.IXhome, Quality.Mutable);
            QualityHouse.Add(House.Mc, Quality.Cardinal);
            QualityHouse.Add(House.XIhome, Quality.Fixed);
            QualityHouse.Add(House.XIIhome, Quality.Mutable);

            QualityZod.Add(Zod.Ari, Quality.Cardinal);
            QualityZod.Add(Zod.Tau, Quality.Fixed);
            QualityZod.Add(Zod.Gem, Quality.Mutable);
            QualityZod.Add(Zod.Cnc, Quality.Cardinal);
            QualityZod.Add(Zod.Leo, Quality.Fixed);
            QualityZod.Add(Zod.Vir, Quality.Mutable);
            QualityZod.Add(Zod.Lib, Quality.Cardinal);
            QualityZod.Add(Zod.Sco, Quality.Fixed);
            QualityZod.Add(Zod.Sgr, Quality.Mutable);
            QualityZod.Add(Zod.Cap, Quality.Cardinal);
            QualityZod.Add(Zod.Aqr, Quality.Fixed);
            QualityZod.Add(Zod.Psc, Quality.Mutable);
        }

        public IEnumerable<SkyInstance> FireZod { get; set; }
        public IEnumerable<SkyInstance> EarthZod { get; set; }
        public IEnumerable<SkyInstance> AirZod { get; set; }
        public IEnumerable<SkyInstance> WaterZod { get; set; }
        public IEnumerable<SkyInstance> FireHome { get; set; }
        public IEnumerable<SkyInstance> EarthHome { get; set; }
        public IEnumerable<SkyInstance> AirHome { get; set; }
        public IEnumerable<SkyInstance> WaterHome { get; set; }
        public IEnumerable<SkyInstance> CordZod { get; set; }
        public IEnumerable<SkyInstance> FicsZod { get; set; }
        public IEnumerable<SkyInstance> MutZod { get; set; }
        public IEnumerable<SkyInstance> CordHome { get; set; }
        public IEnumerable<SkyInstance> FicsHome { get; set; }
        public IEnumerable<SkyInstance> MutHome { get; set; }


        public ElementQualiryViewModel()
        {
            // In heliocentric mode the Sun and Moon are dropped from Planets11; otherwise
            // Planets10 is used. Either way, objects with SettingValue0 of zero are left out.
            IEnumerable<SkyInstance> source = AstroDataContext.IsHelioCentr ? SkyInstance.Planets11.Where(p => p.PlanetEnum != Planet.Sun
                                                                         && p.PlanetEnum!=Planet.Moon
                                                                         && p.SettingValue0 != 0) : SkyInstance.Planets10.Where(p => p.SettingValue0 != 0);

            List<GroupCrossInstances> listGroupCrossInstancesZod = new List<GroupCrossInstances>();
            List<GroupElementInstances> listGrElInstZod = new List<GroupElementInstances>();
            List<GroupCrossInstances> listGroupCrossInstancesHome = new List<GroupCrossInstances>();
            List<GroupElementInstances> listGrElInstHome = new List<GroupElementInstances>();
            // House settings must be refreshed before they are grouped below; this needs Hb to be
            // non-null, or it throws.
            StaticAstroData.Hb.SetHouseSetting();
            foreach (Zodiac zodiac in Zodiac.zodiacs)
            {
                listGroupCrossInstancesZod.Add(zodiac.GetGroupCrossInstances(source));
                listGrElInstZod.Add(zodiac.GetGroupElementInstances(source));
            }
            foreach (HouseSetting hs in HouseSetting.ListHouseSettings)
            {
                listGroupCrossInstancesHome.Add(hs.GetGroupCrossInstances(source));
                listGrElInstHome.Add(hs.GetGroupElementInstances(source));
            }


            // Each sign or house gives one group, so the planets of an element come from several
            // groups. For example, Fire by sign gathers Aries, Leo and Sagittarius.
            FireZod = GetPlaners(listGrElInstZod, Element.Fire);
            EarthZod = GetPlaners(listGrElInstZod, Element.Earth);
            AirZod = GetPlaners(listGrElInstZod, Element.Air);
            WaterZod = GetPlaners(listGrElInstZod, Element.Water);

            FireHome = GetPlaners(listGrElInstHome, Element.Fire);
            EarthHome = GetPlaners(listGrElInstHome, Element.Earth);
            AirHome = GetPlaners(listGrElInstHome, Element.Air);
            WaterHome = GetPlaners(listGrElInstHome, Element.Water);

            CordZod = GetPlaners(listGroupCrossInstancesZod, Quality.Cardinal);
            FicsZod = GetPlaners(listGroupCrossInstancesZod, Quality.Fixed);
            MutZod = GetPlaners(listGroupCrossInstancesZod, Quality.Mutable);

            CordHome = GetPlaners(listGroupCrossInstancesHome, Quality.Cardinal);
            FicsHome = GetPlaners(listGroupCrossInstancesHome, Quality.Fixed);
            MutHome = GetPlaners(listGroupCrossInstancesHome, Quality.Mutable);

        }


        /// <summary>
        /// The result is built lazily, so the lists are filtered again each time the property is
        /// enumerated.
        /// </summary>
        IEnumerable<SkyInstance> GetPlaners(List<GroupCrossInstances> list, Quality type)
        {
            IEnumerable<GroupCrossInstances> cl = list.Where(l => l.Instance == type);
            foreach (GroupCrossInstances glc in cl)
                foreach (SkyInstance p in glc.Planets)
                {
                    yield return p;
                }
        }

        IEnumerable<SkyInstance> GetPlaners(List<GroupElementInstances> list, Element type)
        {
            IEnumerable<GroupElementInstances> cl = list.Where(l => l.Instance == type);
            foreach (GroupElementInstances glc in cl)
                foreach (SkyInstance p in glc.Planets)
                {
                    yield return p;
                }
        }


    }
}
