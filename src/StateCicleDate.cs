using System;
using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Dated list item for a state change, shown with a zodiac position.
    /// </summary>
    public class StateCicleDate : CicleDate
    {
        #region Constructor

        public StateCicleDate(string state, double val, DateTime date, IEnumerable<TimeZoneValues> timeZones) : base(date, timeZones)
        {
            State = state;
            var info = StaticAstroData.ToDegreeMinuteZod(val);
            Value = info.Value;
            ZodResId = info.Zod.ResourceId;
        }

        #endregion

        #region Public Properties

        public string State { get; private set; }
        public string Value { get; private set; }

        public int ZodResId { get; private set; }

        #endregion
    }
}
