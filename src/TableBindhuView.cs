namespace AstrologicalChartsFree
{
    using Android.App;
    using Android.Graphics;
    using Android.Views;
    using Android.Util;
    using Android.Content;
    using Java.IO;
    using System.Linq;

    /// <summary>
    /// Draws a grid of 12 sign rows by 30 degree columns, each column two cells wide, with the sign
    /// icon at both ends of every row.
    /// </summary>
    public class TableBindhuView : View
    {
        public TableBindhuView(Context context) : base(context)
        {
            Initialize();
        }

        public TableBindhuView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TableBindhuView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        readonly Paint paint = new Paint(PaintFlags.AntiAlias);
        readonly Paint paintHouse = new Paint(PaintFlags.AntiAlias);
        private float size;

        private void Initialize()
        {
            SetBackgroundColor(StaticAstroData.Background);

            paint.Color = Color.Black;
            paint.TextSize = StaticAstroData.Size;
            paint.StrokeWidth = StaticAstroData.Thickness;

            paintHouse.Color = Color.Black;
            paintHouse.TextSize = 2 * StaticAstroData.Size / 3;

            // One grid cell is the text size plus the line thickness, so icons and text fit inside
            // the lines.
            size = StaticAstroData.Size + StaticAstroData.Thickness;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var heigth = size;
            // 62 cells: one for the left icon column, 30 degree columns of two cells each, and one
            // for the right icon column.
            var width = size * 62;

            canvas.DrawLine(0, heigth, width, heigth, paint);

            for (int i = 0; i < 12; i++)
            {
                
                // Row heights vary: each sign row is as tall as its Sizes entry in cells, so a
                // sign with 3 lines per degree gets 3 cells.
                heigth = heigth + size * BindhuViewModel.Sizes[i];
                
                canvas.DrawLine(0, heigth, width, heigth, paint);
            }

            //Вертикални линии
            var heigth2 = 2 * size + size * BindhuViewModel.Sizes.Sum();
            canvas.DrawLine(size, 0, size, heigth2, paint);

            for (int i = 1; i <= 30; i++)
            {
                float x = size + 2 * i * size;

                canvas.DrawLine(x, 0, x, heigth2, paint);
            }

            //Градуси
            for (int i = 1; i <= 30; i++)
            {
                var txt = i.ToString();
                var txtGr = txt + "°";

                // Centres the label in the two-cell column, shifted left by a quarter cell per
                // digit.
                float x = size + 2 * (i - 1) * size + size - txt.Length * size / 4;

                canvas.DrawText(txtGr, x, StaticAstroData.Size, paint);
                // The degree labels repeat in the bottom row, whose top edge is one cell above the
                // grid's bottom.
                canvas.DrawText(txtGr, x, heigth2 - size + StaticAstroData.Size, paint);
            }

            //Текст
            var rowIndex = -2;
            float y = size;
            // x of the right icon column, just after the 61 cells of the left column and degrees.
            float y2 = size * 61;
            int bitDim = (int)size;
            foreach (var row in BindhuViewModel.DictList)
            {
                rowIndex++;
                if (rowIndex >= 0)
                {
                    y += BindhuViewModel.Sizes[rowIndex] * size;
                }
                var colIndex = -1;

                Bitmap source = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, row.Key.ResourceId);
                Bitmap img = Bitmap.CreateScaledBitmap(source, bitDim, bitDim, false);

                canvas.DrawBitmap(img, 0, y, null);
                canvas.DrawBitmap(img, y2, y, null);

                // Bitmaps are decoded per row on every draw, so they are disposed here to release
                // native memory at once.
                source.Dispose();
                img.Dispose();

                foreach (var celija in row.Value)
                {
                    colIndex++;
                    float x = size + 2 * colIndex * size;
                    int lineInd = -1;
                    foreach (var line in celija.BindhuLines)
                    {
                        lineInd++;
                        float y1 = y + lineInd * size + StaticAstroData.Thickness;
                        float x1 = x + StaticAstroData.Thickness;

                        Bitmap source1 = Bitmap.CreateScaledBitmap(line.AspectRes, StaticAstroData.Size, StaticAstroData.Size, false);
                        canvas.DrawBitmap(source1, x1, y1, null);
                        source1.Dispose();

                        // A line shows either a planet icon in the second cell or, when a house
                        // name is set, the name in smaller text right after the aspect icon.
                        if ( string.IsNullOrEmpty(line.HouseName))
                        {
                            x1 = x1 + size;

                            Bitmap source2 = Bitmap.CreateScaledBitmap(line.PlanetRes, StaticAstroData.Size, StaticAstroData.Size, false);
                            canvas.DrawBitmap(source2, x1, y1, null);
                            source2.Dispose();
                        }
                        else
                        {
                            x1 = x1 + StaticAstroData.Size;

                            float y2temp = y + lineInd * size + StaticAstroData.Size;

                            canvas.DrawText(line.HouseName, x1, y2temp, paintHouse);
                        }
                    }
                }
            }
        }
    }
}
