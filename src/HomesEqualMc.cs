using Android.Content;
using SQLite;

namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Polich/ Page Равнодомная от Середины Неба
    /// </summary>
    public class HomesEqualMc : HomesBase
        {
        /// <summary>
        /// Key 2 marks equal houses from the midheaven; the cusps come from the polar layout in the
        /// base class.
        /// </summary>
        public override int Key => 2;

        public override double[] GetAllHouses()
            { return GetAllHousesPolar(); }
        }
    }
