using Android.Views;
using System;
using System.Collections.Generic;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Detailed row for one object, with its interpretation ids; the id list is built once and
    /// cached.
    /// </summary>
    public class ObjectDetailedInfo : IGetIdsList
    {
        private static string sp = " ";
        private static string dot = ".";
        private static string nul = "0";

        public SkyInstanceNameValue Instance { get; private set; }

        public ObjectDetailedInfo(SkyInstanceNameValue inst)
        {
            Instance = inst;
            PlanetResId = inst.ResId;
            ires = StaticAstroData.ToDegreeMinuteZod(inst.Value);
            Value = ires.Value;
            Zodiak = ires.Zod;
            ZodResId = ires.Zod.ResourceId;
            ValueFull = StaticAstroData.ToDegreeMinuteSecond(inst.Value);
            house = inst.HouseInstance;
            HouseNumber = house.HomeNameShort;
            // Heliocentric charts have no Moon day or motion state, so SymbolRs stays null there
            // and no R/S ids are made.
            if (!AstroDataContext.IsHelioCentr)
            {
                if (Instance.Instance.PlanetEnum == Planet.Moon)
                {
                    if (inst.IsSecond)
                    {
                        // Chart type 6 shows no Moon day for the second chart.
                        if (StaticAstroData.ChartTypes != 6)
                        {
                            int lday = StaticAstroData.Adc.GetMoonDay(StaticAstroData.Eph2, StaticAstroData.Hb2);
                            // SymbolRs for the Moon is the lunar day followed by the
                            // void-of-course mark.
                            SymbolRs = lday.ToString() + sp + StaticAstroData.Adc.IsVoidOfCourceMoon(StaticAstroData.Eph2);
                        }
                    }
                    else
                    {
                        int lday = StaticAstroData.Adc.GetMoonDay(StaticAstroData.Eph, StaticAstroData.Hb);
                        SymbolRs = lday.ToString() + sp + StaticAstroData.Adc.IsVoidOfCourceMoon(StaticAstroData.Eph);
                    }
                }
                else
                {
                    // For other objects SymbolRs is the motion state; an "R" or "S" in it later
                    // drives the retrograde and stationary ids.
                    SymbolRs = inst.IsSecond ? StaticAstroData.Eph2.GetState(inst.Instance) : StaticAstroData.Eph.GetState(inst.Instance);
                }
            }
            ZodState = inst.GetZodState;
        }

        public IdTitle ZodState { get; protected set; }
        public int PlanetResId { get; protected set; }
        public string Value { get; protected set; }
        public string ValueFull { get; protected set; }
        public string SymbolRs { get; protected set; }
        public int ZodResId { get; protected set; }
        public string HouseNumber { get; protected set; }
        public Zodiac Zodiak { get; private set; }


        private InfoResult ires;
        private HouseSetting house;
        private List<IdTitle> listIdTitle;

        public List<IdTitle> GetIdsList()
        {
            if (listIdTitle == null)
            {
                listIdTitle = new List<IdTitle>();
                if (Instance.IsSecond)
                {
                    listIdTitle.Add(House2IdTitle);
                    // The second chart's own sign and house ids are added only when ChartTypes is
                    // above 1.
                    if (StaticAstroData.ChartTypes > 1)
                    {
                        listIdTitle.Add(ZodiacIdTitle);
                        listIdTitle.Add(HouseIdTitle);
                    }
                    // Retrograde and stationary ids are skipped for enum values 0 and 1, so the
                    // Moon's lunar-day text is never scanned for "R" or "S".
                    if (StaticAstroData.ChartTypes == 2 && (int)Instance.Instance.PlanetEnum > 1 && !String.IsNullOrEmpty(SymbolRs))
                    {
                        if (RetrIdTitle != null)
                            listIdTitle.Add(RetrIdTitle);
                        if(StacIdTitle != null)
                            listIdTitle.Add(StacIdTitle);
                    }
                }
                else 
                {
                    listIdTitle.Add(ZodiacIdTitle);
                    listIdTitle.Add(HouseIdTitle);
                    if (StaticAstroData.IsDualChart0)
                    {
                        if ((int)Instance.Instance.PlanetEnum > 1 && !String.IsNullOrEmpty(SymbolRs))
                        {
                            if (RetrIdTitle != null)
                                listIdTitle.Add(RetrIdTitle);
                            if (StacIdTitle != null)
                                listIdTitle.Add(StacIdTitle);
                        }
                        if (StaticAstroData.ChartTypes == 2 || StaticAstroData.ChartTypes == 9)
                        {
                            // The house-overlay id goes first, before the sign and house ids.
                            listIdTitle.Insert(0, House2IdTitle);
                        }
                    }
                }
            }
            return listIdTitle;
        }

        private IdTitle zodiacIdTitle;
        private IdTitle ZodiacIdTitle 
        { 
            get 
            {
                if (zodiacIdTitle == null) 
                {
                    int interp = StaticAstroData.GetInterpType(Instance.IsSecond);
                    string chartT = string.Empty;
                    if (interp > 2)
                    {
                        chartT = TextHelper.GetChartType(interp);
                    }

                    // Id is "object.sign"; a chart-type prefix is added only for interpretation
                    // types above 2.
                    zodiacIdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + ires.Zod.Zodiak.ToString(), chartT + Instance.Instance.SkyInstanceName + Zodiac.Inv + ires.Zod.NameShow, interp);
                }
                return zodiacIdTitle;
            } 
        }
        private IdTitle retrIdTitle;
        private IdTitle RetrIdTitle
        {
            get
            {
                if (retrIdTitle == null) 
                {
                    // Stays null when SymbolRs has no "R", and is checked again on each read.
                    if (!String.IsNullOrEmpty(SymbolRs) && SymbolRs.IndexOf("R") > -1)
                        retrIdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + "R", Instance.Instance.SkyInstanceName + sp + Android.App.Application.Context.GetString(2131362238));
                }
                return retrIdTitle;
            }
        }

        private IdTitle stacIdTitle;
        private IdTitle StacIdTitle
        {
            get
            {
                if (stacIdTitle == null)
                {
                    // Stays null when SymbolRs has no "S", and is checked again on each read.
                    if (!String.IsNullOrEmpty(SymbolRs) && SymbolRs.IndexOf("S") > -1)
                        stacIdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + "S", Instance.Instance.SkyInstanceName + sp + Android.App.Application.Context.GetString(2131362309));
                }
                return stacIdTitle;
            }
        }

        private IdTitle houseIdTitle;
        private IdTitle HouseIdTitle
        {
            get
            {
                if (houseIdTitle == null)
                {
                    int interp = StaticAstroData.GetInterpType(Instance.IsSecond);
                    string chartT = string.Empty;
                    if (interp > 2)
                    {
                        chartT = TextHelper.GetChartType(interp);
                    }
                    // Id is "object.house", using the first-chart house held in the instance.
                    houseIdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + ((int)house.Home).ToString(), chartT + Instance.Instance.SkyInstanceName + Zodiac.Inv + house.HomeNamePadeg, interp);
                }
                return houseIdTitle;
            }
        }

        private IdTitle house2IdTitle;
        private IdTitle House2IdTitle
        {
            get
            {
                if (house2IdTitle == null)
                {
                    // Uses GetInterpType2, which can differ from the type used for the sign and
                    // house ids.
                    int interp = StaticAstroData.GetInterpType2(Instance.IsSecond);
                    HouseSetting h2 = Instance.HouseInstance2;
                    if (Instance.IsSecond)
                    {
                        if (interp > 2)
                        {
                            // Above type 2, a "0" is put after the dot, e.g. "Sun.011", so these
                            // ids differ from plain house ids.
                            house2IdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + nul + ((int)h2.Home).ToString(), Instance.Instance.SkyInstanceName + TextHelper.GetChartType2(interp) + Zodiac.Inv + h2.HomeNamePadeg + TextHelper.Natala, interp);
                        }
                        else if (interp == 2)
                        {
                            house2IdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + ((int)h2.Home).ToString(), TextHelper.Synastry + Instance.Instance.SkyInstanceName + Zodiac.Inv + h2.HomeNamePadeg + TextHelper.Partner, interp);
                        }
                        else
                        {
                            house2IdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + ((int)h2.Home).ToString(), TextHelper.Transit + sp + Instance.Instance.SkyInstanceName + Zodiac.Inv + h2.HomeNamePadeg + TextHelper.Natala, interp);
                        }
                    }
                    else if (interp == 90)
                    {
                        // For the first chart at type 90 the "0" goes before the dot, e.g.
                        // "Sun0.5", unlike the second chart's form.
                        house2IdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + nul + dot + ((int)h2.Home).ToString(), TextHelper.Natal + sp + Instance.Instance.SkyInstanceName + Zodiac.Inv + h2.HomeNamePadeg + TextHelper.GetChartType2(interp), interp);
                    }
                    else 
                    {
                        house2IdTitle = new IdTitle(Instance.Instance.SkyInstanceNameEnum + dot + ((int)h2.Home).ToString(), TextHelper.Synastry + Instance.Instance.SkyInstanceName + Zodiac.Inv + h2.HomeNamePadeg + TextHelper.Partner, interp);
                    }
                }
                return house2IdTitle;
            }
        }
    }
}
