using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A city row in SQLite. The Ignore-marked display strings are derived from Lat and Lng and are
    /// never stored.
    /// </summary>
    public class Cities : NamedInstance
    {
        private string latShow;
        private string lngShow;
        private string latlng;

        [PrimaryKey]
        public int IdCity { get; set; }

        public int CountryId { get; set; }

        public float Lat { get; set; }

        public float Lng { get; set; }

        public int TimeZoneId { get; set; }

        public static readonly string Space = " ";

        public Cities()
        { }

        public Cities(string name, float lat, float lng, int idtz)
        {
            // Cities built from this constructor are given CountryId 199. The name goes into the
            // single shared name field.
            CountryId = 199;
            NameRus = NameEng = name;
            this.Lat = lat;
            this.Lng = lng;
            TimeZoneId = idtz;
        }

        public override string ToString()
        {
            return Name + Space + StaticAstroData.ToLatString(Lat) + Space + StaticAstroData.ToLngString(Lng);
        }

        [Ignore]
        public string LatShow
        {
            get
            {
                // The display string is cached the first time it is read. Changing Lat later does
                // not refresh it unless LatShow is reset to null or empty.
                if (string.IsNullOrEmpty(latShow))
                    latShow = StaticAstroData.ToLatString(Lat);
                return latShow;
            }
            set
            {
                latShow = value;
            }
        }

        [Ignore]
        public string LngShow
        {
            get
            {
                if (string.IsNullOrEmpty(lngShow))
                    lngShow = StaticAstroData.ToLngString(Lng);
                return lngShow;
            }
            set
            {
                lngShow = value;
            }
        }

        [Ignore]
        public string LatLng
        {
            get
            {
                // This is built from the cached LatShow and LngShow, so it also goes stale if they
                // do.
                if (string.IsNullOrEmpty(latlng))
                    latlng = LatShow + Space + LngShow;
                return latlng;
            }
            set
            {
                latlng = value;
            }
        }

    }
}
