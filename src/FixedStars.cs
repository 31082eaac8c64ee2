using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Monthly row of the Stars160 database: DateId is year * 100 + month, and each star's
    /// tropical longitude at 00:00 UT on day 1 of that month stands in the column named by its
    /// StarsNames.IdStar.
    /// </summary>
    public class FixedStars
    {
        [PrimaryKey]
        public int DateId { get; set; }

        public float Algol { get; set; }
        public float Sirius { get; set; }
        public float Toliman { get; set; }
        public float Regulus { get; set; }
        public float Spica { get; set; }
    }
}
