using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A grid row; cells are added in column order by the caller.
    /// </summary>
    public class RowAspectTable
    {
        #region Fields

        List<CellAspectTable> cells = new List<CellAspectTable>();

        #endregion

        #region Public Properties

        public List<CellAspectTable> Cells { get { return cells; } }

        #endregion

        #region Constructors

        public RowAspectTable()
        {
        }

        #endregion
    }
}
