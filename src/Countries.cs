using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A country row in SQLite. IdCountry is the value that Cities.CountryId refers to.
    /// </summary>
    public class Countries : NamedInstance
    {
        [PrimaryKey]
        public int IdCountry { get; set; }

        public Countries()
        { }

        public override string ToString()
        {
            return Name;
        }
    }
}
