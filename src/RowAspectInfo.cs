using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// One row of the aspect list: a planet paired with another planet or a house cusp, with orb,
    /// timing text and the interpretation key built on first request.
    /// </summary>
    public class RowAspectInfo : IGetIdsList
    {
        #region Static Fields

        static string dash = " - ";
        static string ravn = " = ";
        static string sp = " ";
        static string dot = ".";
        static string nul = "0";

        #endregion

        #region Fields

        AspectingParts aspectPart;

        HouseSetting houseInst;

        string dateWork;

        List<IdTitle> aspectIdTitles;
        IdTitle aspectIdTitle;

        #endregion

        #region Public Properties

        public AspectingParts AspectPart { get { return aspectPart; } }

        public SkyInstanceNameValue Instance1 { get; private set; }
        public SkyInstanceNameValue Instance2 { get; private set; }

        public double Orb { get; private set; }

        /// <summary>
        /// The aspect time enum value is itself the character code shown, followed by the orb in
        /// degrees and minutes.
        /// </summary>
        public string WasWill
        {
            get
            {
                return ((char)((int)aspectPart.AspTime)).ToString() + sp + StaticAstroData.ToDegreeMinute(Orb);
            }
        }

        /// <summary>
        /// Falls back to the orb text until SetDateWork has stored an exact date.
        /// </summary>
        public string DateWork
        {
            get
            {
                return string.IsNullOrEmpty(dateWork) ? WasWill : dateWork;
            }
        }

        public string PeriodDateWork { get; set; }

        /// <summary>
        /// True until SetDateWork has run, so callers can tell rows still lacking a computed date.
        /// </summary>
        public bool IsNotCounted { get { return string.IsNullOrEmpty(dateWork); } }

        public bool AllowInterp { get; private set; }

        public DateTime AspectGmtDate { get; private set; }

        /// <summary>
        /// Converts a GMT date to the local zone in effect at that moment. With no zone table the
        /// device zone is used. Otherwise the lookup hour is shifted by the person's offset when
        /// the first zone matches the person's city, else by the current offset. The last zone
        /// starting at or before that hour wins, and if none applies that base offset is kept.
        /// </summary>
        public void SetDateWork(DateTime date, List<TimeZoneValues> timeZones)
        {
            AspectGmtDate = date;
            double gmt;
            if (timeZones == null)
                gmt = StaticAstroData.GetGmtLocal(date.ToLocalTime());
            else
            {
                var firstGmt = timeZones.FirstOrDefault();
                var cities = StaticAstroData.PeopleCity;
                double gmt1 = StaticAstroData.CurrentGmt;
                if (firstGmt != null && cities != null && firstGmt.TimeZoneId == cities.TimeZoneId)
                    gmt1 = StaticAstroData.PeopleGmt;
                // The table is searched with an approximate local time because DateTimeSince is
                // compared against local time, not GMT.
                var dt = date.AddHours(gmt1);
                var timeZone = timeZones.LastOrDefault(t => t.DateTimeSince <= dt);
                gmt = timeZone == null ? gmt1 : timeZone.GmtValue;
            }
            dateWork = StaticAstroData.ToStringOptimal(date.AddHours(gmt));
        }
        /// <summary>
        /// Builds "start - end = days". The end is date1.Date2, or date2.Date1 when Date2 is unset
        /// (MinValue). The two ends are swapped if reversed, so the span is never negative.
        /// </summary>
        public void SetPeriodDateWork(AspectDeltaOrb date1, AspectDeltaOrb date2, List<TimeZoneValues> timeZones)
        {
            var d1 = date1.Date1;
            var d2 = date1.Date2 == DateTime.MinValue ? date2.Date1 : date1.Date2;
            if (d1 > d2)
            {
                d1 = d2;
                // d1 already holds d2 here, so the original start is read back from date1.Date1.
                d2 = date1.Date1;
            }
            // The span is taken from the GMT dates before conversion. Each end may get a different
            // offset, so the shown local times can differ from the span by an hour or so across a
            // daylight change.
            var span = (d2 - d1).TotalDays.ToString("0.00");
            if (timeZones == null)
            {
                d1 = d1.ToLocalTime();
                d2 = d2.ToLocalTime();
            }
            else
            {
                var firstGmt = timeZones.FirstOrDefault();
                var cities = StaticAstroData.PeopleCity;
                double gmt1 = StaticAstroData.CurrentGmt;
                if (firstGmt != null && cities != null && firstGmt.TimeZoneId == cities.TimeZoneId)
                    gmt1 = StaticAstroData.PeopleGmt;
                var temp1 = d1.AddHours(gmt1);
                var temp2 = d2.AddHours(gmt1);
                var timeZone1 = timeZones.LastOrDefault(t => t.DateTimeSince <= temp1);
                // Each end looks up its own zone, so a period that crosses a zone change shows
                // correct local times at both ends.
                var timeZone2 = timeZones.LastOrDefault(t => t.DateTimeSince <= temp2);
                var gmt2 = timeZone1 == null ? gmt1 : timeZone1.GmtValue;
                var gmt3 = timeZone2 == null ? gmt1 : timeZone2.GmtValue;
                d1 = d1.AddHours(gmt2);
                d2 = d2.AddHours(gmt3);
            }
            PeriodDateWork = StaticAstroData.ToStringOptimal(d1) + dash + StaticAstroData.ToStringOptimal(d2) + ravn + span;
        }

        public int AspectSymvol { get { return aspectPart.AspectWork.ResourceId; } }

        public string AspectTag { get { return aspectPart.AspectWork.Symvol; } }

        public string AspectValue { get { return StaticAstroData.ToDegreeMinute(aspectPart.DeltaValue); } }

        public int ResObject1 { get; private set; }
        public string NameObject1 { get; private set; }

        public int ResObject2 { get; private set; }
        public string NameObject2 { get; private set; }

        public Color ColorBrush { get { return aspectPart.AspectWork.PaintInst.Color; } }

        public bool IsCountable { get; private set; }

        public bool IsTransitTransit { get; private set; }

        public bool IsFullInterp { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Planet to planet row. It is countable only when the timing is known and ChartTypes is
        /// below 2, and interpretation is always allowed.
        /// </summary>
        public RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1, SkyInstanceNameValue inst2) : this(aspPart, inst1)
        {
            Instance2 = inst2;
            ResObject2 = inst2.ResId;
            NameObject2 = inst2.Instance.SkyInstanceNameEnum;
            IsCountable = aspPart.AspTime != AspectTime.Unknown && StaticAstroData.ChartTypes < 2;
            IsTransitTransit = !inst1.IsSecond && !inst2.IsSecond;
            AllowInterp = true;
            IsFullInterp = aspectPart.AspectWork.FullInterp;
        }

        public double HouseValue { get; private set; }

        public bool HouseSecond { get; private set; }

        /// <summary>
        /// Planet to house row. It is countable only for the second-chart planet when ChartTypes is
        /// 1. Interpretation is allowed for transit-transit rows, for chart types above 1, or for
        /// the second planet in type 1.
        /// </summary>
        public RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1, House house, double value, bool houseSecond = false) : this(aspPart, inst1)
        {
            NameObject2 = house.ToString();
            HouseValue = value;
            IsTransitTransit = !inst1.IsSecond && !houseSecond;
            IsCountable = aspPart.AspTime != AspectTime.Unknown && inst1.IsSecond && StaticAstroData.ChartTypes == 1;
            if (IsTransitTransit)
                AllowInterp = true;
            else
                AllowInterp = StaticAstroData.ChartTypes > 1 || (StaticAstroData.ChartTypes == 1 && inst1.IsSecond);
            HouseSecond = houseSecond;
            IsFullInterp = aspectPart.AspectWork.FullInterp;
        }

        /// <summary>
        /// Planet to house setting row. Interpretation needs the second chart's house, ChartTypes
        /// from 3 to 8, and either a conjunction or a symbol-less non-180 aspect to a house below
        /// Asc.
        /// </summary>
        public RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1, HouseSetting inst2, double houseValue, bool houseSecond = false) : this(aspPart, inst1)
        {
            houseInst = inst2;
            NameObject2 = inst2.HomeNameShort;
            HouseValue = houseValue;
            IsTransitTransit = !inst1.IsSecond && !houseSecond;
            IsCountable = aspPart.AspTime != AspectTime.Unknown && inst1.IsSecond && StaticAstroData.ChartTypes == 1;
            HouseSecond = houseSecond;
            // This reads aspectPart, which the chained constructor has already set from aspPart.
            AllowInterp = houseSecond && (aspPart.AspectWork.Type == AspectType.Asp0 || (aspectPart.AspectWork.Type != AspectType.Asp180 && string.IsNullOrEmpty(aspectPart.AspectWork.Symvol) && inst2.Home < House.Asc)) && StaticAstroData.ChartTypes > 2 && StaticAstroData.ChartTypes < 9;
        }

        /// <summary>
        /// Shared setup. The orb is the distance between the measured angle and the exact aspect
        /// angle, e.g. 123.5 against a 120 trine gives 3.5.
        /// </summary>
        RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1)
        {
            Instance1 = inst1;
            aspectPart = aspPart;
            ResObject1 = inst1.ResId;
            NameObject1 = inst1.Instance.SkyInstanceNameEnum;
            Orb = Math.Abs(aspectPart.DeltaValue - aspectPart.AspectWork.Angle);
        }

        #endregion

        #region IGetIdsList implementation

        /// <summary>
        /// Returns null if no key can be built. A list from an earlier call stays cached, but the
        /// key itself is cached too, so both stay consistent.
        /// </summary>
        public List<IdTitle> GetIdsList()
        {
            var ids = AspectIdTitle;
            if (ids != null)
                aspectIdTitles = new List<IdTitle> { ids };
            return aspectIdTitles;
        }

        /// <summary>
        /// Lazily builds the interpretation key and title once. It stays null when AllowInterp is
        /// false. The Id format "A.Type.B" must match the interpretation lookup keys. A trailing
        /// "0" marks the progression or return variants.
        /// </summary>
        public IdTitle AspectIdTitle
        {
            get
            {
                if (aspectIdTitle == null && AllowInterp)
                {
                    if (Instance2 == null)
                    {
                        // Both objects are from the same chart, so the key has no transit or natal
                        // marker. Chart types 3 and 9 get a prefix only when natal is hidden.
                        if (IsTransitTransit)
                        {
                            var Id = Instance1.Instance.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + NameObject2;
                            var Title = aspectPart.AspectWork.NameFull + sp + Instance1.Instance.SkyInstanceName + dash + NameObject2;
                            int chartType = 0;
                            if (StaticAstroData.ChartTypes == 3 && StaticAstroData.HideNatalInReturnProgres)
                                chartType = 3;
                            if (StaticAstroData.ChartTypes == 9 && StaticAstroData.HideNatalInReturnProgres)
                                chartType = 90;
                            if (chartType > 0)
                                Title = TextHelper.GetChartType(chartType) + Title;
                            aspectIdTitle = new IdTitle(Id, Title, chartType);
                        }
                        else if (StaticAstroData.ChartTypes == 2)
                        {
                            var Id = Instance1.Instance.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + NameObject2;
                            var title = TextHelper.Synastry + aspectPart.AspectWork.NameFull + sp + Instance1.Instance.SkyInstanceName + dash + NameObject2;
                            aspectIdTitle = new IdTitle(Id, title, 2);
                        }
                        else if (Instance1.IsSecond && StaticAstroData.ChartTypes == 1)
                        {
                            var Id = Instance1.Instance.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + NameObject2;
                            var title = aspectPart.AspectWork.NameFull + sp + TextHelper.Transit + sp + Instance1.Instance.SkyInstanceName + dash + TextHelper.Natal + sp + NameObject2;
                            aspectIdTitle = new IdTitle(Id, title, StaticAstroData.ChartTypes);
                        }
                        else
                        {
                            string Id;
                            string Title;
                            var chartType = StaticAstroData.ChartTypes;
                            if (StaticAstroData.ChartTypes == 3)
                                chartType = 3;
                            if (StaticAstroData.ChartTypes == 6)
                                chartType = 4;
                            if (StaticAstroData.ChartTypes == 9)
                                chartType = 90;
                            // Secondary-chart planet first. Otherwise the house or house setting
                            // leads, so the key order is always moving object then natal object.
                            if (Instance1.IsSecond)
                            {
                                Id = Instance1.Instance.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + NameObject2 + nul;
                                Title = aspectPart.AspectWork.NameFull + sp + Instance1.Instance.SkyInstanceName + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + NameObject2;
                            }
                            else if (houseInst == null)
                            {
                                Id = NameObject2 + dot + aspectPart.AspectWork.Type.ToString() + dot + Instance1.Instance.SkyInstanceNameEnum + nul;
                                Title = aspectPart.AspectWork.NameFull + sp + NameObject2 + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + Instance1.Instance.SkyInstanceName;
                            }
                            else
                            {
                                // House settings are keyed by the numeric house enum, not by name.
                                Id = ((int)houseInst.Home).ToString() + dot + aspectPart.AspectWork.Type.ToString() + dot + Instance1.Instance.SkyInstanceNameEnum + nul;
                                Title = aspectPart.AspectWork.NameFull + sp + houseInst.HomeName123 + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + Instance1.Instance.SkyInstanceName;
                            }
                            aspectIdTitle = new IdTitle(Id, Title, chartType);
                        }
                    }
                    else if (IsTransitTransit)
                    {
                        // Ordering by planet enum makes A-B and B-A aspects share one key. Ties
                        // fall to the second instance.
                        SkyInstance first; SkyInstance second;
                        if (Instance1.Instance.PlanetEnum < Instance2.Instance.PlanetEnum)
                        {
                            first = Instance1.Instance; second = Instance2.Instance;
                        }
                        else
                        {
                            first = Instance2.Instance; second = Instance1.Instance;
                        }
                        var Id = first.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + second.SkyInstanceNameEnum;
                        var Title = aspectPart.AspectWork.NameFull + sp + first.SkyInstanceName + dash + second.SkyInstanceName;
                        int chartType = 0;
                        if (StaticAstroData.ChartTypes == 3 && StaticAstroData.HideNatalInReturnProgres)
                            chartType = 3;
                        if (StaticAstroData.ChartTypes == 9 && StaticAstroData.HideNatalInReturnProgres)
                            chartType = 90;
                        if (chartType > 0)
                            Title = TextHelper.GetChartType(chartType) + Title;
                        aspectIdTitle = new IdTitle(Id, Title, chartType);
                    }
                    else if (StaticAstroData.ChartTypes == 2)
                    {
                        SkyInstance first;
                        SkyInstance second;
                        // For synastry the key is ordered, but the title keeps the original person
                        // order.
                        if (Instance1.Instance.PlanetEnum <= Instance2.Instance.PlanetEnum)
                        {
                            first = Instance1.Instance; second = Instance2.Instance;
                        }
                        else
                        {
                            first = Instance2.Instance; second = Instance1.Instance;
                        }
                        var Id = first.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + second.SkyInstanceNameEnum;
                        var Title = TextHelper.Synastry + aspectPart.AspectWork.NameFull + sp + Instance1.Instance.SkyInstanceName + dash + Instance2.Instance.SkyInstanceName;
                        aspectIdTitle = new IdTitle(Id, Title, 2);
                    }
                    else
                    {
                        SkyInstance first, second;
                        // The second-chart (moving) instance always comes first in the key and
                        // title.
                        if (Instance1.IsSecond)
                        {
                            first = Instance1.Instance; second = Instance2.Instance;
                        }
                        else
                        {
                            first = Instance2.Instance; second = Instance1.Instance;
                        }
                        if (StaticAstroData.ChartTypes == 1)
                        {
                            var Id = first.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + second.SkyInstanceNameEnum;
                            var Title = aspectPart.AspectWork.NameFull + sp + TextHelper.Transit + sp + first.SkyInstanceName + dash + TextHelper.Natal + sp + second.SkyInstanceName;
                            aspectIdTitle = new IdTitle(Id, Title, StaticAstroData.ChartTypes);
                        }
                        else
                        {
                            var Id = first.SkyInstanceNameEnum + dot + aspectPart.AspectWork.Type.ToString() + dot + second.SkyInstanceNameEnum + nul;
                            int chartType = StaticAstroData.ChartTypes;
                            // Type 6 maps to 4 and 9 to 90 for the title text and IdTitle. Other
                            // types pass through unchanged.
                            if (StaticAstroData.ChartTypes == 3)
                                chartType = 3;
                            if (StaticAstroData.ChartTypes == 6)
                                chartType = 4;
                            if (StaticAstroData.ChartTypes == 9)
                                chartType = 90;
                            var Title = aspectPart.AspectWork.NameFull + sp + first.SkyInstanceName + TextHelper.GetChartType2(chartType) + dash + TextHelper.Natal + sp + second.SkyInstanceName;
                            aspectIdTitle = new IdTitle(Id, Title, chartType);
                        }
                    }
                }
                return aspectIdTitle;
            }
        }

        #endregion
    }
}
