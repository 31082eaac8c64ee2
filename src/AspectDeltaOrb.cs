using System;
namespace AstrologicalChartsFree
{
    /// <summary>
    /// Result of an orb search. With one date, Date2 stays MinValue, which means no end date.
    /// </summary>
    public struct AspectDeltaOrb
    {
        public bool IsOk;
        public DateTime Date1;
        public DateTime Date2;

        public AspectDeltaOrb(DateTime date)
        {
            IsOk = true;
            Date1 = date;
            Date2 = DateTime.MinValue;
        }

        /// <summary>
        /// The flag constructor leaves both dates at MinValue.
        /// </summary>
        public AspectDeltaOrb(bool isMidle)
        {
            IsOk = isMidle;
            Date1 = Date2 = DateTime.MinValue;
        }
    }
}
