using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Orientation = Android.Content.Res.Orientation;

namespace AstrologicalChartsFree
{
    public class HouseLinkInfo
    {
        public HouseLinkInfo(int hn, double val, List<SkyInstance> listRulers,
            List<SkyInstance> listSignifs, List<SkyInstance> listObjInHouse)
        {
            this.HouseNumber = hn;
            this.HouseValue = val;
            this.ListRulers = listRulers;
            this.ListSignifs = listSignifs;
            this.ListObjInHouse = listObjInHouse;
        }
        public int HouseNumber { get; private set; }
        public double HouseValue { get; private set; }

        public List<SkyInstance> ListRulers { get; private set; }

        public List<SkyInstance> ListSignifs { get; private set; }
        public List<SkyInstance> ListObjInHouse { get; private set; }
    }

    public class LinksHousesViewModel
    {
        private List<HouseLinkInfo> listHouseInfo = new List<HouseLinkInfo>();
        private Dictionary<SkyInstance, int> dictPlanetInHouse = new Dictionary<SkyInstance, int>();
        private List<AspectInfoPlanetNatal> aspectsBetweenPlanets = new List<AspectInfoPlanetNatal>();
        private List<AspectInfoPlanetHouse> aspectsPlanetHouse = new List<AspectInfoPlanetHouse>();

        static int rulerUsingType;

        public static int RulersUsingType
        {
            get
            {
                return rulerUsingType;
            }
            set
            {
                rulerUsingType = value;
                SettingsDataContext.SetInt("XIIhome", rulerUsingType);
            }
        }

        static LinksHousesViewModel()
        {
            // The ruler-counting mode is loaded once per process from the "XIIhome" setting;
            // RulersUsingType writes changes back to it.
            rulerUsingType = ExtensionsMethods.ObjToInt(SettingsDataContext.Sdc["XIIhome"]);
        }

        public LinksHousesViewModel()
        {
            foreach (SkyInstanceNameValue nv in SkyInstanceNameValue.ListInstanceUse)
            {
                this.dictPlanetInHouse.Add(nv.Instance, (int)nv.HouseInstance.Home);
            }

            // When calcAll is set, planet-to-planet aspects are taken from the precomputed
            // StaticAstroData.ListAspectInfo; otherwise they are computed here pair by pair.
            bool calcAll = StaticAstroData.ChartTypes == 0
                || Aspect.AspectsBetween == 0 || Aspect.AspectsBetween > 1;
            if (calcAll)
            {
                this.aspectsBetweenPlanets.AddRange(StaticAstroData.ListAspectInfo.Where(a => a is AspectInfoPlanetNatal)
                    .Select(a => a as AspectInfoPlanetNatal));
            }

            List<SkyInstanceNameValue> listNV = SkyInstanceNameValue.ListInstanceFullUse.ToList();

            for (int i = 0; i < listNV.Count; i++)
            {
                SkyInstanceNameValue iNV = listNV[i];

                // With calcAll the aspects were already copied, so the pair loop skips every
                // iteration.
                if (calcAll)
                {
                    continue;
                }

                // j starts at i + 1, so each unordered pair is checked once and no planet is
                // paired with itself.
                for (int j = i + 1; j < listNV.Count; j++)
                {
                    SkyInstanceNameValue jNV = listNV[j];

                    List<AspectingParts> listAps = Aspect.GetAspectWork(iNV.Value, jNV.Value,
                        iNV.ValueStart, jNV.ValueStart, iNV.ValueEnd, jNV.ValueEnd,
                        iNV.Instance.PlanetEnum, jNV.Instance.PlanetEnum).ToList();
                    foreach (AspectingParts asp in listAps)
                    {
                        if (asp.IsAspecting)
                        {
                            this.aspectsBetweenPlanets.Add(new AspectInfoPlanetNatal(asp, iNV, jNV));
                        }
                    }
                }
            }
            this.ListCells = new List<List<HouseLinkCell>>();
            this.InitData();
        }

