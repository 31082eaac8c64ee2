using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// NameRus, NameEng and Name all read and write one field. Whichever is set last wins, so a row
    /// holds only one name.
    /// </summary>
    public abstract class NamedInstance
    {
        protected string name;

        public string NameRus
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string NameEng
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// This is static, so it is shared by every instance.
        /// </summary>
        [Ignore]
        public static bool IsRus { get; set; }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
}
