using System;
using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Ingress of a planet into a sign or a house. Exactly one of zodiac or house is set by the
    /// constructor used.
    /// </summary>
    public class IntegresDate : CicleDate
    {
        #region Fields

        protected Zodiac zodiac;
        protected HouseSetting _hs;
        private SkyInstance instance;

        #endregion

        #region Constructor

        public IntegresDate(SkyInstance inst, Zodiac zod, DateTime date, IEnumerable<TimeZoneValues> timeZones, bool retrograde = false) : base(date, timeZones, retrograde)
        {
            instance = inst;
            zodiac = zod;
        }

        public IntegresDate(SkyInstance inst, HouseSetting hs, DateTime date, IEnumerable<TimeZoneValues> timeZones, bool retrograde = false) : base(date, timeZones, retrograde)
        {
            instance = inst;
            _hs = hs;
        }

        #endregion

        #region Public Properties

        public int ZodSymvol
        {
            get
            {
                if (zodiac == null)
                    return 0;
                return zodiac.ResourceId;
            }
        }

        public string HouseSymvol
        {
            get
            {
                if (_hs == null)
                    return string.Empty;
                return _hs.HomeNameShort;
            }
        }

        public override string Title
        {
            get
            {
                if (string.IsNullOrEmpty(title))
                {
                    // With no zodiac the house constructor was used, so _hs is set here.
                    if (zodiac == null)
                        title = instance.SkyInstanceName + Zodiac.Inv + _hs.HomeNamePadeg;
                    else
                        title = instance.SkyInstanceName + Zodiac.Inv + zodiac.NameShow;
                }
                return title;
            }
        }
        #endregion
    }
}
