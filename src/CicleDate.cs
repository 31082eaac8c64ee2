using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Base list item for a dated event. It stores GMT and local time plus the offset used, and
    /// caches the formatted text.
    /// </summary>
    public class CicleDate : DateTitle
    {
        #region Static Fields

        protected static string Retrograde = "R";

        protected static string Sp = " ";

        #endregion

        #region Fields

        protected string gmtShow;
        protected string dateShow;

        protected bool isRetrograde;

        #endregion

        #region Public Properties

        public virtual string IsRetrograde
        {
            get
            {
                return isRetrograde ? Retrograde : string.Empty;
            }
        }

        public string DateShow
        {
            get
            {
                if (string.IsNullOrEmpty(dateShow))
                {
                    dateShow = StaticAstroData.ToStringOptimal(DateCicleLocal);
                }
                return dateShow; 
            }
        }

        public string GmtValueShow
        {
            get { 
                if (string.IsNullOrEmpty(gmtShow))
                {
                    gmtShow = StaticAstroData.ToStringGmt(GmtValue);
                }
                return gmtShow; 
            }
        }

        public string SelectedLine { get { return DateShow + Sp + GmtValueShow; } }

        #endregion

        #region Constructors

        public CicleDate()
        {
        }

        /// <summary>
        /// Picks the offset in effect at the event: the device zone without a table, otherwise the
        /// last zone starting at or before the current-offset local hour, falling back to
        /// CurrentGmt.
        /// </summary>
        public CicleDate(DateTime date, IEnumerable<TimeZoneValues> timeZones, bool retrograde = false)
        {
            DateCicle = date;
            isRetrograde = retrograde;
            if(timeZones == null)
            {
                var dt = date.ToLocalTime();
                GmtValue = StaticAstroData.GetGmtLocal(dt);
            }
            else
            {
                var dt = date.AddHours(StaticAstroData.CurrentGmt);
                var timeZone = timeZones.LastOrDefault(t => t.DateTimeSince <= dt);
                GmtValue = timeZone == null ? StaticAstroData.CurrentGmt : timeZone.GmtValue;
            }
            // The local date is always derived from the offset chosen above, so both agree.
            DateCicleLocal = date.AddHours(GmtValue);
        }

        #endregion
    }
}
