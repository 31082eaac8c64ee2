using Android.Graphics;
using System;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A dated aspect event between a transit (or dual-radix) body and a natal body, house or
    /// angle. It builds the event's identifier and title.
    /// </summary>
    public class AspectDual : DateTitle
    {
        private bool isAscMc;
        private static string sp = " ", dot = ".", nul = "0", dash = " - ";

        private IdTitle aspIdTitle;
        public string DateWork { get; private set; }

        public string NatalId { get; private set; }
        public string NatalName { get; private set; }
        public string HomeSymvol { get; private set; }
        public House Home { get; private set; }

        public bool IsDualRadix { get; private set; }

        public Aspect AspectInst { get; private set; }
        public SkyInstance TranzitInst { get; private set; }

        public SkyInstance NatalInst { get; private set; }

        public int TranzitResId { get; private set; }
        public int NatalResId { get; private set; }

        public int AspectSymvol { get { return AspectInst.ResourceId; } }
        public string AspectTag { get { return AspectInst.Symvol; } }
        public Color AspectColor { get { return AspectInst.PaintInst.Color; } }

        public string AspectId { get { return AspectInst.TypeName; } }

        /// <summary>
        /// Id first object
        /// </summary>
        public string TranzitId
        {
            // With no transit body, the house number is used as the id.
            get
            {
                if (TranzitInst == null)
                {
                    return ((int)Home).ToString();
                }
                return TranzitInst.SkyInstanceNameEnum;
            }
        }

        /// <summary>
        /// Built once and cached. The chart type value 1 means plain transit; settings 3 and 6 map
        /// to 3 and 4.
        /// </summary>
        public IdTitle AspIdTitle
        {
            get
            {
                if (aspIdTitle == null)
                {
                    var chartType = 1;
                    if (StaticAstroData.ChartTypes == 3)
                    {
                        chartType = 3;
                    }
                    if (StaticAstroData.ChartTypes == 6)
                    {
                        chartType = 4;
                    }

                    string idTitle1;
                    string idTitle2;

                    if (TranzitInst != null && NatalInst != null)
                    {
                        if (chartType == 1)
                        {
                            // For plain transit charts the stored type becomes 1 for dual radix
                            // and 0 otherwise.
                            chartType = Convert.ToInt32(IsDualRadix);
                            if (IsDualRadix)
                            {
                                idTitle1 = TranzitId + dot + AspectId + dot + NatalId;
                                idTitle2 = AspectInst.NameFull + sp + TextHelper.Transit + sp + TranzitInst.SkyInstanceName + dash + TextHelper.Natal + sp + NatalName;
                            }
                            else
                            {
                                idTitle1 = TranzitId + dot + AspectId + dot + NatalId;
                                idTitle2 = TextHelper.Transit + sp + AspectInst.NameFull + sp + TranzitInst.SkyInstanceName + dash + NatalName;
                            }
                        }
                        else
                        {
                            if (IsDualRadix)
                            {
                                // The trailing "0" keeps these ids apart from the plain-transit
                                // ids that use the same parts.
                                idTitle1 = TranzitId + dot + AspectId + dot + NatalId + nul;
                                idTitle2 = AspectInst.NameFull + sp + TranzitInst.SkyInstanceName + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + NatalName;
                            }
                            else
                            {
                                idTitle1 = TranzitId + dot + AspectId + dot + NatalId;
                                idTitle2 = TextHelper.GetChartType(chartType) + AspectInst.NameFull + sp + TranzitInst.SkyInstanceName + dash + NatalName;
                            }
                        }
                        aspIdTitle = new IdTitle(idTitle1, idTitle2, chartType);
                    }
                    else
                    {
                        if (TranzitInst == null)
                        {
                            if (isAscMc)
                            {
                                idTitle1 = Home.ToString() + dot + AspectId + dot + NatalId + nul;
                                idTitle2 = AspectInst.NameFull + sp + Home + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + NatalName;
                            }
                            else
                            {
                                idTitle1 = ((int)Home).ToString() + dot + AspectId + dot + NatalId + nul;
                                idTitle2 = AspectInst.NameFull + sp + (int)Home + HouseSetting.SpDom + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + NatalName;
                            }
                        }
                        else
                        {
                            if (isAscMc)
                            {
                                if (chartType == 1)
                                {
                                    idTitle1 = TranzitInst.SkyInstanceNameEnum + dot + AspectId + dot + Home.ToString();
                                    idTitle2 = AspectInst.NameFull + sp + TextHelper.Transit + sp + TranzitInst.SkyInstanceName + dash + TextHelper.Natal + sp + Home;
                                }
                                else
                                {
                                    idTitle1 = TranzitInst.SkyInstanceNameEnum + dot + AspectId + dot + Home.ToString() + nul;
                                    idTitle2 = AspectInst.NameFull + sp + TranzitInst.SkyInstanceName + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + Home;
                                }
                            }
                            else
                            {
                                if (chartType == 1)
                                {
                                    // This branch carries no aspect id: a transit body paired with
                                    // a natal house gets its own id format.
                                    idTitle1 = TranzitId + dot + NatalId;
                                    idTitle2 = TextHelper.Transit + sp + TranzitInst.SkyInstanceName + Zodiac.Inv + NatalName + TextHelper.Natala;
                                }
                                else
                                {
                                    idTitle1 = TranzitId + dot + nul + NatalId;
                                    idTitle2 = TranzitInst.SkyInstanceName + TextHelper.GetChartType2(chartType) + Zodiac.Inv + NatalName + TextHelper.Natala;
                                }
                            }
                        }
                        aspIdTitle = new IdTitle(idTitle1, idTitle2, chartType);
                    }
                }
                return aspIdTitle;
            }
        }

        /// <summary>
        /// Times are stored in GMT. The local time adds the GMT offset that is current at
        /// construction, and this offset is kept in GmtValue.
        /// </summary>
        public AspectDual(SkyInstance instance1, SkyInstance instance2, Aspect asp, DateTime date)
        {
            GmtValue = StaticAstroData.CurrentGmt;
            DateCicle = date;
            DateCicleLocal = date.AddHours(StaticAstroData.CurrentGmt);
            DateWork = StaticAstroData.ToStringOptimal(DateCicleLocal);
            TranzitInst = instance1;
            NatalInst = instance2;

            AspectInst = asp;
            TranzitResId = instance1.GetResourceId();

            NatalId = instance2.SkyInstanceNameEnum;
            NatalName = instance2.SkyInstanceName;
            NatalResId = instance2.GetResourceId();
        }

        public AspectDual(SkyInstanceNameValue planetNatal, SkyInstance instanceTranzit, Aspect asp, DateTime date)
            : this(instanceTranzit, asp, date)
        {
            NatalInst = planetNatal.Instance;

            NatalId = planetNatal.Instance.SkyInstanceNameEnum;
            NatalName = planetNatal.Instance.SkyInstanceName;
            NatalResId = planetNatal.ResId;
        }

        /// <summary>
        /// Natal side is a house, so NatalInst stays null, and this decides which AspIdTitle branch
        /// is used.
        /// </summary>
        public AspectDual(HouseSetting house, SkyInstance instanceTranzit, Aspect asp, DateTime date)
            : this(instanceTranzit, asp, date)
        {
            NatalId = ((int)house.Home).ToString();
            NatalName = house.HomeNamePadeg;
            HomeSymvol = house.HomeNameShort;
            Home = house.Home;
        }

        /// <summary>
        /// transit, asc/mc/ic/dsc
        /// </summary>
        public AspectDual(House home, SkyInstance instanceTranzit, Aspect asp, DateTime date)
            : this(instanceTranzit, asp, date)
        {
            Home = home;
            NatalId = ((int)home).ToString();
            var natalName = home.ToString();
            NatalName = natalName;
            if (natalName.Length > 2)
            {
                HomeSymvol = natalName.Substring(0, 2);
            }
            else
            {
                HomeSymvol = natalName;
            }
            isAscMc = true;
        }

        public AspectDual(SkyInstanceNameValue planetNatal, HouseSetting hs2, Aspect asp, DateTime date)
            : this(planetNatal, asp, date)
        {
            HomeSymvol = hs2.HomeNameShort;
            Home = hs2.Home;
        }

        public AspectDual(SkyInstanceNameValue planetNatal, House home2, Aspect asp, DateTime date)
            : this(planetNatal, asp, date)
        {
            Home = home2;
            var natalName = home2.ToString();
            if (natalName.Length > 2)
            {
                HomeSymvol = natalName.Substring(0, 2);
            }
            else
            {
                HomeSymvol = natalName;
            }
            isAscMc = true;
        }

        /// <summary>
        /// Every constructor that chains through here marks the event as dual radix and takes the
        /// resource id from ResourceId2.
        /// </summary>
        protected AspectDual(SkyInstance instance, Aspect asp, DateTime date)
            : this(asp, date)
        {
            TranzitInst = instance;
            TranzitResId = instance.ResourceId2;

            IsDualRadix = true;
        }

        protected AspectDual(SkyInstanceNameValue planetNatal, Aspect asp, DateTime date)
            : this(asp, date)
        {
            NatalInst = planetNatal.Instance;

            NatalId = planetNatal.Instance.SkyInstanceNameEnum;
            NatalName = planetNatal.Instance.SkyInstanceName;
            NatalResId = planetNatal.ResId;

            IsDualRadix = true;
        }

        protected AspectDual(Aspect asp, DateTime date)
        {
            GmtValue = StaticAstroData.CurrentGmt;
            DateCicle = date;
            DateCicleLocal = date.AddHours(StaticAstroData.CurrentGmt);
            DateWork = StaticAstroData.ToStringOptimal(DateCicleLocal);

            AspectInst = asp;
        }

        public override string Title
        {
            get
            {
                // The title is taken from AspIdTitle on first use and cached in title.
                if (string.IsNullOrEmpty(title))
                {
                    title = AspIdTitle.Title;
                }
                return title;
            }
        }
    }
}
