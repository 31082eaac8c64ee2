using Android.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Works out which planets rule one house and builds the interpretation ids and titles for it;
    /// ids and title lists are built once on first use and cached.
    /// </summary>
    public class LordHouseInfo : IGetIdsList
    {
        private static string lordFormat;
        /// <summary>
        /// Built once per process from string resources, so a language change after first use is
        /// not picked up.
        /// </summary>
        static LordHouseInfo() 
        {
            lordFormat = Application.Context.GetString(Resource.String.rulet) + " {0} "+ Application.Context.GetString(Resource.String.doma); 
            // The Russian genitive needs an extra "a" after the house word, so the suffix is
            // appended before the Inv separator.
            if (NamedInstance.IsRus) lordFormat += "a"; // дома
            lordFormat += Zodiac.Inv + "{1} " + Application.Context.GetString(Resource.String.v);
        }
        private static string nul = "0";
        private static string dot = ".";
        public bool IsSecond { get; private set; }
        public double Value { get; private set; }
        public Dictionary<SkyInstance, int> PlanetLords { get; private set; } = new Dictionary<SkyInstance, int>();
        public string ValueShow { get; private set; }
        public string NameHouse { get { return house.HomeNameShort; } }

        public int ZodResId { get { return zodHouse.ResourceId; } }

        private Zodiac zodHouse;
        private List<Zodiac> zodHouseList = new List<Zodiac>();
        private HouseSetting house;
        private IdTitle houseIdTitle;

        /// <summary>
        /// val is the house cusp and val2 the next cusp; val2 is only read when RulersUsingType is
        /// above 1.
        /// </summary>
        public LordHouseInfo(HouseSetting hs, double val, double val2, EphemeridesMidle eph, HomesBase hb, bool isSecond)
        {
            house = hs;
            Value = val;
            InfoResult ires = StaticAstroData.ToDegreeMinuteZod(val);
            zodHouse = ires.Zod;
            IsSecond = isSecond;
            ValueShow = ires.Value;

            // The cusp sign is always first, so it is the first sign checked for rulers.
            zodHouseList.Add(zodHouse);

            // Adds every sign lying wholly inside the house, strictly between the two cusp signs;
            // the sign holding the next cusp is never added.
            if (LinksHousesViewModel.RulersUsingType > 1)
            {
                Zodiac zodHouse2 = StaticAstroData.GetZodiac(val2);
                // Equal angles mean both cusps share a sign, so the filter below finds nothing and
                // only the cusp sign is used.
                if (zodHouse.Angle <= zodHouse2.Angle)
                {
                    var zl = Zodiac.zodiacs.Where(z => z.Angle > zodHouse.Angle && z.Angle < zodHouse2.Angle);
                    if (zl.Any()) zodHouseList.AddRange(zl);
                }
                else
                {
                    var zl = Zodiac.zodiacs.Where(z => z.Angle > zodHouse.Angle);
                    if (zl.Any()) zodHouseList.AddRange(zl);
                    var zl2 = Zodiac.zodiacs.Where(z => z.Angle < zodHouse2.Angle);
                    if (zl2.Any()) zodHouseList.AddRange(zl2);
                }
            }

            if (Zodiac.DualRulerType > 0)
            {
                // Dual ruler mode 1 picks one ruler per sign: the second ruler for a night birth
                // when the sign has one, otherwise the first ruler.
                if (Zodiac.DualRulerType == 1)
                {
                    bool dayBirth = eph.DayBirth();

                    foreach (Zodiac z in zodHouseList)
                    {
                        Planet p;
                        // Earth in Obitel2 marks a sign with no second ruler, so the first ruler
                        // is used instead.
                        if (!dayBirth && z.Obitel2 != Planet.Earth) 
                        {
                            p = z.Obitel2;
                        }
                        else 
                        {
                            p = z.Obitel;
                        }
                        SkyInstance s = SkyInstance.DictInst[p];
                        // A planet ruling several signs in the house is kept once, at its first
                        // sign; the value is the house that planet occupies.
                        if(!PlanetLords.ContainsKey(s) && !IsNoPlanet(p))
                            PlanetLords.Add(s, (int)hb.GetHouseSetting(s.PropertyFuncDegree(eph)).Home);
                    }
                }
                else
                {
                    // Other dual modes always add the first ruler and add the second ruler only
                    // when it is retrograde.
                    foreach (Zodiac z in zodHouseList)
                    {
                        SkyInstance s = SkyInstance.DictInst[z.Obitel];
                        if (!PlanetLords.ContainsKey(s) && !IsNoPlanet(z.Obitel))
                            PlanetLords.Add(s, (int)hb.GetHouseSetting(s.PropertyFuncDegree(eph)).Home);
                        // Enum values 0 and 1 are left out here; Earth is also the "no second
                        // ruler" marker.
                        if ((int)z.Obitel2 > 1)
                        {
                            SkyInstance s2 = SkyInstance.DictInst[z.Obitel2];
                            if (!PlanetLords.ContainsKey(s2) && !IsNoPlanet(z.Obitel2) && eph.IsRetrograde(s2))
                                PlanetLords.Add(s2, (int)hb.GetHouseSetting(s2.PropertyFuncDegree(eph)).Home);
                        }
                    }
                }
            }
            else
            {
                // With no dual ruler mode, both rulers of each sign are added, skipping the Earth
                // marker.
                foreach (Zodiac z in zodHouseList)
                {
                    SkyInstance s = SkyInstance.DictInst[z.Obitel];
                    if (!PlanetLords.ContainsKey(s) && !IsNoPlanet(z.Obitel))
                        PlanetLords.Add(s, (int)hb.GetHouseSetting(s.PropertyFuncDegree(eph)).Home);

                    if (z.Obitel2 != Planet.Earth)
                    {
                        SkyInstance s2 = SkyInstance.DictInst[z.Obitel2];
                        if (!PlanetLords.ContainsKey(s2) && !IsNoPlanet(z.Obitel2))
                            PlanetLords.Add(s2, (int)hb.GetHouseSetting(s2.PropertyFuncDegree(eph)).Home);
                    }
                }
            }
        }

        /// <summary>
        /// In a heliocentric chart Earth and Moon cannot be rulers, so they are dropped from the
        /// list.
        /// </summary>
        private bool IsNoPlanet(Planet pl)
        {
            return AstroDataContext.IsHelioCentr && (pl == Planet.Earth || pl == Planet.Moon);
        }

        private List<IdTitle> lordIdTitles;

        public IdTitle HouseIdTitle
        {
            get
            {
                if (houseIdTitle == null)
                {
                    int interp = StaticAstroData.GetInterpType(IsSecond);
                    string chartT = string.Empty;
                    // Only interpretation types above 2 get a chart-type prefix on the title.
                    if (interp > 2)
                    {
                        chartT = TextHelper.GetChartType(interp);
                    }
                    // Id is "house.sign", e.g. house 3 in sign 5 gives "3.5".
                    string idHouse = ((int)house.Home).ToString() + dot + zodHouse.Zodiak.ToString();
                    string title = chartT + house.HomeName123 + Zodiac.Inv + zodHouse.NameShow;
                    houseIdTitle = new IdTitle(idHouse, title, interp);
                }
                return houseIdTitle;
            }
        }
        /// <summary>
        /// One id per ruler, "house.rulerHouse"; e.g. house 1 ruled by a planet in house 7 gives
        /// "1.7".
        /// </summary>
        public List<IdTitle> LordIdTitles
        {
            get
            {
                if (lordIdTitles == null)
                {
                    lordIdTitles = new List<IdTitle>();
                    string prefLord = ((int)house.Home).ToString() + dot;
                    foreach (var item in PlanetLords)
                    {
                        lordIdTitles.Add(new IdTitle(prefLord + item.Value.ToString(), string.Format(lordFormat, (int)house.Home, item.Value)));
                    }
                }
                return lordIdTitles;
            }
        }

        private List<IdTitle> listIdTitle; 
        public List<IdTitle> GetIdsList()
        {
            if (listIdTitle == null)
            {
                listIdTitle = new List<IdTitle>();
                listIdTitle.Add(HouseIdTitle);
                // Ruler ids are shown for the first chart of a dual chart, or for the second chart
                // when ChartTypes is 2.
                if ((!IsSecond && StaticAstroData.IsDualChart0) || (IsSecond && StaticAstroData.ChartTypes == 2))
                {
                    listIdTitle.AddRange(LordIdTitles);
                }
                // Chart type 9 also adds the house-in-natal-house link for the second chart.
                if(IsSecond && StaticAstroData.ChartTypes == 9)
                {
                    listIdTitle.Add(HouseIdTitle2);
                }
            }
            return listIdTitle;
        }

        private IdTitle houseIdTitle2;
        public IdTitle HouseIdTitle2
        {
            get
            {
                if (houseIdTitle2 == null)
                {
                    // Finds the first chart's house that holds this house's cusp; the id puts a
                    // "0" between the numbers, e.g. "4.011", so it differs from the ruler ids.
                    string chartT = TextHelper.GetChartType2(90);
                    HouseSetting h2 = StaticAstroData.Hb.GetHouseSetting(Value);
                    string idHouse = ((int)house.Home).ToString() + dot + nul + ((int)h2.Home).ToString();
                    string title = house.HomeName123 + chartT + Zodiac.Inv + h2.HomeNamePadeg + TextHelper.Natala;
                    houseIdTitle2 = new IdTitle(idHouse, title, 90);
                }
                return houseIdTitle2;
            }
        }
    }

    /// <summary>
    /// Same ruler selection as LordHouseInfo, but keeps only the planet list, with no house numbers
    /// or titles.
    /// </summary>
    public class LordHouseContener
    {
        public HouseSetting HouseInst { get; private set; }
        public List<Planet> PlanetLords { get; private set; } = new List<Planet>();

        /// <summary>
        /// val is the house cusp and val2 the next cusp; val2 is only read when RulersUsingType is
        /// above 1.
        /// </summary>
        public LordHouseContener(HouseSetting hs, double val, double val2, EphemeridesMidle eph)
        {
            this.HouseInst = hs;
           
            Zodiac zodHouse = StaticAstroData.GetZodiac(val);
            List<Zodiac> zodHouseList = new List<Zodiac>();
            zodHouseList.Add(zodHouse);

            #region Домом владеет ВТОРОЙ знак зодиака в доме (Essintial Dignities - HERE)
            if (LinksHousesViewModel.RulersUsingType > 1)
            {
                Zodiac zodHouse2 = StaticAstroData.GetZodiac(val2);
                if (zodHouse.Angle <= zodHouse2.Angle)
                {
                    var zl = Zodiac.zodiacs.Where(z => z.Angle > zodHouse.Angle && z.Angle < zodHouse2.Angle);
                    if (zl.Any()) zodHouseList.AddRange(zl);
                }
                else
                {
                    var zl = Zodiac.zodiacs.Where(z => z.Angle > zodHouse.Angle);
                    if (zl.Any()) zodHouseList.AddRange(zl);
                    var zl2 = Zodiac.zodiacs.Where(z => z.Angle < zodHouse2.Angle);
                    if (zl2.Any()) zodHouseList.AddRange(zl2);
                }
            }
            #endregion

            #region Planet List
            // Keep the selection in step with LordHouseInfo; both must produce the same rulers.
            if (Zodiac.DualRulerType > 0) // обитель или экзальтация - Dual Ruler System InFull
            {
                if (Zodiac.DualRulerType == 1) // Dual Ruler System 1
                {
                    bool dayBirth = eph.DayBirth();

                    foreach (Zodiac z in zodHouseList)
                    {
                        Planet p;
                        if (!dayBirth && z.Obitel2 != Planet.Earth)
                        {
                            p = z.Obitel2;
                        }
                        else
                        {
                            p = z.Obitel;
                        }
                        SkyInstance s = SkyInstance.DictInst[p];
                        if (!PlanetLords.Contains(s.PlanetEnum) && !IsNoPlanet(p))
                            PlanetLords.Add(s.PlanetEnum);
                    }
                }
                else // "второй в важность" должен быть РЕТРО, то есть смотрим Dual Ruler System 2
                {
                    foreach (Zodiac z in zodHouseList)
                    {
                        SkyInstance s = SkyInstance.DictInst[z.Obitel];
                        if (!PlanetLords.Contains(s.PlanetEnum) && !IsNoPlanet(z.Obitel))
                            PlanetLords.Add(s.PlanetEnum);
                        if ((int)z.Obitel2 > 1)
                        {
                            SkyInstance s2 = SkyInstance.DictInst[z.Obitel2];
                            if (!PlanetLords.Contains(s2.PlanetEnum) && !IsNoPlanet(z.Obitel2) && eph.IsRetrograde(s2))
                                PlanetLords.Add(s2.PlanetEnum);
                        }
                    }
                }
            }
            else
            {
                foreach (Zodiac z in zodHouseList)
                {
                    SkyInstance s = SkyInstance.DictInst[z.Obitel];
                    if (!PlanetLords.Contains(s.PlanetEnum) && !IsNoPlanet(z.Obitel))
                        PlanetLords.Add(s.PlanetEnum);

                    if (z.Obitel2 != Planet.Earth)
                    {
                        SkyInstance s2 = SkyInstance.DictInst[z.Obitel2];
                        if (!PlanetLords.Contains(s2.PlanetEnum) && !IsNoPlanet(z.Obitel2))
                            PlanetLords.Add(s2.PlanetEnum);
                    }
                }
            }
            #endregion
        }

        private bool IsNoPlanet(Planet pl)
        {
            return AstroDataContext.IsHelioCentr && (pl == Planet.Earth || pl == Planet.Moon);
        }
    }
}