        /// <summary>
        /// Rebuilds the whole grid from current settings and can be called again; both lists are
        /// cleared first, so repeated calls do not append a second set of rows.
        /// </summary>
        public void InitData()
        {
            this.listHouseInfo.Clear();
            this.ListCells.Clear();

            // houses holds the cusps of houses 1 to 12 at indexes 0 to 11.
            double[] houses = StaticAstroData.Hb.GetAllHouses();

            for (int i = 1; i <= 12; i++)
            {
                List<SkyInstance> listObjInHouse = new List<SkyInstance>();
                foreach (KeyValuePair<SkyInstance, int> kvp in this.dictPlanetInHouse)
                {
                    if (kvp.Value == i)
                    {
                        listObjInHouse.Add(kvp.Key);
                    }
                }

                Zodiac zodRul = StaticAstroData.GetZodiac(houses[i - 1]);

                List<SkyInstance> listRuler = new List<SkyInstance>();

                bool isDayBirth = StaticAstroData.Eph.DayBirth();
                // DualRulerType 1 picks one ruler by day or night birth, any other positive value
                // adds the second ruler only when it is retrograde, and 0 always adds both
                // distinct rulers. Planet.Earth marks a sign with no second ruler.
                if (Zodiac.DualRulerType > 0)
                {
                    if (Zodiac.DualRulerType == 1)
                    {
                        if ((!isDayBirth) && zodRul.Obitel2 != Planet.Earth)
                        {
                            listRuler.Add(SkyInstance.DictInst[zodRul.Obitel2]);
                        }
                        else
                        {
                            listRuler.Add(SkyInstance.DictInst[zodRul.Obitel]);
                        }
                    }
                    else
                    {
                        listRuler.Add(SkyInstance.DictInst[zodRul.Obitel]);
                        if ((int)zodRul.Obitel2 > 1)
                        {
                            SkyInstance inst = SkyInstance.DictInst[zodRul.Obitel2];
                            if (StaticAstroData.Eph.IsRetrograde(inst)
                                && zodRul.Obitel != zodRul.Obitel2)
                            {
                                listRuler.Add(inst);
                            }
                        }
                    }
                }
                else
                {
                    listRuler.Add(SkyInstance.DictInst[zodRul.Obitel]);
                    if (zodRul.Obitel2 != Planet.Earth && zodRul.Obitel != zodRul.Obitel2)
                    {
                        listRuler.Add(SkyInstance.DictInst[zodRul.Obitel2]);
                    }
                }

                List<SkyInstance> listSignif = new List<SkyInstance>();

                // Mode 1 adds significators, the rulers of the i-th sign in natural order, counted
                // whatever sign is on the cusp.
                if (LinksHousesViewModel.rulerUsingType == 1)
                {
                    Zodiac zodSig = Zodiac.zodiacs[i - 1];
                    if (Zodiac.DualRulerType > 0)
                    {
                        if (Zodiac.DualRulerType == 1)
                        {
                            if ((!isDayBirth) && zodSig.Obitel2 != Planet.Earth)
                            {
                                listSignif.Add(SkyInstance.DictInst[zodSig.Obitel2]);
                            }
                            else
                            {
                                listSignif.Add(SkyInstance.DictInst[zodSig.Obitel]);
                            }
                        }
                        else
                        {
                            listSignif.Add(SkyInstance.DictInst[zodSig.Obitel]);
                            if ((int)zodSig.Obitel2 > 1)
                            {
                                SkyInstance inst = SkyInstance.DictInst[zodSig.Obitel2];
                                if (StaticAstroData.Eph.IsRetrograde(inst)
                                    && zodSig.Obitel != zodSig.Obitel2)
                                {
                                    listSignif.Add(inst);
                                }
                            }
                        }
                    }
                    else
                    {
                        listSignif.Add(SkyInstance.DictInst[zodSig.Obitel]);
                        if (zodSig.Obitel2 != Planet.Earth && zodSig.Obitel != zodSig.Obitel2)
                        {
                            listSignif.Add(SkyInstance.DictInst[zodSig.Obitel2]);
                        }
                    }
                }

                // Modes 2 and 3 add rulers of signs intercepted between this cusp and the next;
                // house 12 wraps to the cusp of house 1.
                if (LinksHousesViewModel.rulerUsingType >= 2)
                {
                    double houseVal = i == 12 ? houses[0] : houses[i];
                    Zodiac zodRul2 = StaticAstroData.GetZodiac(houseVal);

                    List<Zodiac> list = new List<Zodiac>();

                    // Mode 3 also counts the sign on the next cusp if that cusp lies more than
                    // 13.5 degrees into it. Example: a next cusp at 95 degrees in a sign starting
                    // at 90 is 5 degrees in, so that sign is not counted.
                    if (LinksHousesViewModel.rulerUsingType == 3 && (houseVal - zodRul2.Angle > 13.5))
                    {
                        if (zodRul.Angle <= zodRul2.Angle)
                        {
                            IEnumerable<Zodiac> listZods = Zodiac.zodiacs.Where(z => z.Angle > zodRul.Angle && !(z.Angle > zodRul2.Angle));
                            if (listZods.Any())
                            {
                                list.AddRange(listZods);
                            }
                        }
                        else
                        {
                            IEnumerable<Zodiac> listZods = Zodiac.zodiacs.Where(z => z.Angle > zodRul.Angle);
                            if (listZods.Any())
                            {
                                list.AddRange(listZods);
                            }
                            listZods = Zodiac.zodiacs.Where(z => z.Angle <= zodRul2.Angle);
                            if (listZods.Any())
                            {
                                list.AddRange(listZods);
                            }
                        }
                    }
                    else
                    {
                        if (zodRul.Angle <= zodRul2.Angle)
                        {
                            IEnumerable<Zodiac> listZods = Zodiac.zodiacs.Where(z => z.Angle > zodRul.Angle && z.Angle < zodRul2.Angle);
                            if (listZods.Any())
                            {
                                list.AddRange(listZods);
                            }
                        }
                        else
                        {
                            IEnumerable<Zodiac> listZods = Zodiac.zodiacs.Where(z => z.Angle > zodRul.Angle);
                            if (listZods.Any())
                            {
                                list.AddRange(listZods);
                            }
                            listZods = Zodiac.zodiacs.Where(z => z.Angle < zodRul2.Angle);
                            if (listZods.Any())
                            {
                                list.AddRange(listZods);
                            }
                        }
                    }

                    foreach (Zodiac z in list)
                    {
                        if (Zodiac.DualRulerType > 0)
                        {
                            if (Zodiac.DualRulerType == 1)
                            {
                                SkyInstance inst = (!isDayBirth) && z.Obitel2 != Planet.Earth
                                    ? SkyInstance.DictInst[z.Obitel2]
                                    : SkyInstance.DictInst[z.Obitel];
                                // Contains checks keep each ruler once even when several signs
                                // share it.
                                if (!listRuler.Contains(inst))
                                {
                                    listRuler.Add(inst);
                                }
                            }
                            else
                            {
                                SkyInstance inst = SkyInstance.DictInst[z.Obitel];
                                if (!listRuler.Contains(inst))
                                {
                                    listRuler.Add(inst);
                                }
                                if ((int)z.Obitel2 > 1)
                                {
                                    inst = SkyInstance.DictInst[z.Obitel2];
                                    if (StaticAstroData.Eph.IsRetrograde(inst)
                                        && !listRuler.Contains(inst))
                                    {
                                        listRuler.Add(inst);
                                    }
                                }
                            }
                        }
                        else
                        {
                            SkyInstance inst = SkyInstance.DictInst[z.Obitel];
                            if (!listRuler.Contains(inst))
                            {
                                listRuler.Add(inst);
                            }
                            SkyInstance inst2 = SkyInstance.DictInst[z.Obitel2];
                            if (z.Obitel2 != Planet.Earth && !listRuler.Contains(inst2))
                            {
                                listRuler.Add(inst2);
                            }
                        }
                    }
                }

                this.listHouseInfo.Add(new HouseLinkInfo(i, houses[i - 1], listRuler, listSignif, listObjInHouse));
            }

            List<HouseLinkCell> listLinkSummCell = new List<HouseLinkCell>();
            // Each house row gets twelve link cells and then its row total; the totals of all rows
            // form a thirteenth row appended at the end.
            for (int i = 0; i < this.listHouseInfo.Count; i++)
            {
                List<HouseLinkCell> list = new List<HouseLinkCell>();
                HouseLinkInfo info1 = this.listHouseInfo[i];

                int index = 0;
                foreach (HouseLinkInfo info2 in this.listHouseInfo)
                {
                    HouseLinkCell cell = new HouseLinkCell(info1, info2, this.aspectsBetweenPlanets, this.aspectsPlanetHouse);
                    list.Add(cell);
                    index++;
                }

                int summa = 0, conj = 0, plus = 0, minus = 0;
                foreach (HouseLinkCell cell in list)
                {
                    summa += cell.SummaVal;
                    conj += cell.ConjVal;
                    plus += cell.PlusVal;
                    minus += cell.MinusVal;
                }

                // The constructor takes plus, minus, conj, summa in that order, so the arguments
                // here are reordered from the local declarations.
                HouseLinkCell sumCell = new HouseLinkCell(plus, minus, conj, summa);
                list.Add(sumCell);
                listLinkSummCell.Add(sumCell);

                this.ListCells.Add(list);
            }
            this.ListCells.Add(listLinkSummCell);
        }

