using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AstrologicalChartsFree
{
	public class Degrees30View : View
	{
		float size;
		private Paint 
			paintLine = new Paint(PaintFlags.AntiAlias),
			paintDegr = new Paint(PaintFlags.AntiAlias);

		public Degrees30View(Context context) : base (context) { Initialize(); }
		public Degrees30View(Context context, IAttributeSet attrs) : base (context, attrs) { Initialize(); }
		public Degrees30View(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

		private void Initialize()
		{
			SetBackgroundColor(StaticAstroData.Background);
			paintDegr.Color = Color.Black;
			paintLine.Color = Color.LightGray;
			paintLine.StrokeWidth = paintDegr.StrokeWidth = StaticAstroData.Thickness;
			// Each cell is one glyph plus a stroke on each side, e.g. glyph 20 and thickness 2
			// give a 24-unit cell.
			size = StaticAstroData.Size + 2 * StaticAstroData.Thickness;
			paintDegr.TextSize = 4 * size / 5;
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			// x starts at one cell down, below the header row of degree numbers.
			float x = size, y, w, h;
			int s = (int)size;

			#region LINES
			// Horizontal lines
			w = size * 62;
			canvas.DrawLine(0, x, w, x, paintLine);
			for (int i = 0; i < 12; i++)
			{
				// Each sign row is as tall as its busiest degree, Sizes[i] cells; Sizes must hold
				// twelve entries before drawing.
				x += size * Degrees30ViewModel.Sizes[i];
				canvas.DrawLine(0, x, w, x, paintLine);
			}

			// Vertical lines
			y = 2 * size + size * Degrees30ViewModel.Sizes.Sum();
			canvas.DrawLine(size, 0, size, y, paintLine);
			for (int i = 1; i <= 30; i++)
			{
				x = size + i * size;
				canvas.DrawLine(x, 0, x, y, paintLine);
			}
			#endregion
			
			#region Degrees
			float y1 = StaticAstroData.Size - StaticAstroData.Thickness;
			float y2 = y - size + StaticAstroData.Size - StaticAstroData.Thickness;
			for (int i = 1; i <= 30; i++)
			{
				string txt = i.ToString();
				// Two-digit numbers start near the left edge; single digits are shifted a quarter
				// cell to look centred.
				float xBegin = txt.Length > 1 ? StaticAstroData.Thickness : size / 4;
				float xx = size + (i - 1) * size + xBegin;
				canvas.DrawText(txt, xx, y1, paintDegr);
				canvas.DrawText(txt, xx, y2, paintDegr);
			}
			#endregion
			#region DATA
			// Starts at -2 so the first sign adds nothing and each later sign adds the height of
			// the previous row.
			int i1 = -2;
			y1 = size;
			// Right-hand sign icon column sits after the icon column and 30 degree columns, at 31
			// cells.
			y2 = size * 31;

			foreach (var item in Degrees30ViewModel.DictList)
			{
				i1++;
				if (i1 >= 0)
					y1 += Degrees30ViewModel.Sizes[i1] * size;
				int i2 = -1;

				using (Bitmap source = BitmapFactory.DecodeResource(Application.Context.Resources, item.Key.ResourceId))
				using (Bitmap scaled = Bitmap.CreateScaledBitmap(source, s, s, false))
				{
					// The sign icon is drawn in both the left and right margins of its row.
					canvas.DrawBitmap(scaled, 0, y1, null);
					canvas.DrawBitmap(scaled, y2, y1, null);
				}

				foreach (var cell in item.Value)
				{
					i2++;
					float x1 = size + i2 * size;

					// reversed
					int z = -1;
					foreach (Bitmap bm in cell.PlanetLines)
					{
						z++;
						// Planets in one degree stack downward; x and y are swapped here, so x is
						// the vertical offset and y the horizontal.
						x = y1 + z * size + StaticAstroData.Thickness;
						y = x1 + StaticAstroData.Thickness;
						using (Bitmap scaled = Bitmap.CreateScaledBitmap(bm, StaticAstroData.Size, StaticAstroData.Size, false))
							canvas.DrawBitmap(scaled, y, x, null);
					}
				}
			}
			#endregion
		}
	}
}
