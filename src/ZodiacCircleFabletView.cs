/*
 * Lays out and draws a zodiac chart on large screens by overriding hooks of ZodiacCircleView.
 * SetDisplayInfo must run before any drawing. It picks a size tier from the shorter screen side
 * and fills the inherited radii, paints and orbits, plus endXhouse, d2Incr and d3Incr.
 * DrawHouseInfo passes each of the twelve cusps to DrawHouseNumberValue. MovePlanets and
 * MovePlanets2 place two sets of bodies on an inner and an outer orbit, using the inherited points
 * list to push overlapping symbols apart.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using System;

namespace AstrologicalChartsFree
{
    public class ZodiacCircleFabletView : ZodiacCircleView
    {
        /// <summary>
        /// Right-hand limit for house labels: twice centerX minus incr. DrawHouseNumberValue pins
        /// labels that would start past it.
        /// </summary>
        private float endXhouse;
        /// <summary>
        /// Half and a third of incr, used as symbol and label offsets; they stay zero until
        /// SetDisplayInfo runs.
        /// </summary>
        private float d2Incr, d3Incr;

        public ZodiacCircleFabletView(Context context) : base(context) { }

        public ZodiacCircleFabletView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ZodiacCircleFabletView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        /// <summary>
        /// pix is the shorter side, so the chart fits the smaller axis. In every tier incr is 1.5
        /// times size, and the tiers used when StaticAstroData.DegreeSize exceeds 1 give sizes 1.25
        /// times larger. The stroke width is also written to the static StaticAstroData.Thickness,
        /// so that value follows the last layout computed.
        /// </summary>
        protected override void SetDisplayInfo()
        {
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            width = displayMetrics.WidthPixels;
            height = displayMetrics.HeightPixels;
            // A square screen counts as portrait.
            horizontal = width > height;
            int pix = System.Math.Min(displayMetrics.WidthPixels, displayMetrics.HeightPixels);
            if (horizontal)
            {
                centerY = height / 2f;
                // For a 1920x1200 landscape screen, centerY is 600 and centerX 612.
                centerX = centerY * 1.02f;
            }
            else
            {
                centerX = width / 2f;
                centerY = centerX * 1.02f;
            }
            if (StaticAstroData.DegreeSize > 1)
            {
                // Tiers are tested from the largest floor down, so pix takes the first one it
                // reaches; pix 1100 here gets size 40 and incr 60.
                if (pix >= 2160)
                {
                    //3840 x 2160
                    paint.StrokeWidth = StaticAstroData.Thickness = 4;
                    size = 80;
                    incr = 120f;
                }
                else if (pix >= 1600)
                {
                    //2560 x 1600 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    size = 60;
                    incr = 90;
                }
                else if (pix >= 1440)
                {
                    //2560x1440
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    incr = 81;
                    size = 54;
                }
                else if (pix >= 1200)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.5f;
                    incr = 67.5f;
                    size = 45;
                }
                else if (pix >= 1080)
                {
                    //1920x1200 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 40;
                    incr = 60;
                }
                else if (pix >= 800)
                {
                    //1280x800 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 30;
                    incr = 45;
                }
                else if (pix >= 720)
                {
                    //1280 x 720 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 27;
                    incr = 40.5f;
                }
                else if (pix >= 540)
                {
                    //1024 x 600 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 30;
                    size = 20;
                }
                else if (pix >= 480)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 27;
                    size = 18;
                }
                else
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1;
                    incr = 18;
                    size = 12;
                }
            }
            else if (pix >= 2160)
            {
                //3840 x 2160
                paint.StrokeWidth = StaticAstroData.Thickness = 4;
                size = 64;
                incr = 96;
            }
            else if (pix >= 1600)
            {
                //2560 x 1600 tested
                paint.StrokeWidth = StaticAstroData.Thickness = 3;
                size = 48;
                incr = 72;
            }
            else if (pix >= 1440)
            {
                //2560x1440
                paint.StrokeWidth = StaticAstroData.Thickness = 3;
                incr = 66;
                size = 44;
            }
            else if (pix >= 1200)
            {
                //2160x1200
                paint.StrokeWidth = StaticAstroData.Thickness = 2.5f;
                size = 36;
                incr = 54;
            }
            else if (pix >= 1080)
            {
                //1920x1200
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                size = 32;
                incr = 48;
            }
            else if (pix >= 800)
            {
                //1280x800 tested
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                size = 24;
                incr = 36;
            }
            else if (pix >= 720)
            {
                //1280 x 720 tested
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                size = 22;
                incr = 33;
            }
            else if (pix >= 540)
            {
                //1024 x 600 tested
                paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                incr = 24;
                size = 16;
            }
            else if (pix >= 480)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                incr = 22.5f;
                size = 15;
            }
            else
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 1;
                incr = 15;
                size = 10;
            }
            // endXhouse is 1224 - 54 = 1170, and radius3 is 1200 - 97.2 = 1102.8.
            endXhouse = centerX * 2 - incr;
            radius3 = pix - 2 * incr * 0.9f;
            // Text size is 0.6 of size: 21.6 here.
            textPaint0.TextSize = textPaint02.TextSize = textPaint.TextSize = textPaint2.TextSize = size * 0.6f;

            textInterval = 2 * size / 3f;
            radius2 = radius3 - 2 * size;

            // radius2 is 1102.8 - 72 = 1030.8, and radius1 is 1030.8 - 432 - 48 = 550.8. Halved,
            // that gives r1 275.4, r2 515.4 and r3 551.4.
            radius1 = radius2 - incr * 8f - 0.04f * pix;
            r3 = radius3 / 2;
            r2 = radius2 / 2;
            r1 = radius1 / 2;
            r4 = r3 * 1.02f;
            r5 = r3 - size / 2f;
            r6 = r3 + incr * 0.6f;
            r7 = r2 + incr * 0.6f;
            d2Incr = incr / 2;
            d3Incr = incr / 3;

            // orbita lies half incr plus 1% of pix outside r1: 275.4 + 27 + 12 = 314.4. orbita2
            // lies as far inside r2: 476.4. strix is a fifth of r3 - r2: 7.2.
            orbita = r1 + d2Incr + 0.01f * pix;
            orbita2 = r2 - d2Incr - 0.01f * pix;
            strix = (r3 - r2) * 0.2f;
        }

        protected override void DrawZodLines(Canvas canvas)
        {
            DrawTabletZodLines(canvas);
        }

        protected override void DrawZodImages(Canvas canvas)
        {
            DrawTabletZodImages(canvas);
        }

        /// <summary>
        /// Both houses.AllHoses and HouseSetting.ListHouseSettings need at least twelve entries, or
        /// the indexing throws. Each label uses paintDark at radius r.
        /// </summary>
        protected override void DrawHouseInfo(Canvas canvas, HomesBase houses, float r, Paint paintBright, Paint paintDark)
        {
            for (int i = 0; i < 12; i++)
            {
                double angle = houses.AllHoses[i];
                HouseSetting setting = HouseSetting.ListHouseSettings[i];
                DrawHouseNumberValue(angle, canvas, r, paintDark, setting.HomeNameShort);
            }
        }

        /// <summary>
        /// The angle is measured from asc, multiplied by zm, passed through
        /// StaticAstroData.ToAngle360 and scaled by toPi. The result is used as radians for the
        /// point on the circle of the given radius.
        /// </summary>
        protected override void DrawHouseNumberValue(double angle, Canvas canvas, float radius, Paint hp, string header)
        {
            double a = StaticAstroData.ToAngle360(zm * (angle - asc)) * toPi;
            int length = header.Length;
            // A header containing X or V counts one character longer, which widens the left shift
            // of the name. For 'XII', length is 4, and with incr 54 delta is 4 * 54 / 20 = 10.8.
            if (header.IndexOf('X') > -1 || header.IndexOf('V') > -1)
            {
                length++;
            }
            float delta = (length * incr) / 20f;
            float cosa = (float)Math.Cos(a);
            float sina = (float)Math.Sin(a);
            float x0 = centerX + zm * radius * cosa;
            float y0 = centerY + zm * radius * sina;
            float x = x0 - delta;
            float y = y0;

            float x1 = x0 - d2Incr;
            float y1 = y0 + d3Incr;
            bool isTooZero = x1 < 0;
            bool isTooMax = x1 > endXhouse;
            // A degree label starting left of zero or past endXhouse is pinned to incr / 4, or to
            // endXhouse + incr / 4. It is then split into degree and minute lines a third of incr
            // apart, with the header at the same x. With incr 48, an x1 of -14 becomes 12.
            if (isTooZero || isTooMax)
            {
                if (isTooZero)
                {
                    x1 = incr / 4;
                }
                else
                {
                    x1 = endXhouse + incr / 4;
                }
                canvas.DrawText(StaticAstroData.ToDegreeShort(angle), x1, y1, hp);
                canvas.DrawText(StaticAstroData.ToMinute(angle), x1, y1 + d3Incr, hp);
                canvas.DrawText(header, x1, y, hp);
            }
            else
            {
                // Otherwise one degree-minute string is drawn, and the name keeps its centring
                // shift.
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(angle), x1, y1, hp);
                canvas.DrawText(header, x, y, hp);
            }
        }

        /// <summary>
        /// Bodies of the first set get ticks at r1 and r2 and a symbol on orbita. points is cleared
        /// first so that each body is checked only against those placed in this pass. DrawAspects
        /// runs once, after all bodies are placed.
        /// </summary>
        protected override void MovePlanets(Canvas canvas)
        {
            points.Clear();
            foreach (SkyInstance info in SkyInstance.ListSkyInst)
            {
                // A body is skipped when SettingValue0 is NoUse or StaticAstroData.IsUsePlanet
                // rejects it; a skipped body adds nothing to points.
                if (info.SettingValue0 == UsingType.NoUse || !StaticAstroData.IsUsePlanet(info))
                {
                    continue;
                }
                Bitmap image = info.GetBitmap(size);
                float value = info.Value;

                double a = zm * (value - asc) * toPi;
                float cosa = (float)Math.Cos(a);
                float sina = (float)Math.Sin(a);
                DrawStrix(sina, cosa, r1, paint, canvas);
                DrawStrix(sina, cosa, r2, paint, canvas);
                float x = centerX + zm * orbita * cosa;
                float y = centerY + zm * orbita * sina;
                float delta = 0, lastDelta = 0;
                Point2 p = new(x, y);
                // The first placed body never moves. A later body is pushed outward to orbita +
                // delta along its own angle and rechecked until delta stops changing or three
                // moves are made.
                if (points.Count > 0)
                {
                    delta = CheckOrbitsPlanet(p, 0);
                    int count = 0;
                    while (delta != lastDelta)
                    {
                        count++;
                        p = new(centerX + zm * (orbita + delta) * cosa, centerY + zm * (orbita + delta) * sina);
                        lastDelta = delta;
                        delta = CheckOrbitsPlanet(p, lastDelta);
                        if (count > 2)
                        {
                            break;
                        }
                    }
                }
                // When the loop stops on its count, the stored delta is the latest returned value,
                // not the one used for p.
                points.Add(new RadiusPoint(p, delta));

                canvas.DrawBitmap(image, p.X - d3Incr, p.Y - d2Incr, null);
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(value), p.X - d2Incr, p.Y + d2Incr, textPaint);
                string res = info.PropertyFuncState(eph);
                // With two or more characters, only the first two are drawn: the first below and
                // the second above the centre line, right of the symbol.
                if (!string.IsNullOrEmpty(res))
                {
                    if (res.Length > 1)
                    {
                        canvas.DrawText(res[0].ToString(), p.X + 0.3f * incr, p.Y + incr / 6f, textPaintRr);
                        canvas.DrawText(res[1].ToString(), p.X + 0.3f * incr, p.Y - incr / 6f, textPaintRr);
                    }
                    else
                    {
                        canvas.DrawText(res, p.X + 0.3f * incr, p.Y + incr / 6f, textPaintRr);
                    }
                }
            }

            DrawAspects(canvas);
        }

        /// <summary>
        /// Mirrors MovePlanets for the second set, using SettingValue1, Value2, GetBitmap2, eph2
        /// and the paint2 family. points is cleared again, so these bodies are not checked against
        /// the first set, and no aspects are drawn.
        /// </summary>
        protected override void MovePlanets2(Canvas canvas)
        {
            points.Clear();
            foreach (SkyInstance info in SkyInstance.ListSkyInst)
            {
                if (info.SettingValue1 == UsingType.NoUse || !StaticAstroData.IsUsePlanet(info))
                {
                    continue;
                }
                Bitmap image = info.GetBitmap2(size);
                float value = info.Value2;

                double a = zm * (value - asc) * toPi;
                float cosa = (float)Math.Cos(a);
                float sina = (float)Math.Sin(a);
                DrawStrix(sina, cosa, r1, paint2, canvas);
                DrawStrix(sina, cosa, r2, paint2, canvas);
                float x = centerX + zm * orbita2 * cosa;
                float y = centerY + zm * orbita2 * sina;
                float delta = 0, lastDelta = 0;
                Point2 p = new(x, y);
                if (points.Count > 0)
                {
                    delta = CheckOrbitsPlanet(p, 0);
                    int count = 0;
                    while (delta != lastDelta)
                    {
                        count++;
                        // Subtracting delta pushes an overlapping body inward from orbita2.
                        p = new(centerX + zm * (orbita2 - delta) * cosa, centerY + zm * (orbita2 - delta) * sina);
                        lastDelta = delta;
                        delta = CheckOrbitsPlanet(p, lastDelta);
                        if (count > 2)
                        {
                            break;
                        }
                    }
                }
                points.Add(new RadiusPoint(p, delta));

                canvas.DrawBitmap(image, p.X - d3Incr, p.Y - d2Incr, null);
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(value), p.X - d2Incr, p.Y + d2Incr, textPaint2);
                string res = info.PropertyFuncState(eph2);
                if (!string.IsNullOrEmpty(res))
                {
                    if (res.Length > 1)
                    {
                        canvas.DrawText(res[0].ToString(), p.X + 0.3f * incr, p.Y + incr / 6f, textPaintRr2);
                        canvas.DrawText(res[1].ToString(), p.X + 0.3f * incr, p.Y - incr / 6f, textPaintRr2);
                    }
                    else
                    {
                        canvas.DrawText(res, p.X + 0.3f * incr, p.Y + incr / 6f, textPaintRr2);
                    }
                }
            }
        }
    }
}
