using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Draws the aspect grid for phones. Cell (i, j) sits at column i and row j, each cell a square
    /// of side pace. In a dual chart with AspectsBetween above 1, a second grid for the base chart
    /// is drawn below the first.
    /// </summary>
    public class TableAspectsView : View
    {

        /// <summary>
        /// Number of columns the view needs to lay out. In the stacked dual layout it is the larger
        /// column count of the two grids.
        /// </summary>
        public int WidthCount { get; private set; }
        public int HeightCount { get; private set; }

        private List<RowAspectTable> rows;

        /// <summary>
        /// Derived from SizeAsp on every draw, so a size change takes effect on the next OnDraw
        /// without recreating the view.
        /// </summary>
        private float pace, pace04, pace05, pace075,
            margin, margin2;

        Paint paint = new Paint(PaintFlags.AntiAlias);
        Paint paintColor = new Paint(PaintFlags.AntiAlias);
        Paint paintColor2 = new Paint(PaintFlags.AntiAlias);
        int size, aspectsBetween;

        /// <summary>
        /// A TextWhen of exactly one space means a timing mark is present but blank. The value is
        /// then drawn low in the cell and no timing text is drawn.
        /// </summary>
        static string space = " ";

        public TableAspectsView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public TableAspectsView(Context context)
            : base(context)
        {
            Initialize();
        }

        public TableAspectsView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        AspectTableViewModel vm0;
        /// <summary>
        /// Model with the between setting forced to 0. In the stacked dual layout it supplies the
        /// base chart's grid.
        /// </summary>
        public AspectTableViewModel ViewModel0
        {
            get
            {
                if (vm0 == null)
                {
                    vm0 = new AspectTableViewModel(0, false);
                }
                return vm0;
            }
        }

        AspectTableViewModel vm;
        /// <summary>
        /// Model for the configured AspectsBetween. The first grid is drawn from it.
        /// </summary>
        public AspectTableViewModel ViewModel
        {
            get
            {
                if (vm == null)
                {
                    vm = new AspectTableViewModel(aspectsBetween, false);
                }
                return vm;
            }
        }

        /// <summary>
        /// Runs from every constructor, so the setting is read once per view instance. A later
        /// change to AspectsBetween has no effect until the view is recreated.
        /// </summary>
        void Initialize()
        {
            
            aspectsBetween = SettingsDataContext.Sdc["AspectsBetween"].ObjToInt();
            SetBackgroundColor(StaticAstroData.Background);
            
            paint.Color = Android.Graphics.Color.Black;
            
            paintColor2.Color = 
            paintColor.Color = Android.Graphics.Color.Blue;
           
            // Assumes the model has at least one row. An empty Rows list throws on the next line.
            rows = ViewModel.Rows;
            HeightCount = rows[0].Cells.Count;
            WidthCount = rows.Count;
            // Stacked dual layout: the second grid may have more columns, and the reported width
            // must cover both grids.
            if (StaticAstroData.IsDualChart
                && aspectsBetween > 1 &&
                ViewModel0.Rows.Count > WidthCount)
            {
                WidthCount = ViewModel0.Rows.Count;
            }
           
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            size = StaticAstroData.SizeAsp;
            paint.TextSize =
            paintColor.TextSize = size * 0.7f;
            paintColor2.TextSize= size * 0.8f;
            paint.StrokeWidth = StaticAstroData.Thickness;
            // The cell side is 1.4 times the symbol size. For example, SizeAsp 20 gives pace 28,
            // margin 4 and margin2 2.
            pace = size * 1.4f;
            pace04 = pace * 0.4f;

            pace05 = pace / 2;
            pace075 = pace * 0.75f;
            margin = size * 0.2f;
            margin2 = margin / 2;
            // The extra StrokeWidth keeps the last line from being clipped. For example, 10 rows
            // at pace 28 with stroke 2 give width 282.
            float width = (rows.Count * pace) + paint.StrokeWidth,
                height = (rows[0].Cells.Count * pace) + paint.StrokeWidth;
            // Every grid line is offset by StrokeWidth so the outer border lies inside the canvas.
            canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth,
                width, paint.StrokeWidth, paint);
            canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth,
                paint.StrokeWidth, height, paint);
            for (int i = 1; i <= rows.Count; i++)
            {
                float wid = i * pace + paint.StrokeWidth;
                canvas.DrawLine(wid, paint.StrokeWidth, wid, height, paint);
            }
            for (int j = 1; j <= rows[0].Cells.Count; j++)
            {
                float hei = j * pace + paint.StrokeWidth;
                canvas.DrawLine(paint.StrokeWidth, hei, width, hei, paint);
               
            }
            
            // Dual chart with AspectsBetween 1 or more: every cell is drawn with its colour and
            // only the symbol. There is no diagonal split.
            if ((StaticAstroData.IsDualChart && aspectsBetween > 0))
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    float left = i * pace;

                    for (int j = 0; j < rows[i].Cells.Count; j++)
                            {
                        float bottom = j * pace;
                        var cell = rows[i].Cells[j];
                        paintColor.Color =
                        paintColor2.Color = cell.ColorText;
                        if (cell.IdImage > 0)
                        {
                            // Cells with an image id but no bitmap are left blank. The scaled copy
                            // is disposed right after drawing.
                            if(cell.Bm!=null)
                            using (Bitmap image = Bitmap.CreateScaledBitmap
                                (cell.Bm, size, size, false))
                            canvas.DrawBitmap(image,
                                left + margin,
                                bottom + margin, null);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(cell.TextSimvol))
                            {
                                canvas.DrawText(cell.TextSimvol,
                                    left + margin2,
                                    bottom + pace - margin,
                                    paintColor);
                            }
                        }
                    }
                }
            }
            // Single charts, and dual charts with AspectsBetween 0 or above 1, use the triangular
            // layout. Dual with exactly 1 uses only the block above.
            if (!StaticAstroData.IsDualChart || (StaticAstroData.IsDualChart
                && (aspectsBetween == 0 || aspectsBetween > 1)))
            {
                
                float top1 = 0;
                // Stacked layout: the base grid starts one symbol size below the first grid, and
                // rows is switched to the base model for this pass.
                if (StaticAstroData.IsDualChart && aspectsBetween > 1)
                {
                    top1 = height + StaticAstroData.SizeAsp;
                    rows = ViewModel0.Rows;
                    width = (rows.Count * pace) + paint.StrokeWidth;
                    canvas.DrawLine(paint.StrokeWidth, top1,
                        width, top1, paint);
                    // Reuses the first grid's height, so both models are assumed to have the same
                    // number of cells per row.
                    canvas.DrawLine(paint.StrokeWidth, top1,
                        paint.StrokeWidth, top1 + height, paint);
                    for (int i = 1; i <= rows.Count; i++)
                    {

                        float wid = i * pace + paint.StrokeWidth;
                        canvas.DrawLine(wid, top1, wid, top1 + height, paint);
                    }
                    for (int j = 1; j <= rows[0].Cells.Count; j++)
                    {
                       float hei = j * pace + paint.StrokeWidth;
                       float bottom = top1 + hei;
                       canvas.DrawLine(paint.StrokeWidth, bottom, width, bottom, paint);
                    }
                }

          
                for (int i = 0; i < rows.Count; i++)
                {
                    float left = i * pace;

                    for (int j = 0; j < rows[i].Cells.Count; j++)
                    {
                        // For the base grid, top1 shifts every cell down by the first grid's
                        // height plus the gap.
                        float bottom = top1 + j * pace;
                        var cell = rows[i].Cells[j];
                        paintColor.Color =
                        paintColor2.Color = cell.ColorText;
                        // Cells on or above the diagonal (i <= j) show headers and symbols. Cells
                        // below it show aspect values.
                        if (i <= j)
                        {
                            if (cell.IdImage > 0)
                            {
                                if (cell.Bm != null)
                                    using (Bitmap image = Bitmap.CreateScaledBitmap
                                       (cell.Bm, size, size, false))
                                        canvas.DrawBitmap(image, left + margin,
                              bottom + margin, null);

                            }
                            else
                            {
                                // A symbol is drawn in the cell colour when a timing mark exists,
                                // and in black when there is none.
                                if (!string.IsNullOrEmpty(cell.TextWhen))
                                {

                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                    {
                                        canvas.DrawText(cell.TextSimvol,
                                            left + margin2,
                                            bottom + pace - margin,
                                            paintColor);
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                    {
                                        canvas.DrawText(cell.TextSimvol,
                                            left + margin2,
                                            bottom + pace - margin,
                                             paint);
                                    }

                                }


                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(cell.TextWhen))
                            {
                                if (cell.IdImage > 0)
                                {
                                    
                                    if (cell.Bm != null)
                                        using (Bitmap image = Bitmap.CreateScaledBitmap
                                           (cell.Bm, size, size, false))
                                            canvas.DrawBitmap(image, left + margin,
                                                bottom + margin, null);
                                }

                                if (!string.IsNullOrEmpty(cell.TextSimvol))
                                {
                                    canvas.DrawText(cell.TextSimvol,
                                        left + margin2,
                                        bottom + pace - margin,
                                         paint);
                                }

                                if (!string.IsNullOrEmpty(cell.TextValue
                                    ))
                                {
                                    // Right-aligns short values. Each character fewer than 3
                                    // shifts the text one margin to the right, so with margin 4 a
                                    // 1-character value moves 8. Values longer than 3 characters
                                    // shift left.
                                    int lenght = cell.TextValue.Length;

                                    canvas.DrawText(cell.TextValue,
                                        left + margin2 + (3 - lenght) * margin,
                                        bottom + pace075,
                                        paintColor);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(cell.TextValue
                                        ))
                                {
                                    int lenght = cell.TextValue.Length;

                                    // A blank timing mark keeps the value at the 3/4 line. A real
                                    // mark raises the value to mid-cell and draws the mark at the
                                    // bottom edge.
                                    if (string.Equals(cell.TextWhen, space))
                                    {
                                        canvas.DrawText(cell.TextValue,
                                          left + margin2 + (3 - lenght) * margin,
                                          bottom + pace075, paintColor);
                                    }
                                    else
                                    {
                                        canvas.DrawText(cell.TextValue,
                                         left + margin2 + (3 - lenght) * margin,
                                         bottom + pace05, paintColor);

                                        canvas.DrawText(cell.TextWhen,
                                             left + pace04,
                                             bottom + pace, paintColor2);

                                    }
                                }
                            }

                        }
                    }
                }
                // Restores rows to the primary model, because Initialize assigns it only once and
                // the next OnDraw must start from the first grid.
                if (StaticAstroData.IsDualChart && aspectsBetween > 1)
                {
                    rows = ViewModel.Rows;
                }
            }

            
        }
    }

}
