using System;
using System.Collections.Generic;

using Dictionary = System.Collections.Generic.Dictionary<AstrologicalChartsFree.HouseSetting, double>;

namespace AstrologicalChartsFree
{
    public class AspectTableViewModel
    {
        public int AspBetween { get; private set; }

        List<RowAspectTable> rows = new List<RowAspectTable>();

        /// <summary>
        /// Rows: a header, one row per object of the first chart, a row per house cusp, then a
        /// footer that is a copy of the header.
        /// </summary>
        public AspectTableViewModel(int aspBetween, bool full = false)
        {
            AspBetween = aspBetween;
            RowAspectTable row = new RowAspectTable();
            RowAspectTable foot = new RowAspectTable();
            // Blank corner cell above the row labels, so header columns line up with the data
            // cells below.
            row.Cells.Add(new CellAspectTable());
            foreach (var item in SkyInstanceNameValue.ListInstance)
            {
                // Only objects with IsFullUse0 set get a column; every data row below applies the
                // same filter, so cell counts per row match.
                if (item.Instance.IsFullUse0)
                    row.Cells.Add(new CellAspectTable(item, full));
            }
            // Stays null when there is no house data, and then house columns and house rows are
            // all left out.
            Dictionary dic = null;
            if (StaticAstroData.Hb != null)
            {
                dic = StaticAstroData.Hb.GetHouseNameAngle;
                if (dic != null)
                    foreach (var item in dic)
                    {
                        row.Cells.Add(new CellAspectTable(item, full));
                    }

            }
            // Trailing cell mirrors the label cell added at the end of each data row.
            row.Cells.Add(new CellAspectTable());
            // The footer shares the header's cell objects rather than copies, so a change to one
            // shows in both.
            foot.Cells.AddRange(row.Cells);
            rows.Add(row);

            // Dual chart with aspBetween above zero: rows come from the second chart and columns
            // from the first, so the grid is full rather than a triangle.
            if (StaticAstroData.IsDualChart && aspBetween > 0)
            {
                for (int i = 0; i < SkyInstanceNameValue2.ListInstance2.Count; i++)
                {
                    SkyInstanceNameValue item = SkyInstanceNameValue2.ListInstance2[i];
                    // Second-chart rows are filtered by IsFullUse1, while columns still use
                    // IsFullUse0 of the first chart.
                    if (item.Instance.IsFullUse1)
                    {
                        RowAspectTable r = new RowAspectTable();
                        r.Cells.Add(new CellAspectTable(item, full, true));
                        for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
                        {
                            SkyInstanceNameValue span = SkyInstanceNameValue.ListInstance[j];
                            if (span.Instance.IsFullUse0)
                                r.Cells.Add(new CellAspectTable(item, span, false));
                        }
                        if (dic != null)
                            foreach (var subItem in dic)
                            {
                                r.Cells.Add(new CellAspectTable(item, subItem, false, false));
                            }
                        r.Cells.Add(new CellAspectTable(item, full, true));
                        rows.Add(r);
                    }
                }
                // Houses of the second chart become extra rows, set against the first chart's
                // objects and houses.
                if (StaticAstroData.Hb2 != null)
                {
                    Dictionary dic2 = StaticAstroData.Hb2.GetHouseNameAngle;
                    if (dic2 != null)
                    {
                        foreach (var item in dic2)
                        {
                            RowAspectTable r = new RowAspectTable();
                            r.Cells.Add(new CellAspectTable(item, full, true));
                            for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
                            {
                                SkyInstanceNameValue span = SkyInstanceNameValue.ListInstance[j];
                                if (span.Instance.IsFullUse0)
                                    r.Cells.Add(new CellAspectTable(span, item, false, true));
                            }
                            if (dic != null)
                                foreach (var subItem in dic)
                                {
                                    r.Cells.Add(new CellAspectTable(subItem, item, false));
                                }
                            r.Cells.Add(new CellAspectTable(item, full, true));
                            rows.Add(r);
                        }
                    }
                }

            }
            else
            {
                for (int i = 0; i < SkyInstanceNameValue.ListInstance.Count; i++)
                {
                    SkyInstanceNameValue item = SkyInstanceNameValue.ListInstance[i];
                    if (item.Instance.IsFullUse0)
                    {
                        RowAspectTable r = new RowAspectTable();
                        r.Cells.Add(new CellAspectTable(item, full));
                        for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
                        {
                            SkyInstanceNameValue span = SkyInstanceNameValue.ListInstance[j];
                            if (span.Instance.IsFullUse0)
                            {
                                // Single chart: an object is not compared with itself, so the
                                // diagonal gets an empty cell.
                                if (item.Equals(span))
                                    r.Cells.Add(new CellAspectTable());
                                else
                                    r.Cells.Add(new CellAspectTable(item, span, full));
                            }
                        }
                        if (dic != null)
                            foreach (var subItem in dic)
                            {
                                r.Cells.Add(new CellAspectTable(item, subItem, full, false));
                            }
                        r.Cells.Add(new CellAspectTable(item, full));
                        rows.Add(r);
                    }
                }
                if (StaticAstroData.Hb != null && dic != null)
                {
                    foreach (var item in dic)
                    {
                        RowAspectTable r = new RowAspectTable();
                        r.Cells.Add(new CellAspectTable(item, full));
                        for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
                        {
                            SkyInstanceNameValue span = SkyInstanceNameValue.ListInstance[j];
                            if (span.Instance.IsFullUse0)
                                r.Cells.Add(new CellAspectTable(span, item, full, false));
                        }
                        // House-to-house cells of one chart are left empty, one per house, so the
                        // row stays as wide as the header.
                        for (int i = 0; i < dic.Count; i++)
                            r.Cells.Add(new CellAspectTable());
                        r.Cells.Add(new CellAspectTable(item, full));
                        rows.Add(r);
                    }
                }
            }
            // The footer goes last, after every data row.
            rows.Add(foot);
        }

        public List<RowAspectTable> Rows
        {
            get
            {
                return rows;
            }
        }
    }
}
