/*
 * Lays out and draws a zodiac chart for tablet screens by overriding hooks of ZodiacCircleView.
 * SetDisplayInfo runs first: it chooses a size tier from the shorter screen side and orientation,
 * then derives the ring radii, orbits and text sizes the other overrides read. DrawHouseInfo sends
 * each house cusp to DrawHouseNumberValue, which keeps labels inside the screen edges. MovePlanets
 * and MovePlanets2 place two sets of bodies on inner and outer orbits, using the shared points
 * list to push overlapping symbols apart.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using System;

namespace AstrologicalChartsFree
{
    public class ZodiacCircleTabletView : ZodiacCircleView
    {
        /// <summary>
        /// Set to twice centerX minus incr; house labels that would start beyond it are pinned near
        /// it.
        /// </summary>
        private float endXhouse;
        /// <summary>
        /// incr halved and divided by three. They are offsets for symbols, degree text and label
        /// lines, and are valid only after SetDisplayInfo.
        /// </summary>
        private float d2Incr, d3Incr;

        public ZodiacCircleTabletView(Context context) : base(context) { }

        public ZodiacCircleTabletView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ZodiacCircleTabletView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        /// <summary>
        /// There is no DegreeSize switch here. Every tier keeps incr at 1.5 times size, and the
        /// smallest tier, size 15 and incr 22.5, is the floor for any small screen. Each tier also
        /// writes the stroke width into the static StaticAstroData.Thickness.
        /// </summary>
        protected override void SetDisplayInfo()
        {
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            width = displayMetrics.WidthPixels;
            height = displayMetrics.HeightPixels;
            horizontal = width > height;
            int pix = Math.Min(displayMetrics.WidthPixels, displayMetrics.HeightPixels);
            if (horizontal)
            {
                centerY = height / 2f;
                centerX = centerY * 1.02f;
                // Landscape floors are strict and set at 0.9 of the portrait ones, so landscape
                // reaches a larger tier sooner. pix 1100 gets size 36 and incr 54 here, but only
                // 32 and 48 in portrait.
                if (pix > 1944)
                {
                    //3840 x 2160
                    paint.StrokeWidth = StaticAstroData.Thickness = 4;
                    size = 64;
                    incr = 96;
                }
                else if (pix > 1440)
                {
                    //2560 x 1600 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    size = 48;
                    incr = 72;
                }
                else if (pix > 1296)
                {
                    //2560x1440
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    incr = 66;
                    size = 44;
                }
                else if (pix > 1080)
                {
                    //2160x1200
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.5f;
                    size = 36;
                    incr = 54;
                }
                else if (pix > 972)
                {
                    //1920x1200
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 32;
                    incr = 48;
                }
                else if (pix > 720)
                {
                    //1280x800 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 24;
                    incr = 36;
                }
                else if (pix > 648)
                {
                    //1280 x 720 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 22;
                    incr = 33;
                }
                else if (pix > 540)
                {
                    //1024 x 600 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.75f;
                    incr = 27;
                    size = 18;
                }
                else
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 22.5f;
                    size = 15;
                }
            }
            else
            {
                centerX = width / 2f;
                centerY = centerX * 1.02f;
                // A portrait 800x1280 screen has pix 800 and takes this table's 800 tier: size 24,
                // incr 36, stroke 2, with centerX 400 and centerY 408.
                if (pix >= 2160)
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
                else if (pix >= 600)
                {
                    //1024 x 600 tested
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.75f;
                    incr = 27;
                    size = 18;
                }
                else
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 22.5f;
                    size = 15;
                }
            }
            // Continuing that case, endXhouse is 800 - 36 = 764, and radius3 is 800 - 64.8 =
            // 735.2.
            endXhouse = centerX * 2 - incr;
            radius3 = pix - 2 * incr * 0.9f;
            textPaint0.TextSize = textPaint02.TextSize = textPaint.TextSize = textPaint2.TextSize = size * 0.6f;

            textInterval = 2 * size / 3f;
            // radius2 is 735.2 - 48 = 687.2, and radius1 is 687.2 - 288 - 32 = 367.2. Halved, that
            // gives r3 367.6, r2 343.6 and r1 183.6.
            radius2 = radius3 - 2 * size;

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

            // orbita = 183.6 + 18 + 8 = 209.6 and orbita2 = 343.6 - 18 - 8 = 317.6. strix is
            // (367.6 - 343.6) * 0.2 = 4.8.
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
        /// The loop reads twelve entries from both houses.AllHoses and
        /// HouseSetting.ListHouseSettings, so each must hold at least that many. paintBright is not
        /// passed on.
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
        /// Measures the cusp from asc, multiplies by zm, passes it through
        /// StaticAstroData.ToAngle360 and scales by toPi. It then labels the point at the given
        /// radius with a degree value and the header.
        /// </summary>
        protected override void DrawHouseNumberValue(double angle, Canvas canvas, float radius, Paint hp, string header)
        {
            double a = StaticAstroData.ToAngle360(zm * (angle - asc)) * toPi;
            int length = header.Length;
            // A header containing X or V counts one character longer: 'IV' counts as 3, so with
            // incr 36 the name shifts left by 3 * 36 / 20 = 5.4.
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

            // The degree text starts half incr left of the point and a third of incr below it.
            float x1 = x0 - d2Incr;
            float y1 = y0 + d3Incr;
            bool isTooZero = x1 < 0;
            bool isTooMax = x1 > endXhouse;
            // Past either edge, the start x is pinned to incr / 4 or to endXhouse + incr / 4. With
            // incr 36 and endXhouse 764, an x1 of 772 becomes 773. The degree and minute are then
            // drawn on separate lines, with the header at the same x.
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
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(angle), x1, y1, hp);
                canvas.DrawText(header, x, y, hp);
            }
        }

        /// <summary>
        /// Draws the first set on orbita, with ticks at r1 and r2 for each body. Clearing points
        /// first keeps overlap checks within this pass. DrawAspects runs only after every body is
        /// placed.
        /// </summary>
        protected override void MovePlanets(Canvas canvas)
        {
            points.Clear();
            foreach (SkyInstance info in SkyInstance.ListSkyInst)
            {
                // A body is drawn only when SettingValue0 is not NoUse and
                // StaticAstroData.IsUsePlanet accepts it.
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
                // Overlap handling starts from the second drawn body. CheckOrbitsPlanet's offset
                // pushes the body outward along its own angle, and it is rechecked at most three
                // times, so it can stop before delta settles.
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
                // The body's final position joins points, so every later body is checked against
                // it.
                points.Add(new RadiusPoint(p, delta));

                // The symbol's top-left corner is a third of incr left and half incr above the
                // point; the degree text goes half incr left and below.
                canvas.DrawBitmap(image, p.X - d3Incr, p.Y - d2Incr, null);
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(value), p.X - d2Incr, p.Y + d2Incr, textPaint);
                string res = info.PropertyFuncState(eph);
                // Only the first two characters of a longer state string are drawn: the first
                // below and the second above, 0.3 incr right of the point. A single character goes
                // below.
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
        /// Second-set counterpart of MovePlanets, reading SettingValue1, Value2, GetBitmap2 and
        /// eph2 and drawing with paint2, textPaint2 and textPaintRr2. It starts from an empty
        /// points list and draws no aspects.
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
                        // For this set the offset is subtracted, moving an overlapping body inward
                        // from orbita2.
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
