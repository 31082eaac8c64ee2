using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Tablet version of the aspect grid. Cells are wider (paceX = 2.4 × size) than they are tall
    /// (paceY = 1.4 × size), which leaves room for a second image and value. The last row and the
    /// last column of cells get a dedicated layout.
    /// </summary>
    public class TableAspectsTabletView : View
    {

        public int WidthCount { get; private set; }
        public int HeightCount { get; private set; }

        private List<RowAspectTable> rows;

        private float paceX, paceY, paceY04, paceY05, paceY075, paceY14,
            margin, margin2;

        Paint paint = new Paint(PaintFlags.AntiAlias);
        Paint paintColor = new Paint(PaintFlags.AntiAlias);
        Paint paintColorWhen = new Paint(PaintFlags.AntiAlias);
        Paint paintColorVal2 = new Paint(PaintFlags.AntiAlias);
        /// <summary>
        /// size2 is the secondary image size, 85% of size rounded up. For example, size 20 gives
        /// 17.
        /// </summary>
        int size, size2, aspectsBetween;
        static string space = " ";



        public TableAspectsTabletView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public TableAspectsTabletView(Context context)
            : base(context)
        {
            Initialize();
        }

        public TableAspectsTabletView(Context context, IAttributeSet attrs, int defStyle)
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
                    vm0 = new AspectTableViewModel(0, true);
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
                    vm = new AspectTableViewModel(aspectsBetween, true);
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

            paintColorVal2.Color =
            paintColorWhen.Color =
            paintColor.Color = Android.Graphics.Color.Blue;

            // Assumes at least one row. An empty Rows list throws on the next line.
            rows = ViewModel.Rows;
            HeightCount = rows[0].Cells.Count;
            WidthCount = rows.Count;
            // Stacked dual layout: the reported width must cover the wider of the two grids.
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
            size2 = (int)Math.Ceiling(size * 0.85f);
            paint.TextSize =
            paintColor.TextSize = size * 0.7f;
            paintColorWhen.TextSize = size * 0.8f;
            paintColorVal2.TextSize = size * 0.6f;
            paint.StrokeWidth = StaticAstroData.Thickness;
            // For example, size 20 gives paceY 28, paceX 48, paceY14 39.2, margin 4 and size2 17.
            paceY = size * 1.4f;
            paceY04 = paceY * 0.4f;
            paceY05 = paceY / 2;
            paceY075 = paceY * 0.75f;
            paceY14 = paceY * 1.4f;
            paceX = size * 2.4f;

            margin = size * 0.2f;
            margin2 = margin / 2;

            // Taken from the primary model before rows may be switched to the base model. The base
            // grid recomputes the last row index after the switch.
            int lastRowIndex = rows.Count - 1;
            int lastCellIndex = rows[0].Cells.Count-1;

            // The extra StrokeWidth keeps the closing line inside the canvas. For example, 10 rows
            // × 48 + 2 gives 482.
            float width = (rows.Count * paceX) + paint.StrokeWidth,
                height = (rows[0].Cells.Count * paceY) + paint.StrokeWidth;
            canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth,
                width, paint.StrokeWidth, paint);
            canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth,
                paint.StrokeWidth, height, paint);
            for (int i = 1; i <= rows.Count; i++)
            {
                float wid = i * paceX + paint.StrokeWidth;
                canvas.DrawLine(wid, paint.StrokeWidth, wid, height, paint);
            
            }
            for (int j = 1; j <= rows[0].Cells.Count; j++)
            {
                float hei = j * paceY + paint.StrokeWidth;
                canvas.DrawLine(paint.StrokeWidth, hei, width, hei, paint);

            }

          
            // Dual chart with AspectsBetween 1 or more: every cell gets the symbol. Edge cells
            // also get the secondary image and value, and inner cells get the value and timing
            // mark.
            if ((StaticAstroData.IsDualChart && aspectsBetween > 0))
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    float left = i * paceX;

                    for (int j = 0; j < rows[i].Cells.Count; j++)
                    {
                        float bottom = j * paceY;
                        var cell = rows[i].Cells[j];
                        paintColor.Color =
                        paintColorVal2.Color =
                        paintColorWhen.Color = cell.ColorText;
                        // Records whether a symbol or image occupies the cell. If so, the value
                        // moves down beside it instead of sitting at the 3/4 line.
                        bool imgSim = false;
                        if (cell.IdImage > 0)
                        {
                            imgSim = true;
                            // Cells with an image id but no bitmap are left blank. Each scaled
                            // copy is disposed right after drawing.
                            if (cell.Bm != null)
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
                                imgSim = true;
                                canvas.DrawText(cell.TextSimvol,
                                    left + margin2,
                                    bottom + paceY - margin,
                                     paintColor);
                            }
                        }
                        // The last row and last column hold summary cells. They show only the
                        // secondary image and value, not the usual value and timing text.
                        if (i == lastRowIndex || j == lastCellIndex)
                        {
                            if (cell.IdImage2 > 0)
                            {
                                // TextValue2 is drawn only when Bm2 exists. With no bitmap, the
                                // value is skipped too.
                                if (cell.Bm2 != null)
                                {
                                    using (Bitmap image = Bitmap.CreateScaledBitmap
                                       (cell.Bm2, size2, size2, false))
                                        canvas.DrawBitmap(image,
                                            left + paceY - margin,
                                            bottom + paceY04, null);

                                    if (!string.IsNullOrEmpty(cell.TextValue2))
                                    {

                                        canvas.DrawText(
                                        cell.TextValue2,
                                            left + paceY - margin,
                                            bottom + paceY04,
                                            paintColorVal2);
                                    }
                                }
                            }
                        }
                        else
                        {

                            if (string.IsNullOrEmpty(cell.TextWhen))
                            {
                        
                                if (!string.IsNullOrEmpty(cell.TextValue))
                                {
                                    if (imgSim)
                                    {
                                        canvas.DrawText(cell.TextValue,
                                            left + paceY - margin,
                                            bottom + paceY - margin,
                                             paintColor);
                                    }
                                    else
                                    {
                                        canvas.DrawText(cell.TextValue,
                                        left + paceY - margin,
                                        bottom + paceY075,
                                         paintColor);
                                    }
                                }

                           

                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(cell.TextValue
                                   ))
                                {
                                    // A single-space TextWhen means a blank timing mark. The value
                                    // stays at the 3/4 line and no mark is drawn.
                                    if (string.Equals(cell.TextWhen, space))
                                    {
                                        canvas.DrawText(cell.TextValue,
                                          left + paceY - margin,
                                          bottom + paceY075,
                                         paintColor);
                                    }
                                    else
                                    {
                                        canvas.DrawText(cell.TextValue,
                                            left + paceY - margin,
                                            bottom + paceY05,
                                             paintColor);

                                        // The timing mark goes at paceY14, past the value, along
                                        // the bottom edge of the cell.
                                        canvas.DrawText(cell.TextWhen,
                                           left + paceY14,
                                            bottom + paceY, paintColorWhen);
                                    }

                                }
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
                    top1 =  height + StaticAstroData.SizeAsp;
                    rows = ViewModel0.Rows;
                    lastRowIndex = rows.Count - 1;
                    width = (rows.Count * paceX) + paint.StrokeWidth;
                    canvas.DrawLine(paint.StrokeWidth, top1,
                        width, top1, paint);
                    // Reuses the first grid's height, so both models are assumed to have the same
                    // number of cells per row.
                    canvas.DrawLine(paint.StrokeWidth, top1,
                        paint.StrokeWidth, top1 + height, paint);
                    for (int i = 1; i <= rows.Count; i++)
                    {

                        float wid = i * paceX + paint.StrokeWidth;
                        canvas.DrawLine(wid, top1, wid, top1 + height, paint);
                    }
                    for (int j = 1; j <= rows[0].Cells.Count; j++)
                    {
                        float hei = j * paceY + paint.StrokeWidth;
                        float bottom = top1+hei;
                        canvas.DrawLine(paint.StrokeWidth, bottom, width, bottom, paint);

                    }
                }

          
                for (int i = 0; i < rows.Count; i++)
                {
                    float left = i * paceX;

                    for (int j = 0; j < rows[i].Cells.Count; j++)
                    {
                        // For the base grid, top1 shifts every cell down by the first grid's
                        // height plus the gap.
                        float bottom = top1 + j * paceY;
                        var cell = rows[i].Cells[j];

                        paintColor.Color =
                        paintColorVal2.Color =
                        paintColorWhen.Color = cell.ColorText;

                        // Edge cells draw their primary symbol in black, plus the secondary image
                        // and value. They ignore the diagonal rule.
                        if (i == lastRowIndex || j == lastCellIndex)
                        {
                            if (cell.IdImage > 0)
                            {
                                if (cell.Bm != null)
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
                                            bottom + paceY - margin,
                                             paint);
                                }
                            }

                            if (cell.IdImage2 > 0)
                            {
                                if (cell.Bm2 != null)
                                {
                                    using (Bitmap image = Bitmap.CreateScaledBitmap
                                       (cell.Bm2, size2, size2, false))
                                        canvas.DrawBitmap(image,
                                            left + paceY - margin,
                                            bottom + paceY04, null);

                                    if (!string.IsNullOrEmpty(cell.TextValue2))
                                    {

                                        canvas.DrawText(
                                        cell.TextValue2,
                                            left + paceY - margin,
                                            bottom + paceY04,
                                            paintColorVal2);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Cells on or above the diagonal show the symbol and, if there is no
                            // timing mark, the value beside it. Cells below show values with the
                            // timing layout.
                            if (i <= j)
                            {
                                if (cell.IdImage > 0)
                                {
                                    if (cell.Bm != null)
                                        using (Bitmap image = Bitmap.CreateScaledBitmap
                                           (cell.Bm, size, size, false))
                                            canvas.DrawBitmap(image,
                                                left + margin,
                                                bottom + margin, null);

                                    // The value next to an image is shown only when the cell has
                                    // no timing mark.
                                    if ((!string.IsNullOrEmpty(cell.TextValue))&&
                                        string.IsNullOrEmpty(cell.TextWhen))
                                    {
                                           canvas.DrawText(cell.TextValue,
                                                left + paceY - margin,
                                                bottom + paceY - margin,
                                                 paint);
                                    }

                                }
                                else
                                {
                                    // Without a timing mark, the symbol and value are drawn in
                                    // black. With one, only the symbol is drawn, in the cell
                                    // colour.
                                    if (string.IsNullOrEmpty(cell.TextWhen))
                                    {

                                        if (!string.IsNullOrEmpty(cell.TextSimvol))
                                        {
                                            canvas.DrawText(cell.TextSimvol,
                                                left + margin2,
                                                bottom + paceY - margin,
                                                paint);


                                            if ((!string.IsNullOrEmpty(cell
                                                .TextValue
                                        )))
                                            {
                                                canvas.DrawText(cell.TextValue,
                                                    left + paceY - margin,
                                                    bottom + paceY - margin,
                                                  paint);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(cell.TextSimvol))
                                        {
                                            canvas.DrawText(cell.TextSimvol,
                                                left + margin2,
                                                bottom + paceY - margin,
                                                 paintColor);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(cell.TextWhen))
                                {
                                    // Tracks whether a symbol or image occupies the cell. If so,
                                    // the value goes beside it in black; otherwise it is drawn at
                                    // the left in the cell colour.
                                    bool imgSim = false;
                                    if (cell.IdImage > 0)
                                    {
                                        imgSim = true;
                                        if (cell.Bm != null)
                                            using (Bitmap image = Bitmap.CreateScaledBitmap
                                               (cell.Bm, size, size, false))
                                                canvas.DrawBitmap(image,
                                                    left + margin,
                                                    bottom + margin, null);
                                      
                                    }

                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                    {
                                        imgSim = true;
                                        canvas.DrawText(cell.TextSimvol,
                                            left + margin2,
                                            bottom + paceY - margin,
                                             paint);
                                    }
                                    if (!string.IsNullOrEmpty(cell.TextValue
                                        ))
                                    {
                                        if (imgSim)
                                        {
                                            canvas.DrawText(cell.TextValue,
                                                left + paceY - margin,
                                                bottom + paceY - margin,
                                                paint
                                                 );
                                        }
                                        else
                                        {
                                            canvas.DrawText(cell.TextValue,
                                           left + margin2,
                                           bottom + paceY075,
                                           paintColor);
                                        }
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(cell.TextValue
                                        ))
                                    {
                                        // Same single-space rule as above. Here the value is drawn
                                        // at the left margin, because no symbol shares the cell.
                                        if (string.Equals(cell.TextWhen, space))
                                        {
                                            canvas.DrawText(cell.TextValue
                                                ,
                                              left + margin2,
                                              bottom + paceY075,
                                             paintColor);
                                        }
                                        else {

                                            canvas.DrawText(cell.TextValue
                                           ,
                                             left + margin2,
                                             bottom + paceY05,
                                            paintColor);

                                            canvas.DrawText(cell.TextWhen,
                                                 left +paceY04,
                                                 bottom + paceY, paintColorWhen);
                                        }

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
