using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Util;

using static System.Math;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Representación gráfica de la rueda zodiacal con casas y planetas.
    /// Dibuja el círculo zodiacal, las líneas de casas, planetas y aspectos.
    /// </summary>
    public class ZodiacCircleView : View
    {

        /// <summary>
        /// Radii fields hold half of the diameter-like radius1..3 values; r1 &lt; r2 &lt; r3 &lt;
        /// r4 &lt; r7 in that order, with r5 and r6 half an incr either side of r3. All are set in
        /// SetDisplayInfo before any drawing uses them.
        /// </summary>
        protected float r1, r2, r3, r4, r5, r6, r7, incr, radius1, radius2,
            radius3, centerX, centerY, radiusZod, radiusZod2,orbita, orbita2,
            maxIncr, dx, dy,  strix, textInterval;
        /// <summary>
        /// Multiplies every angle and every radius offset, so its sign flips the drawing direction
        /// of the whole wheel; if it stays 0, every point collapses onto the center.
        /// </summary>
        public static int zm;
        protected EphemeridesMidle eph, eph2;
        protected HomesBase hb, hb2;
        protected double asc;        
        protected bool horizontal;
        /// <summary>
        /// Degrees-to-radians factor used by every angle conversion in this view.
        /// </summary>
        protected double toPi = PI / 180;
        protected int width, height, size, zodLines;

        protected Paint
            paint = new Paint(),
            paint2 = new Paint(),
            paintGray = new Paint(),
            paintWhite = new Paint(),
            housePaint = new Paint(PaintFlags.AntiAlias),
            housePaint2 = new Paint(PaintFlags.AntiAlias),
            strixPaint = new Paint(),
            ovalPaint = new Paint(),
            textPaint = new Paint(PaintFlags.AntiAlias),
            textPaint2 = new Paint(PaintFlags.AntiAlias),
            textPaint0 = new Paint(PaintFlags.AntiAlias),
            textPaint02 = new Paint(PaintFlags.AntiAlias),
            textPaintRr = new Paint(PaintFlags.AntiAlias),
            textPaintRr2 = new Paint(PaintFlags.AntiAlias),
            nakshPaint = new Paint(PaintFlags.AntiAlias);
        /// <summary>
        /// Placed planet glyph positions with their outward shift, rebuilt on each planet pass and
        /// read by CheckOrbitsPlanet to avoid overlaps.
        /// </summary>
        protected List<RadiusPoint> points = new List<RadiusPoint>();
        public ZodiacCircleView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize();
        }

        public ZodiacCircleView(Context context) : base(context)
        {
            Initialize();
        }

        public ZodiacCircleView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Size and stroke values must exist before the paints below read them, so
            // SetDisplayInfo runs before any paint setup.
            this.SetBackgroundColor(StaticAstroData.ThemeBackground);

            hb = StaticAstroData.Hb;
            hb2 = StaticAstroData.Hb2;
            eph = StaticAstroData.Eph;
            eph2 = StaticAstroData.Eph2;

            SetDisplayInfo();

            // Publishes the glyph size chosen for this screen to the rest of the app.
            StaticAstroData.Size = size;

            paint.SetStyle(Paint.Style.Stroke);
            paint.Color = Color.Black;
            //paint.StrokeWidth set in SetDisplayInfo
            paint2.SetStyle(Paint.Style.Stroke);
            paint2.Color = Color.Blue;

            paintGray.SetStyle(Paint.Style.Stroke);
            paintGray.Color = Color.LightGray;
            paintWhite.SetStyle(Paint.Style.Fill);
            paintWhite.Color = StaticAstroData.Background;

            // Values below 2 draw sign boundaries only across the zodiac band (0) or also gray
            // lines inward to r1 (1); 2 or more draws full black lines from r1 to r3.
            zodLines = SettingsDataContext.Sdc["ZodLines"].ObjToInt();

            housePaint.Color = ColorAdapter.Colors[SettingsDataContext.Sdc["HousesColor"].ObjToInt()];
            housePaint2.Color = ColorAdapter.Colors[SettingsDataContext.Sdc["HousesColor2"].ObjToInt()];
          
            // incr is already set by SetDisplayInfo here, so house text scales with the screen
            // tier.
            housePaint.TextSize = housePaint2.TextSize = incr * 0.9f;

            strixPaint.SetStyle(Paint.Style.Stroke);
            // Degree ticks are gray (a lighter shade in dark mode) with the thinner sign-line
            // styles, and black with the full-line style.
            if (zodLines < 2)
            {

                if (StaticAstroData.IsDarkMode)
                {
                    strixPaint.Color = Color.ParseColor("#7a7a7a");
                }
                else
                    strixPaint.Color = Color.Gray;
            }
            else
                strixPaint.Color = Color.Black;


            ovalPaint.SetStyle(Paint.Style.Stroke);
            // The oval stroke width equals one glyph size, so the shaded band drawn in OnDraw is
            // size pixels wide around radiusZod.
            ovalPaint.StrokeWidth = size;

            // Copied only after SetDisplayInfo has set paint.StrokeWidth for the screen tier.
            paint2.StrokeWidth = paint.StrokeWidth;
            strixPaint.StrokeWidth = paintGray.StrokeWidth = paint.StrokeWidth;
            // Sign glyphs sit midway in the band between r2 and r3; radiusZod2 moves them one
            // glyph plus one line outward to leave room for division markers.
            radiusZod = (r3 + r2) / 2;
            radiusZod2 = radiusZod + size + StaticAstroData.Thickness;

            textPaint.Color = Color.Black;
            textPaint2.Color = nakshPaint.Color = Color.Blue;
            textPaint0.Color = Color.White;
            textPaint02.Color = Color.White;


            textPaintRr.Color = Color.Red;
            textPaintRr2.Color = Color.DarkOrange;
            // Retrograde/state letters are drawn smaller than planet glyphs so they fit beside
            // them.
            textPaintRr.TextSize = textPaintRr2.TextSize = size * 0.6f;
            nakshPaint.TextSize = size * 0.8f;
            // An overlapping glyph is pushed out at most about three steps of incr;
            // CheckOrbitsPlanet stops adding once the shift reaches this.
            maxIncr = incr * 3;
            // Two glyphs count as overlapping when their corners are closer than 0.9 incr
            // horizontally and 1 incr vertically.
            dx = incr * 0.9f;
            dy = incr;
        }

        /// <summary>
        /// Chooses center, radii, stroke width and glyph size from the smaller screen side.
        /// Example: a 1080x2340 portrait screen gives minSize 1080, size 48, radius2 = 1080 - 96 =
        /// 984, r3 = 540, r2 = 492.
        /// </summary>
        protected virtual void SetDisplayInfo()
        {
            var metrics = Resources.DisplayMetrics;
            width = metrics.WidthPixels;
            height = metrics.HeightPixels;
            horizontal = width > height;
            var minSize = Math.Min(metrics.WidthPixels, metrics.HeightPixels);
            radius3 = minSize;

            if (horizontal)
            {
                // On wide screens the center is moved right past the half-height point, leaving
                // the rest of the width free beside the wheel.
                var delta = (float)metrics.WidthPixels / metrics.HeightPixels > 1.5f ? 0.05f : 0.02f;
                centerY = height / 2f;
                centerX = centerY * (1 + delta);
            }
            else
            {
                // On tall screens (ratio above 1.5) the wheel is pushed 10% lower than the
                // half-width point.
                var delta = (float)metrics.HeightPixels / metrics.WidthPixels > 1.5f ? 0.1f : 0.02f;
                centerX = width / 2f;
                centerY = centerX * (1 + delta);
            }

            // Stroke width and glyph size step up with the smaller screen side; incr and size
            // always share a value.
            if (minSize >= 2160)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 6;
                incr = size = 96;
            }
            else if (minSize >= 1600)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 4;
                incr = size = 72;
            }
            else if (minSize >= 1440)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 4;
                incr = size = 64;
            }
            else if (minSize >= 1080)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 3;
                incr = size = 48;
            }
            else if (minSize >= 800)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                incr = size = 36;
            }
            else if (minSize >= 720)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                incr = size = 32;
            }
            else if (minSize >= 600)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                incr = size = 28;
            }
            else if (minSize >= 540)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                incr = size = 24;
            }
            else if (minSize >= 480)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2f;
                incr = size = 22;
            }
            else
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 1.33333333f;
                if (minSize >= 320)
                {
                    incr = size = 16;
                }
                else
                {
                    incr = size = 12;
                }
            }

            textPaint.TextSize = textPaint2.TextSize = textPaint0.TextSize = textPaint02.TextSize = incr * 0.9f;
            textInterval = incr;
            radius2 = radius3 - 2 * incr;
            // The inner circle sits eight glyph steps plus 2% of the diameter inside the zodiac
            // band, leaving the ring where planets are laid out.
            radius1 = radius2 - incr * 8 - 0.02f * radius3;

            r3 = radius3 / 2;
            r2 = radius2 / 2;
            r1 = radius1 / 2;
            // r4 extends 2% past the outer rim; house cusp lines end there and the MC circle uses
            // r4 - r3 as its radius.
            r4 = r3 * 1.02f;
            var hinr = incr / 2;
            r5 = r3 - hinr;
            r6 = r3 + hinr;
            r7 = r3 + incr * 1.25f;
            // First-chart planets start just outside r1; the second chart's ring lies three steps
            // further out.
            orbita = r1 + hinr + 0.01f * radius3;
            orbita2 = orbita + 3 * incr;
            // Tick length is a fifth of the zodiac band width.
            strix = (r3 - r2) * 0.2f;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // The shaded band color is picked per draw so a dark-mode switch takes effect on the
            // next redraw.
            if (StaticAstroData.IsDarkMode)
            {
                ovalPaint.Color = Color.LightGray;
            }
            else
            {
                ovalPaint.Color = Color.ParseColor("#eeeeee");
            }

            // The band is drawn before DrawChart so circles, lines and glyphs paint over it.
            ShapeDrawable mDrawable = new ShapeDrawable(new OvalShape());
            mDrawable.Paint.Set(ovalPaint);
            mDrawable.SetBounds(Convert.ToInt32(centerX - radiusZod), Convert.ToInt32(centerY - radiusZod), Convert.ToInt32(centerX + radiusZod), Convert.ToInt32(centerY + radiusZod));
            mDrawable.Draw(canvas);
            DrawChart(canvas);
        }

        protected void DrawZodCircle(Canvas canvas)
        {
            // In dark mode the inner disc is filled with the app background before the circles,
            // covering the band color inside r2.
            if (StaticAstroData.IsDarkMode)
            {
                canvas.DrawCircle(centerX, centerY, r2, paintWhite);
            }
            canvas.DrawCircle(centerX, centerY, r1, paint);
            canvas.DrawCircle(centerX, centerY, r2, paint);
            canvas.DrawCircle(centerX, centerY, r3, paint);
        }

        protected virtual void DrawZodLines(Canvas canvas)
        {
            // Five ticks per sign at 5-degree steps; j starts at 1 and stops below 6 so the 0 and
            // 30 degree points, which carry sign lines, get no tick.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 1; j < 6; j++)
                {
                    var ang = i * 30 + j * 5 + asc;
                    DrawLineShtrixs(ang, canvas);
                }
            }
            for (int i = 0; i < 12; i++)
            {
                DrawLineZod(i * 30 + asc, canvas, false);
            }
        }

        protected virtual void DrawZodImages(Canvas canvas)
        {

            int size0  = (int)Round(size * 0.9f);
            foreach (var zod in Zodiac.zodiacs)
            {
                // Signs are placed at their mid-degree (start + 15). These placement helpers take
                // +angle while the line helpers take -angle, so asc is subtracted here and added
                // there to land in the same spot.
                DrawImgZod(zod.Angle + 15 - asc, zod, canvas, size0, radiusZod);
            }
        }

        protected void DrawTabletZodLines(Canvas canvas)
        {
            // Type 3 is the lunar-mansion layout: sign lines stop at r2 so they do not cut through
            // the mansion numbers.
            bool forNaksh = StaticAstroData.ZodCircleType == 3;
            for (int i = 0; i < 12; i++)
            {
                DrawLineZod((i * 30) + asc, canvas, forNaksh);
            }
            // Type 1 divides each sign into three 10-degree faces, with full lines at 10 and 20
            // and ticks at face midpoints.
            if (StaticAstroData.ZodCircleType == 1)
            {
                for (int i = 0; i < 12; i++)
                {
                    var start = (double)(i * 30);
                    DrawLinePhasTermLine(start + 10 + asc, canvas);
                    DrawLinePhasTermLine(start + 20 + asc, canvas);
                    DrawLineShtrixs(start + 5 + asc, canvas);
                    DrawLineShtrixs(start + 15 + asc, canvas);
                    DrawLineShtrixs(start + 25 + asc, canvas);
                }
            }
            else
            {
                for (int i = 0; i < 12; i++)
                {
                    for (int j = 1; j < 6; j++)
                    {
                        var ang = (double)(i * 30 + j * 5 + asc);
                        DrawLineShtrixs(ang, canvas);
                    }
                }
            }
            if (StaticAstroData.ZodCircleType == 2)
            {
                foreach (var kvp in Term.Terms)
                {
                    // Negating the sign index keeps term lines in the line helpers' -angle
                    // convention while the images use +30 * key.
                    var start = (int)kvp.Key * -30;
                    DrawLinePhasTermLine(start - kvp.Value.Degree1 + asc, canvas);
                    DrawLinePhasTermLine(start - kvp.Value.Degree2 + asc, canvas);
                    DrawLinePhasTermLine(start - kvp.Value.Degree3 + asc, canvas);
                    DrawLinePhasTermLine(start - kvp.Value.Degree4 + asc, canvas);
                }
            }

            if (StaticAstroData.ZodCircleType == 3)
            {
                // 27 mansions of 360/27 degrees each; a rounded float leaves the final boundary
                // slightly off 360, but it coincides with the 0-degree sign line.
                var deg = 13.33333333f;
                for (int i = 0; i < 27; i++)
                {
                    DrawLinePhasTermLine(deg * i + asc, canvas);
                }
            }
        }

        protected void DrawTabletZodImages(Canvas canvas)
        {
            int size0 = (int)Round(size * 0.9f);
            // With any division type the sign glyphs move outward to radiusZod2 so face, term or
            // mansion markers can sit at radiusZod.
            var rad = StaticAstroData.ZodCircleType > 0 ? radiusZod2 : radiusZod;
            foreach (var zod in Zodiac.zodiacs)
            {
                DrawImgZod(zod.Angle + 15 - asc, zod, canvas, size0, rad);
            }

            if (StaticAstroData.ZodCircleType == 1)
            {
                foreach (var zod in Zodiac.zodiacs)
                {
                    DrawImgPlanet(zod.Angle + 5 - asc, SkyInstance.DictInst[zod.Face1], canvas, size0);
                    DrawImgPlanet(zod.Angle + 15 - asc, SkyInstance.DictInst[zod.Face2], canvas, size0);
                    DrawImgPlanet(zod.Angle + 25 - asc, SkyInstance.DictInst[zod.Face3], canvas, size0);
                }
            }

            if (StaticAstroData.ZodCircleType == 2)
            {
                foreach (var kvp in Term.Terms)
                {
                    var start = 30 * (int)kvp.Key;
                    DrawImgPlanet(start + kvp.Value.DegreePlanet1 - asc, SkyInstance.DictInst[kvp.Value.Planet1], canvas, size0);
                    DrawImgPlanet(start + kvp.Value.DegreePlanet2 - asc, SkyInstance.DictInst[kvp.Value.Planet2], canvas, size0);
                    DrawImgPlanet(start + kvp.Value.DegreePlanet3 - asc, SkyInstance.DictInst[kvp.Value.Planet3], canvas, size0);
                    DrawImgPlanet(start + kvp.Value.DegreePlanet4 - asc, SkyInstance.DictInst[kvp.Value.Planet4], canvas, size0);
                    DrawImgPlanet(start + kvp.Value.DegreePlanet5 - asc, SkyInstance.DictInst[kvp.Value.Planet5], canvas, size0);
                }
            }

            if (StaticAstroData.ZodCircleType == 3)
            {
                var deg = 13.33333333f;
                var deg2 = deg / 2;
                for (int i = 1; i <= 27; i++)
                {
                    // Each mansion number sits at the middle of its span, e.g. mansion 1 at 6.67
                    // degrees.
                    DrawNumberInZod(i * deg - deg2 - asc, i, canvas);
                }
            }
        }

        /// <summary>
        /// Dibuja el gráfico completo: círculo zodiacal, líneas de casas, planetas y aspectos.
        /// </summary>
        /// <param name="canvas">El canvas en el que se dibuja el gráfico.</param>
        protected void DrawChart(Canvas canvas)
        {
            
            // ZodStartFrom 1..12 starts the wheel at a fixed sign boundary (1 gives 0, 2 gives 30
            // degrees); 0 uses the Ascendant; 13..24 use house cusp n-13. Larger values, or
            // missing cusps, keep the previous asc.
            if (StaticAstroData.ZodStartFrom < 13)
            {
                if (StaticAstroData.ZodStartFrom > 0)
                {
                    asc = (StaticAstroData.ZodStartFrom - 1) * 30;
                }
                else
                {
                    asc = hb.HousesGroup.Asc; 
                }
            }
            else
            {
                var n = StaticAstroData.ZodStartFrom - 13;
                if (n < 12 && hb.AllHoses != null)
                {
                    asc = hb.AllHoses[n];
                }
            }

            DrawZodCircle(canvas);
            DrawZodLines(canvas);

            bool ascMcLines1 = SettingsDataContext.Sdc["ShowAscMcLines"].ObjToBool();
            bool houseLines1 = SettingsDataContext.Sdc["ShowHouseLines"].ObjToBool();
            bool ascMcLines2 = SettingsDataContext.Sdc["ShowAscMcLines2"].ObjToBool();
            bool houseLines2 = SettingsDataContext.Sdc["ShowHouseLines2"].ObjToBool();

            // Drawing order sets layering: second-chart house lines go under the first chart's,
            // all lines come before planets, and house numbers go on top.
            bool dual = StaticAstroData.IsDualChart;
            if (dual)
            {
                DrawLineHouses2(canvas, ascMcLines2, houseLines2);
            }

            DrawLineHouses(canvas, ascMcLines1, houseLines1);

            if (dual)
            {
                // MovePlanets2 runs first and also clears points, so first-chart glyphs are laid
                // out without regard to second-chart positions.
                MovePlanets2(canvas);
            }
            MovePlanets(canvas);

            DrawZodImages(canvas);

            if (dual)
            {
                DrawValueHouses2(canvas, ascMcLines2, houseLines2);
            }

            DrawValueHouses(canvas, ascMcLines1, houseLines1);
        }

        /// <summary>
        /// Dibuja una línea del zodiaco en el ángulo especificado.
        /// </summary>
        /// <param name="angle">Ángulo en el que dibujar la línea.</param>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        protected void DrawLineZod(double angle, Canvas canvas, bool isNaksh)
        {
            // Negative angle plus zm sets the screen direction; at zero the line points along +x
            // from the center.
            double ang = -angle * toPi * zm;
            var cos = (float)Cos(ang);
            var sin = (float)Sin(ang);

            // Drawing mode follows zodLines; see the note where it is read.
            if (zodLines < 2)
            {
                float startX = centerX + zm * r2 * cos;
                float startY = centerY + zm * r2 * sin;
                float stopX = centerX + zm * r3 * cos;
                float stopY = centerY + zm * r3 * sin;

                if (zodLines > 0)
                {
                    float stopX2 = centerX + zm * r1 * cos;
                    float stopY2 = centerY + zm * r1 * sin;
                    canvas.DrawLine(startX, startY, stopX2, stopY2, paintGray);
                }

                if (!isNaksh)
                    canvas.DrawLine(startX, startY, stopX, stopY, paint);

            }
            else
            {
                float startX = centerX + zm * r1 * cos;
                float startY = centerY + zm * r1 * sin;
                float stopX,stopY;
                if (isNaksh)
                {
                    stopX = centerX + zm * r2 * cos;
                    stopY = centerY + zm * r2 * sin;
                } else
                {
                    stopX = centerX + zm * r3 * cos;
                    stopY = centerY + zm * r3 * sin;
                }
               
                canvas.DrawLine(startX,startY,stopX,stopY, paint);
            }





        }

        protected void DrawLinePhasTermLine(double angle, Canvas canvas)
        {
            double ang = -angle * toPi * zm;
            var cos = (float)Cos(ang);
            var sin = (float)Sin(ang);
            float startX, startY, stopX, stopY;
            startX = centerX + zm * r2 * cos;
            startY = centerY + zm * r2 * sin;
            stopX = centerX + zm * r3 * cos;
            stopY = centerY + zm * r3 * sin;
            canvas.DrawLine(startX, startY, stopX, stopY, paint);

        }

        /// <summary>
        /// Dibuja pequeñas líneas (shtrix) en el ángulo especificado.
        /// </summary>
        /// <param name="angle">Ángulo en el que dibujar las shtrix.</param>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        protected void DrawLineShtrixs(double angle, Canvas canvas)
        {
            double ang = -angle * toPi * zm;
            var cos = (float)Cos(ang);
            var sin = (float)Sin(ang);

            float startX = centerX + zm * (r2 + strix) * cos;
            float stopX = centerX + zm * r2 * cos;
            float startY = centerY + zm * (r2 + strix) * sin;
            float stopY = centerY + zm * r2 * sin;
            canvas.DrawLine(startX, startY, stopX, stopY, strixPaint);
        }

        protected void DrawStrix(double sin, double cos, float rad, Paint p, Canvas canvas)
        {
            float startX, stopX, startY, stopY;
            startX = (float)(centerX + zm * (rad + strix) * cos);
            stopX = (float)(centerX + zm * (rad - strix) * cos);
            startY = (float)(centerY + zm * (rad + strix) * sin);
            stopY = (float)(centerY + zm * (rad - strix) * sin);
            canvas.DrawLine(startX, startY, stopX, stopY, p);
        }

        /// <summary>
        /// Dibuja la imagen de un signo zodiacal en el ángulo especificado.
        /// </summary>
        /// <param name="angle">Ángulo donde se dibuja el signo.</param>
        /// <param name="zod">El signo zodiacal.</param>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        /// <param name="size">Tamaño de la imagen.</param>
        /// <param name="radZod">Radio de colocación del signo.</param>
        protected void DrawImgZod(double angle, Zodiac zod, Canvas canvas, int size, float radZod)
        {
            Bitmap image = zod.GetBitmap(size);
            double ang = angle * toPi * zm;
            var cos = (float)Cos(ang);
            var sin = (float)Sin(ang);

            float x = centerX + zm * radZod * cos - image.Width / 2;
            float y = centerY + zm *  radZod * sin - image.Height / 2;

            canvas.DrawBitmap(image, x, y, null);
        }

        /// <summary>
        /// Dibuja la imagen de un planeta en el ángulo especificado.
        /// </summary>
        /// <param name="angle">Ángulo donde se dibuja el planeta.</param>
        /// <param name="skyInst">Instancia del planeta.</param>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        /// <param name="size">Tamaño de la imagen.</param>
        protected void DrawImgPlanet(double angle, SkyInstance skyInst, Canvas canvas, int size)
        {
            Bitmap image = skyInst.GetBitmap3(size);
            double ang = angle * toPi * zm;
            var cos = (float)Cos(ang);
            var sin = (float)Sin(ang);

            float x = centerX + zm * radiusZod * cos - image.Width / 2;
            float y = centerY +zm *  radiusZod * sin - image.Height / 2;

            canvas.DrawBitmap(image, x, y, null);
        }

        protected void DrawNumberInZod(double angle, int n, Canvas canvas)
        {
            double ang = angle * toPi * zm;
            var cos = (float)Cos(ang);
            var sin = (float)Sin(ang);
            float x = centerX + zm * radiusZod * cos;
            float y = centerY + zm * radiusZod * sin;

            string naksh = n.ToString();          
            // Two-digit numbers are shifted by a full half text size, single digits by a quarter,
            // roughly centering them.
            canvas.DrawText(naksh, x - nakshPaint.TextSize / 2 / (3 - naksh.Length), y + size / 3f, nakshPaint);
        }

        /// <summary>
        /// Mueve y dibuja los planetas del primer conjunto (eph) en sus posiciones.
        /// </summary>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        protected virtual void MovePlanets(Canvas canvas)
        {
            points.Clear();
            foreach (var skyInst in SkyInstance.ListSkyInst)
            {
                if ((int)skyInst.SettingValue0 != 0 && StaticAstroData.IsUsePlanet(skyInst))
                {
                    Bitmap image = skyInst.GetBitmap(size);
                    var value = skyInst.Value;
                    // The angle has no minus sign here, matching the glyph helpers rather than the
                    // line helpers.
                    double ang2 = zm * (double)(value - asc) * toPi;
                    var cos = (float)Cos(ang2);
                    var sin = (float)Sin(ang2);

                    // Ticks mark the exact longitude on both the inner circle and the band edge,
                    // even when the glyph itself is pushed aside.
                    DrawStrix(sin, cos, r1, paint, canvas);
                    DrawStrix(sin, cos, r2, paint, canvas);

                    float x = centerX + zm * orbita * cos - image.Width / 2;
                    float y = centerY + zm * orbita * sin - image.Height / 2;
                   
                    float alwe = 0;
                    float alwe1 = 0;
                    var p = new Point2(x, y);

                    // Overlap resolution: push outward by the neighbour's shift plus incr,
                    // re-checking at most three times. Glyphs that still overlap after that are
                    // drawn anyway.
                    if (points.Count > 0)
                    {
                        alwe = CheckOrbitsPlanet(p, 0);
                        int c = 0;

                        while (alwe != alwe1)
                        {
                            c++;
                            p = new Point2(centerX +zm *  (orbita + alwe) * cos - image.Width / 2,
                                centerY + zm * (orbita + alwe) * sin - image.Height / 2);
                            alwe1 = alwe;
                            alwe = CheckOrbitsPlanet(p, alwe1);
                            if (c > 2)
                            {
                                break;
                            }
                        }
                    }
                    points.Add(new RadiusPoint(p, alwe));

                    canvas.DrawBitmap(image, p.X, p.Y, null);

                    var state = skyInst.PropertyFuncState(eph);
                    if (!string.IsNullOrEmpty(state))
                    {
                        // Up to two state characters are shown: the first at the glyph's bottom,
                        // the second half a size higher; longer strings show only their first two
                        // characters.
                        if (state.Length > 1)
                        {
                            canvas.DrawText(state[0].ToString(), p.X + 0.8f * size, p.Y + size, textPaintRr);
                            canvas.DrawText(state[1].ToString(), p.X + 0.8f * size, p.Y + size / 2f, textPaintRr);
                        }
                        else
                            canvas.DrawText(state, p.X + 0.8f * size, p.Y + size, textPaintRr);
                    }
                }
            }
            // Aspects are drawn after the first chart's glyphs; MovePlanets2 does not draw them.
            DrawAspects(canvas);
        }

        /// <summary>
        /// Mueve y dibuja los planetas del segundo conjunto (eph2) en sus posiciones.
        /// </summary>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        protected virtual void MovePlanets2(Canvas canvas)
        {           
            points.Clear();

            foreach (var skyInst in SkyInstance.ListSkyInst)
            {
                if ((int)skyInst.SettingValue1 != 0 && StaticAstroData.IsUsePlanet(skyInst))
                {
                    Bitmap image = skyInst.GetBitmap2(size);
                    var value = skyInst.Value2;
                    double p = zm * (double)(value - asc) * toPi;
                    var cos = (float)Cos(p);
                    var sin = (float)Sin(p);

                    DrawStrix(sin, cos, r1, paint2, canvas);
                    DrawStrix(sin, cos, r2, paint2, canvas);

                    float x = centerX + zm * orbita2 * cos - image.Width / 2;
                    float y = centerY + zm * orbita2 * sin - image.Height / 2;

                    float alwe = 0;
                    float alwe1 = 0;
                    Point2 point = new Point2(x, y);

                    if (points.Count > 0)
                    {
                        alwe = CheckOrbitsPlanet(point, 0);
                        int c = 0;

                        while (alwe != alwe1)
                        {
                            c++;
                            // Second-chart glyphs are pushed inward (orbita2 - alwe), unlike the
                            // first chart's outward shift.
                            point = new Point2(centerX + zm * (orbita2 - alwe) * cos - image.Width / 2,
                                centerY + zm * (orbita2 - alwe) * sin - image.Height / 2);
                            alwe1 = alwe;
                            alwe = CheckOrbitsPlanet(point, alwe1);
                            if (c > 2)
                            {
                                break;
                            }
                        }
                    }
                    points.Add(new RadiusPoint(point, alwe));

                    canvas.DrawBitmap(image, point.X, point.Y, null);

                    var state = skyInst.PropertyFuncState(eph2);
                    if (!string.IsNullOrEmpty(state))
                    {
                        if (state.Length > 1)
                        {
                            canvas.DrawText(state[0].ToString(), point.X + 0.8f * size, point.Y + size, textPaintRr2);
                            canvas.DrawText(state[1].ToString(), point.X + 0.8f * size, point.Y + size / 2f, textPaintRr2);
                        }
                        else
                            canvas.DrawText(state, point.X + 0.8f * size, point.Y + size, textPaintRr2);
                    }
                }
            }
        }

        /// <summary>
        /// Verifica si un punto está dentro de los límites de los planetas en órbita.
        /// </summary>
        /// <param name="p">Punto a verificar.</param>
        /// <param name="pl">Desplazamiento inicial del planeta.</param>
        /// <returns>Devuelve el valor máximo de desplazamiento.</returns>
        protected float CheckOrbitsPlanet(Point2 p, float pl)
        {
            // Returns the largest needed outward shift: for each stored glyph close in both x and
            // y whose shift is not below the current one, it moves one incr past that glyph.
            // Example: a neighbour at shift 0 with incr 48 yields 48. The result never grows once
            // it reaches maxIncr.
            var alwe = pl;
            List<RadiusPoint>.Enumerator enumer = points.GetEnumerator();
            while (enumer.MoveNext())
            {
                RadiusPoint rp = enumer.Current;
                Point2 rp2 = rp.PointPlus;
                if (Abs(p.X - rp2.X) < dx && Abs(p.Y - rp2.Y) < dy && alwe <= rp.Plus && alwe < maxIncr)
                {
                    alwe = rp.Plus + incr;
                }
            }

            return alwe;
        }

        /// <summary>
        /// Dibuja los aspectos entre planetas.
        /// </summary>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        protected void DrawAspects(Canvas canvas)
        {
            // Between-chart aspects draw in full mode only when that setting is 2 and two charts
            // are shown; the second list is always drawn with false.
            var fullforBetween = Aspect.AspectsBetween == 2 && StaticAstroData.IsDualChart;

            foreach (var aspectInfo in StaticAstroData.ListAspectInfo)
            {
                // Active value 3 turns an aspect's drawing off.
                if (aspectInfo.AspectPart.AspectWork.Active != 3 && aspectInfo.IsUseDraw)
                {
                    aspectInfo.AspectPart.AspectWork.DrawAspect(canvas, aspectInfo, asc, centerX, centerY, r1, fullforBetween);
                }
            }

            foreach (var aspectInfo in StaticAstroData.ListAspectInfo2)
            {
                if (aspectInfo.AspectPart.AspectWork.Active != 3 && aspectInfo.IsUseDraw)
                {
                    aspectInfo.AspectPart.AspectWork.DrawAspect(canvas, aspectInfo, asc, centerX, centerY, r1, false);
                }
            }
        }

        /// <summary>
        /// Dibuja las casas astrológicas.
        /// </summary>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        protected void DrawHouses(Canvas canvas)
        {
            bool ascMcLines1 = SettingsDataContext.Sdc["ShowAscMcLines"].ObjToBool();

            if (ascMcLines1)
            {
                DrawHouseAsc(asc - hb.HousesGroup.Asc, 1.5f, canvas, housePaint);
                DrawHouseMc(asc - hb.HousesGroup.Mc, 1.5f, canvas, housePaint);
            }

            Paint paintHouseVal = StaticAstroData.IsDarkMode ? textPaint0 : textPaint;

            if (SettingsDataContext.Sdc["ShowHouseLines"].ObjToBool())
            {
                for (int i = 0; i < 12; i++)
                {
                    DrawHouseLine(asc - hb.AllHoses[i], 1, canvas, housePaint);
                }

                DrawHouseInfo(canvas, hb, r6, housePaint, paintHouseVal);

                if (!hb.IsAscIsOne && ascMcLines1)
                {
                    DrawHouseNumberValue(hb.HousesGroup.Asc, canvas, r6, paintHouseVal, "As  ");
                }
                if (!hb.IsMcIsTen && ascMcLines1)
                {
                    DrawHouseNumberValue(hb.HousesGroup.Mc, canvas, r6, paintHouseVal, "Mc  ");
                }
            }
            else if (ascMcLines1)
            {
                DrawHouseNumberValue(hb.HousesGroup.Asc, canvas, r6, paintHouseVal, "As  ");
                DrawHouseNumberValue(hb.HousesGroup.Mc, canvas, r6, paintHouseVal, "Mc  ");
            }

        }

        /// <summary>
        /// Dibuja las casas del segundo conjunto.
        /// </summary>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        protected void DrawHouses2(Canvas canvas)
        {
            bool ascMcLines2 = SettingsDataContext.Sdc["ShowAscMcLines2"].ObjToBool();

            if (ascMcLines2)
            {
                DrawHouseAsc(asc - hb2.HousesGroup.Asc, 1.5f, canvas, housePaint2);
                DrawHouseMc(asc - hb2.HousesGroup.Mc, 1.5f, canvas, housePaint2);
            }

            Paint paintHouseVal = StaticAstroData.IsDarkMode ? textPaint02 : textPaint2;

            if (SettingsDataContext.Sdc["ShowHouseLines2"].ObjToBool())
            {
                for (int i = 0; i < 12; i++)
                {
                    DrawHouseLine(asc - hb2.AllHoses[i], 1, canvas, housePaint2);
                }

                DrawHouseInfo(canvas, hb2, r7, housePaint2, paintHouseVal);

                if (!hb2.IsAscIsOne && ascMcLines2)
                {
                    DrawHouseNumberValue(hb2.HousesGroup.Asc, canvas, r7, paintHouseVal, "As  ");
                }

                if (!hb2.IsMcIsTen && ascMcLines2)
                {
                    DrawHouseNumberValue(hb2.HousesGroup.Mc, canvas, r7, paintHouseVal, "Mc  ");
                }
            }
            else if (ascMcLines2)
            {
                DrawHouseNumberValue(hb2.HousesGroup.Asc, canvas, r7, paintHouseVal, "As  ");
                DrawHouseNumberValue(hb2.HousesGroup.Mc, canvas, r7, paintHouseVal, "Mc  ");
            }
        }

        protected void DrawLineHouses(Canvas canvas, bool showAscMc, bool showHouses)
        {
            if (showAscMc)
            {
                DrawHouseAsc(asc - hb.HousesGroup.Asc, 1.5f, canvas, housePaint);
                DrawHouseMc(asc - hb.HousesGroup.Mc, 1.5f, canvas, housePaint);
            }
            if (showHouses)
            {
                for (int i = 0; i < 12; i++)
                {
                    DrawHouseLine(asc - hb.AllHoses[i], 1, canvas, housePaint);
                }
            }
        }

        protected void DrawValueHouses(Canvas canvas, bool showAscMc, bool showHouses)
        {
            Paint paintHouseVal = StaticAstroData.IsDarkMode ? textPaint0 : textPaint;
            if (showHouses)
            {
                DrawHouseInfo(canvas, hb, r6, housePaint, paintHouseVal);

                if (!hb.IsAscIsOne && showAscMc)
                {
                    DrawHouseNumberValue(hb.HousesGroup.Asc, canvas, r6, paintHouseVal, "As  ");
                }
                if (!hb.IsMcIsTen && showAscMc)
                {
                    DrawHouseNumberValue(hb.HousesGroup.Mc, canvas, r6, paintHouseVal, "Mc  ");
                }
            }
            else if (showAscMc)
            {
                DrawHouseNumberValue(hb.HousesGroup.Asc, canvas, r6, paintHouseVal, "As  ");
                DrawHouseNumberValue(hb.HousesGroup.Mc, canvas, r6, paintHouseVal, "Mc  ");
            }
        }

        protected void DrawLineHouses2(Canvas canvas, bool showAscMc, bool showHouses)
        {
            if (showAscMc)
            {
                DrawHouseAsc(asc - hb2.HousesGroup.Asc, 1.5f, canvas, housePaint2);
                DrawHouseMc(asc - hb2.HousesGroup.Mc, 1.5f, canvas, housePaint2);
            }
            if (showHouses)
            {
                for (int i = 0; i < 12; i++)
                {
                    DrawHouseLine(asc - hb2.AllHoses[i], 1, canvas, housePaint2);
                }
            }
        }

        protected void DrawValueHouses2(Canvas canvas, bool showAscMc, bool showHouses)
        {
            Paint paintHouseVal = StaticAstroData.IsDarkMode ? textPaint02 : textPaint2;

            if (showHouses)
            {
                DrawHouseInfo(canvas, hb2, r7, housePaint2, paintHouseVal);

                if (!hb2.IsAscIsOne && showAscMc)
                {
                    DrawHouseNumberValue(hb2.HousesGroup.Asc, canvas, r7, paintHouseVal, "As  ");
                }
                if (!hb2.IsMcIsTen && showAscMc)
                {
                    DrawHouseNumberValue(hb2.HousesGroup.Mc, canvas, r7, paintHouseVal, "Mc  ");
                }
            }
            else if (showAscMc)
            {
                DrawHouseNumberValue(hb2.HousesGroup.Asc, canvas, r7, paintHouseVal, "As  ");
                DrawHouseNumberValue(hb2.HousesGroup.Mc, canvas, r7, paintHouseVal, "Mc  ");
            }
        }

        /// <summary>
        /// Dibuja información sobre las casas astrológicas.
        /// </summary>
        protected virtual void DrawHouseInfo(Canvas canvas, HomesBase houses, float r, Paint paintBright, Paint paintDark)
        {
            for (int i = 0; i < 12; i++)
            {
                var hbeg = houses.AllHoses[i];
                // The last house ends at house 1's cusp, closing the circle.
                var hend = i == 11 ? houses.AllHoses[0] : houses.AllHoses[i + 1];
                DrawHouseNumber(hbeg, hend, i + 1, canvas, r, paintBright);
            }
        }

        protected virtual void DrawHouseNumberValue(double angle, Canvas canvas, float radius, Paint hp, string header)
        { }

        private void DrawHouseNumber(double angle1, double angle2, int number, Canvas canvas, float radius, Paint hp)
        {
            // The midpoint across the 0/360 seam: cusps 350 and 20 give 350 + (20-350+360)/2 =
            // 365, which is the same as 5 degrees.
            var angle = angle1 < angle2 ? (angle1 + angle2) / 2 : angle1 + ((angle2 - angle1) + 360) / 2;
            
                var ang = zm * (double)(angle - asc) * toPi;
            var x = (float)(centerX + zm *  radius * Cos(ang) - hp.TextSize / 2);
            var y = (float)(centerY + zm * radius * Sin(ang) + hp.TextSize / 3f);

            // Labels are clamped so they stay on screen: to the wheel's doubled center along the
            // long side and to the screen edge along the short side.
            if (horizontal)
            {
                if (y < hp.TextSize)
                {
                    y = hp.TextSize;
                }
                else if (y > height)
                {
                    y = height;
                }

                if (x < 0)
                {
                    x = 0;
                }
                else if (x >2 * centerX - hp.TextSize)
                {
                    x = 2 * centerX - hp.TextSize;
                }
            }
            else
            {
                if (x < 0)
                {
                    x = 0;
                }
                else if (x > width - hp.TextSize)
                {
                    x = width - hp.TextSize;
                }

                if (y < hp.TextSize)
                {
                    y = hp.TextSize;
                }
                else if (y > 2 * centerY)
                {
                    y = 2 * centerY;
                }
            }

            canvas.DrawText(number.ToString(), x, y, hp);
        }


        /// <summary>
        /// Dibuja una línea de casa astrológica.
        /// </summary>
        /// <param name="angle">Ángulo de la línea.</param>
        /// <param name="thickness">Grosor de la línea.</param>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        /// <param name="hp">Objeto Paint para dibujar la línea.</param>
        protected void DrawHouseLine(double angle, float thickness, Canvas canvas, Paint hp)
        {
            // Changes the shared paint's width, so the last caller's thickness stays on hp for
            // later drawing.
            hp.StrokeWidth = paint.StrokeWidth * thickness;
            double ang = -angle * toPi * zm;
            var x1 = (float)(centerX + zm * r1 * Cos(ang));
            var x2 = (float)(centerX + zm * r4 * Cos(ang));
            var y1 = (float)(centerY + zm * r1 * Sin(ang));
            var y2 = (float)(centerY + zm * r4 * Sin(ang));
            canvas.DrawLine(x1, y1, x2, y2, hp);
        }

        /// <summary>
        /// Dibuja la línea del Ascendente (As).
        /// </summary>
        /// <param name="angle">Ángulo del Ascendente.</param>
        /// <param name="thickness">Grosor de la línea.</param>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        /// <param name="hp">Objeto Paint para dibujar la línea.</param>
        protected void DrawHouseAsc(double angle, float thickness, Canvas canvas, Paint hp)
        {
            hp.StrokeWidth = paint.StrokeWidth * thickness;
            double ang = -angle * toPi * zm;
            var sin = (float)Sin(ang);
            var cos = (float)Cos(ang);
            var x1 = centerX + zm * r1 * cos;
            var x2 = centerX + zm * r3 * cos;
            var y1 = centerY + zm * r1 * sin;
            var y2 = centerY + zm * r3 * sin;
            canvas.DrawLine(x1, y1, x2, y2, hp);

            // A second line at +180 degrees draws the opposite axis point (Descendant) through the
            // center ring.
            double ang2 = (-angle + 180) * toPi * zm;
            var sin2 = (float)Sin(ang2);
            var cos2 = (float)Cos(ang2);
            var x1_ = centerX + zm * r1 * cos2;
            var x2_ = centerX + zm * r3 * cos2;
            var y1_ = centerY + zm * r1 * sin2;
            var y2_ = centerY + zm * r3 * sin2;
            canvas.DrawLine(x1_, y1_, x2_, y2_, hp);

            // Two short strokes from the rim to r5 at 1.5 degrees either side form the arrowhead
            // on the Ascendant.
            double ang3 = -(angle + 1.5) * toPi * zm;
            double ang4 = -(angle - 1.5) * toPi * zm;
            var x3 = (float)(centerX + zm * r5 * Cos(ang3));
            var x4 = (float)(centerX + zm * r5 * Cos(ang4));
            var y3 = (float)(centerY + zm *  r5 * Sin(ang3));
            var y4 = (float)(centerY + zm * r5 * Sin(ang4));

            canvas.DrawLine(x2, y2, x3, y3, hp);
            canvas.DrawLine(x2, y2, x4, y4, hp);
        }

        /// <summary>
        /// Dibuja la línea de la Cúspide Media (Mc).
        /// </summary>
        /// <param name="angle">Ángulo de la Cúspide Media.</param>
        /// <param name="thickness">Grosor de la línea.</param>
        /// <param name="canvas">El canvas en el que se dibuja.</param>
        /// <param name="hp">Objeto Paint para dibujar la línea.</param>
        protected void DrawHouseMc(double angle, float thickness, Canvas canvas, Paint hp)
        {
            hp.StrokeWidth = paint.StrokeWidth * thickness;
            double ang = -angle * toPi * zm;
            var sin = (float)Sin(ang);
            var cos = (float)Cos(ang);
            var x1 = centerX + zm * r1 * cos;
            var x2 = centerX + zm * r3 * cos;
            var y1 = centerY + zm * r1 * sin;
            var y2 = centerY + zm * r3 * sin;
            canvas.DrawLine(x1, y1, x2, y2, hp);

            double ang2 = (-angle + 180) * toPi * zm;
            var sin2 = (float)Sin(ang2);
            var cos2 = (float)Cos(ang2);
            var x1_ = centerX + zm * r1 * cos2;
            var x2_ = centerX + zm * r3 * cos2;
            var y1_ = centerY + zm * r1 * sin2;
            var y2_ = centerY + zm * r3 * sin2;
            canvas.DrawLine(x1_, y1_, x2_, y2_, hp);

            var x = centerX + zm * r3 * cos;
            var y = centerY + zm * r3 * sin;
            // Small circle on the rim at the MC point, with radius equal to 2% of r3.
            canvas.DrawCircle(x, y, r4 - r3, hp);
        }

    }
}
