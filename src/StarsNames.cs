using System.Reflection;
using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A fixed star of the Stars160 database. IdStar is also the name of the star's column in
    /// FixedStars; Score and Value are set at run time.
    /// </summary>
    public class StarsNames
    {
        [PrimaryKey]
        public string IdStar { get; set; }

        public string Name { get; set; }

        public string NameShow { get; set; }

        [Ignore]
        public int Score { get; set; }

        /// <summary>
        /// Longitude at the moment of the last FixedStarsDataContext.SetStars.
        /// </summary>
        [Ignore]
        public float Value { get; set; }

        /// <summary>
        /// The FixedStars property that holds this star's longitude.
        /// </summary>
        [Ignore]
        public PropertyInfo Property { get { return typeof(FixedStars).GetProperty(IdStar); } }
    }
}