        public List<List<HouseLinkCell>> ListCells { get; private set; }
    }

    public class HouseLinkLine
    {
        public static string Rul { get; private set; }
        public static string Sig { get; private set; }

        static HouseLinkLine()
        {
            Rul = Android.App.Application.Context.GetString(Resource.String.short_rul);
            Sig = Android.App.Application.Context.GetString(Resource.String.short_sig);
        }

        public SkyInstance Instance { get; private set; }
        public int RulHouse { get; private set; }
        public int InHouse { get; private set; }
        public bool IsRuler { get; private set; }

        public HouseLinkLine(SkyInstance inst, int rulHouse, int inHouse, bool isRuler)
        {
            this.Instance = inst;
            this.RulHouse = rulHouse;
            this.InHouse = inHouse;
            this.IsRuler = isRuler;
        }

        public string TextRul
        {
            get
            {
                // RulHouse and InHouse are 1-based house numbers; a value outside 1 to 12 would
                // index outside ListHouseSettings.
                return this.IsRuler ? (Rul + HouseSetting.ListHouseSettings[this.RulHouse - 1].HomeNameShort + Zodiac.Inv
                    + HouseSetting.ListHouseSettings[this.InHouse - 1].HomeNameShort)
                    : (Sig + HouseSetting.ListHouseSettings[this.RulHouse - 1].HomeNameShort + Zodiac.Inv
                    + HouseSetting.ListHouseSettings[this.InHouse - 1].HomeNameShort);
            }
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so an instance can be stored in View.Tag and read back on tap.
    /// </summary>
    public class HouseLinkCell : Java.Lang.Object
    {
        private static string plus = "+";
        private static string minus = "-";
        private static string conj = "~";
        private static string summa = "=";

        public HouseLinkInfo HouseLinkInfo1 { get; private set; }
        public HouseLinkInfo HouseLinkInfo2 { get; private set; }

        public HouseLinkCell(HouseLinkInfo info1, HouseLinkInfo info2,
            List<AspectInfoPlanetNatal> aspBetweenPlanets, List<AspectInfoPlanetHouse> aspPlanetHouse)
        {
            this.HouseLinkInfo1 = info1;
            this.HouseLinkInfo2 = info2;
            this.ListAspectLinks = new List<RowAspectInfo>();
            this.ListTextLinks = new List<HouseLinkLine>();

            // A diagonal cell counts rulers and significators of a house that also occupy it, plus
            // aspects where both planets belong to that same house.
            if (info1.HouseNumber == info2.HouseNumber)
            {
                foreach (SkyInstance inst in info1.ListRulers)
                {
                    if (info1.ListObjInHouse.Contains(inst))
                    {
                        IncrConj(inst, info1.HouseNumber, info1.HouseNumber, true);
                    }
                }

                foreach (SkyInstance inst in info1.ListSignifs)
                {
                    if (info1.ListObjInHouse.Contains(inst))
                    {
                        IncrConj(inst, info1.HouseNumber, info1.HouseNumber, false);
                    }
                }

                IEnumerable<AspectInfoPlanetNatal> list = aspBetweenPlanets.Where(a => (info1.ListRulers.Contains(a.Instance1.Instance)
                    || info1.ListSignifs.Contains(a.Instance1.Instance) || info1.ListObjInHouse.Contains(a.Instance1.Instance))
                    && (info1.ListRulers.Contains(a.Instance2.Instance)
                    || info1.ListSignifs.Contains(a.Instance2.Instance) || info1.ListObjInHouse.Contains(a.Instance2.Instance)));

                foreach (AspectInfoPlanetNatal asp in list)
                {
                    IncrByAspType(asp);
                }

                if (list.Any())
                {
                    this.ListAspectLinks.AddRange(list.Select(a => a.GetVisualisation(null)));
                }
            }
            else
            {
                // Off-diagonal cells count both directions: rulers or significators of one house
                // placed in the other.
                foreach (SkyInstance inst in info1.ListRulers)
                {
                    if (info2.ListObjInHouse.Contains(inst))
                    {
                        IncrConj(inst, info1.HouseNumber, info2.HouseNumber, true);
                    }
                }
                foreach (SkyInstance inst in info1.ListSignifs)
                {
                    if (info2.ListObjInHouse.Contains(inst))
                    {
                        IncrConj(inst, info1.HouseNumber, info2.HouseNumber, false);
                    }
                }
                foreach (SkyInstance inst in info2.ListRulers)
                {
                    if (info1.ListObjInHouse.Contains(inst))
                    {
                        IncrConj(inst, info2.HouseNumber, info1.HouseNumber, true);
                    }
                }
                foreach (SkyInstance inst in info2.ListSignifs)
                {
                    if (info1.ListObjInHouse.Contains(inst))
                    {
                        IncrConj(inst, info2.HouseNumber, info1.HouseNumber, false);
                    }
                }

                // list1 and list2 are lazy queries, so they are evaluated again at each foreach,
                // Any and Contains below.
                IEnumerable<AspectInfoPlanetNatal> list1 = aspBetweenPlanets.Where(a => (info1.ListRulers.Contains(a.Instance1.Instance)
                    || info1.ListSignifs.Contains(a.Instance1.Instance) || info1.ListObjInHouse.Contains(a.Instance1.Instance))
                    && (info2.ListRulers.Contains(a.Instance2.Instance) || info2.ListSignifs.Contains(a.Instance2.Instance)
                    || info2.ListObjInHouse.Contains(a.Instance2.Instance)));
                foreach (AspectInfoPlanetNatal asp in list1)
                {
                    IncrByAspType(asp);
                }

                IEnumerable<AspectInfoPlanetNatal> list2 = aspBetweenPlanets.Where(a => (info2.ListRulers.Contains(a.Instance1.Instance)
                    || info2.ListSignifs.Contains(a.Instance1.Instance) || info2.ListObjInHouse.Contains(a.Instance1.Instance))
                    && (info1.ListRulers.Contains(a.Instance2.Instance) || info1.ListSignifs.Contains(a.Instance2.Instance)
                    || info1.ListObjInHouse.Contains(a.Instance2.Instance)));
                foreach (AspectInfoPlanetNatal asp in list2)
                {
                    // An aspect matched in both directions is counted once; it can still be added
                    // to ListAspectLinks from both lists.
                    if (!list1.Contains(asp))
                    {
                        IncrByAspType(asp);
                    }
                }

                if (list1.Any())
                {
                    this.ListAspectLinks.AddRange(list1.Select(a => a.GetVisualisation(null)));
                }

                if (list2.Any())
                {
                    this.ListAspectLinks.AddRange(list2.Select(a => a.GetVisualisation(null)));
                }

                if (this.ListAspectLinks.Any())
                {
                    this.ListAspectLinks = this.ListAspectLinks.OrderBy(a => (int)a.Instance1.Instance.PlanetEnum).ToList();
                }
            }
        }

        /// <summary>
        /// Totals cells built here leave HouseLinkInfo1, ListAspectLinks and ListTextLinks null.
        /// </summary>
        public HouseLinkCell(int p, int m, int c, int s)
        {
            this.PlusVal = p;
            this.MinusVal = m;
            this.ConjVal = c;
            this.SummaVal = s;
        }

        public int PlusVal { get; private set; }
        public int MinusVal { get; private set; }
        public int ConjVal { get; private set; }
        public int SummaVal { get; private set; }

        public List<RowAspectInfo> ListAspectLinks { get; private set; }

        public List<HouseLinkLine> ListTextLinks { get; private set; }

        public void SetValuesToView(View cell)
        {
            cell.Tag = this;
            TextView plusTV = cell.FindViewById<TextView>(Resource.Id.link_by_house_plus);
            TextView minusTV = cell.FindViewById<TextView>(Resource.Id.link_by_house_minus);
            TextView convTV = cell.FindViewById<TextView>(Resource.Id.link_by_house_conj);
            TextView summTV = cell.FindViewById<TextView>(Resource.Id.link_by_house_summa);

            // Zero counts show as empty text instead of a sign and 0.
            if (this.PlusVal > 0)
            {
                plusTV.Text = plus + this.PlusVal.ToString();
            }
            else
            {
                plusTV.Text = string.Empty;
            }
            if (this.MinusVal > 0)
            {
                minusTV.Text = minus + this.MinusVal.ToString();
            }
            else
            {
                minusTV.Text = string.Empty;
            }
            if (this.ConjVal > 0)
            {
                convTV.Text = conj + this.ConjVal.ToString();
            }
            else
            {
                convTV.Text = string.Empty;
            }
            if (this.SummaVal > 0)
            {
                summTV.Text = summa + this.SummaVal.ToString();
            }
            else
            {
                summTV.Text = string.Empty;
            }
        }

        private void IncrByAspType(AspectInfo asp)
        {
            // 30, 60, 120 and 150 degree aspects count as favourable; 45, 90, 135 and 180 count as
            // tense; any other type, such as conjunction, adds to the conj count.
            if (asp.AspectPart.AspectWork.Type == AspectType.Asp60 || asp.AspectPart.AspectWork.Type == AspectType.Asp120
                || asp.AspectPart.AspectWork.Type == AspectType.Asp30 || asp.AspectPart.AspectWork.Type == AspectType.Asp150)
            {
                this.IncrPlus();
            }
            else if (asp.AspectPart.AspectWork.Type == AspectType.Asp90 || asp.AspectPart.AspectWork.Type == AspectType.Asp180
                || asp.AspectPart.AspectWork.Type == AspectType.Asp45 || asp.AspectPart.AspectWork.Type == AspectType.Asp135)
            {
                this.IncrMinus();
            }
            else
            {
                this.IncrConj();
            }
        }

        private void IncrConj(SkyInstance inst, int rulHouse, int inHouse, bool isRuler)
        {
            this.IncrConj();
            this.ListTextLinks.Add(new HouseLinkLine(inst, rulHouse, inHouse, isRuler));
        }

        /// <summary>
        /// Every increment also raises SummaVal, so SummaVal always equals plus plus minus plus
        /// conj.
        /// </summary>
        private void IncrConj()
        {
            this.ConjVal++;
            this.SummaVal++;
        }

        private void IncrPlus()
        {
            this.PlusVal++;
            this.SummaVal++;
        }

        private void IncrMinus()
        {
            this.MinusVal++;
            this.SummaVal++;
        }
    }
}
