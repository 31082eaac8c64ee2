using Android.Graphics;
using System;
using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Antistionia
    /// </summary>
    public class AspectAntis : Aspect
    {
        public AspectAntis(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null, string symvol = null) : base(type, resName, angle, maxOrbis, dict, symvol) { }

        /// <summary>
        /// A point pair is antiscia when the two longitudes sit mirror-wise about Angle, so (Angle
        /// - angle1) + (Angle - angle2) is near 0 or near 360. Example with Angle 90: 80 and 100
        /// give 0; 85 and 96 give -1, whose absolute value 1 is the orb.
        /// </summary>
        public override AspectingParts IsAspecting(double angle1, double angle2, Planet pl1, Planet pl2)
        {
            var delta = GetDelta(pl1, pl2);

            var b = Math.Abs(Angle - angle1 + (Angle - angle2));
            // The sum is taken with Math.Abs, so b is never negative and the lower bound -delta
            // only matters as written. The second range catches a mirror that wraps past 0/360.
            if ((b >= -delta && b <= delta) || (b >= 360 - delta && b <= 360 + delta))
            {
                // The reported orb is the distance to the nearer of 0 and 360, so 359 with delta 3
                // reports 1, not 359.
                return new AspectingParts(true, b <= delta ? b : Math.Abs(b - 360), delta, this);
            }

            // Returns the shared not-aspecting value held by the base class.
            return aspectPart;
        }

        /// <summary>
        /// Start and end positions are ignored: the mirror test uses only the current longitudes.
        /// </summary>
        public override AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
        {
            return IsAspecting(angle1, angle2, pl1, pl2);
        }

        /// <summary>
        /// Same test as IsAspecting, only the allowed orb comes from GetDelta2.
        /// </summary>
        public override AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1, Planet pl2)
        {
            var delta = GetDelta2(pl1, pl2);

            var b = Math.Abs(Angle - angle1 + (Angle - angle2));
            if ((b >= -delta && b <= delta) || (b >= 360 - delta && b <= 360 + delta))
            {
                return new AspectingParts(true, b <= delta ? b : Math.Abs(b - 360), delta, this);
            }

            return aspectPart;
        }

        public override AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
        {
            return IsAspecting2(angle1, angle2, pl1, pl2);
        }

        /// <summary>
        /// Here the caller gives the orb, and DeltaMax is set to Angle rather than to the orb.
        /// </summary>
        public override AspectingParts IsAspectingStar(double angle1, double angle2, double orb)
        {
            var b = Math.Abs(Angle - angle1 + (Angle - angle2));
            if ((b >= -orb && b <= orb) || (b >= 360 - orb && b <= 360 + orb))
            {
                return new AspectingParts(true, b <= orb ? b : Math.Abs(b - 360), Angle, this);
            }
            return aspectPart;
        }

        public override AspectingParts IsAspectingStar(double angle1, double start1, double end1, double angle2, double orb)
        {
            return IsAspectingStar(angle1, angle2, orb);
        }

        /// <summary>
        /// Each pair holds the two longitudes at one of two moments. The mirror sum is found at
        /// both moments, and an exact antiscion lies between them when the sum changes sign.
        /// </summary>
        public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
        {
            var a = Angle - angle11 + (Angle - angle12);
            // A sum below -344 is one that has wrapped; adding 360 brings it back next to 0, so
            // -358 becomes 2.
            if (a < -344)
            {
                a += 360;
            }
            var b = Angle - angle21 + (Angle - angle22);
            if (b < -344)
            {
                b += 360;
            }

            // A sign change only counts while both sums are within 16 of zero, so a jump across
            // the wrap is not taken as a crossing.
            if (a >= 0 && a < 16 && b <= 0 && b > -16
                || b >= 0 && b < 16 && a <= 0 && a > -16)
            {
                // Part is the fraction of the interval at which the sum reaches zero. Example: a =
                // 3, b = -1 gives 3 / 4 = 0.75.
                return new AspectDelta(true, Math.Abs(a) / (Math.Abs(a) + Math.Abs(b)));
            }
            return aspectDelta;
        }

        /// <summary>
        /// Here the first point is fixed. Its mirror longitude is checked against the second point
        /// at two moments, angle21 and angle22.
        /// </summary>
        public override AspectDelta IsAspectingExactly(double angle1, double angle21, double angle22)
        {
            var a = StaticAstroData.ToDelta360(Angle - angle1);
            var ang = StaticAstroData.ToAngle360(Angle + a);
            var b = StaticAstroData.ToDelta360(ang - angle21);
            var c = StaticAstroData.ToDelta360(ang - angle22);

            // The mirror point lies between the two positions of the second point when the signed
            // differences have opposite signs.
            if ((b >= 0 && c < 0) || (b <= 0 && c > 0))
            {
                // A step of 61 degrees or more between the two moments is not treated as a
                // crossing. This also keeps b - c away from zero.
                if (Math.Abs(b - c) < 61)
                {
                    return new AspectDelta(true, Math.Abs(b) / Math.Abs(b-c));
                }
            }
            return aspectDelta;
        }

        /// <summary>
        /// Draws the antiscion as an arc whose centre is on the circle at the midpoint of the two
        /// bodies. The arc runs from one body to the other.
        /// </summary>
        public override void DrawAspect(Canvas canvas, AspectInfo aspInfo, double asc, float centerX, float centerY, float aspectRadius, bool dash = false)
        {
            var natal1Value = asc - aspInfo.ValueInstance1;
            double natalValue;
            // When the first-house or Asc flag is set for the current zodiac start mode, the
            // second position is drawn at the ascendant itself (offset 0), not at asc minus its
            // value.
            if (StaticAstroData.ZodStartFrom > 0)
            {
                if (StaticAstroData.ZodStartFrom < 13)
                {
                    natalValue = asc - aspInfo.ValueInstance2;
                }
                else if (aspInfo.IsHouseDangerous)
                {
                    natalValue = 0;
                }
                else
                {
                    natalValue = asc - aspInfo.ValueInstance2;
                }
            }
            else if (aspInfo.IsAscDangerous)
            {
                natalValue = 0;
            }
            else
            {
                natalValue = asc - aspInfo.ValueInstance2;
            }

            var centerLine = StaticAstroData.GetMidpoint(natal1Value, natalValue);

            // A negative zm mirrors the circle, so every angle and radius is multiplied by it.
            var cosCXa = -centerLine * Aspect.toPi * ZodiacCircleView.zm;

            var cosCXp = -natal1Value * Aspect.toPi * ZodiacCircleView.zm;
            var cosCYa = -natalValue * Aspect.toPi * ZodiacCircleView.zm;

            var centerX1 = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(cosCXa);
            var centerY1 = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(cosCXa);

            var centerX2 = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(cosCXp);
            var centerY2 = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(cosCXp);

            var centerX3 = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(cosCYa);
            var centerY3 = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(cosCYa);

            var centerX4 = (centerX2 + centerX3) * 0.5f;
            var centerY4 = (centerY2 + centerY3) * 0.5f;

            // The stroke is doubled when fat aspects are on and the orb is within fatAspValue of
            // exact.
            var isFatAsp = FatAspects > 1 && aspInfo.AspectPart.IsPart(fatAspValue);
            var isTimedAsp = dash || (aspInfo.AspectPart.AspTime == AspectTime.WasBefore && ShowAspects == 1);
            PaintInst.StrokeWidth = isFatAsp ? 2 * StaticAstroData.Thickness : StaticAstroData.Thickness;

            var c = Math.Sqrt(Math.Pow(centerX2 - centerX1, 2) + Math.Pow(centerY2 - centerY1, 2));
            var l1 = Math.Sqrt(Math.Pow(centerX2 - centerX4, 2) + Math.Pow(centerY2 - centerY4, 2));
            var l2 = Math.Sqrt(Math.Pow(centerX4 - centerX1, 2) + Math.Pow(centerY4 - centerY1, 2));
            // Law of cosines in the triangle formed by the arc centre, the first body and the
            // chord midpoint gives the half-sweep of the arc in degrees.
            var alpha = Math.Acos((c * c + l2 * l2 - l1 * l1) / (2 * c * l2)) * fromPi;

            var iSc = (float)c;
            // The dash effect must be cleared after drawing, because PaintInst is shared by every
            // later aspect drawn with this instance.
            if (isTimedAsp && active < 2)
            {
                PaintInst.SetPathEffect(Aspect.dpef);
            }
            if (ZodiacCircleView.zm < 0)
            {
                canvas.DrawArc(new RectF(centerX1 - iSc, centerY1 - iSc, centerX1 + iSc, centerY1 + iSc), (float)(centerLine - alpha), (float)(2 * alpha), false, PaintInst);
            }
            else
            {
                canvas.DrawArc(new RectF(centerX1 - iSc, centerY1 - iSc, centerX1 + iSc, centerY1 + iSc), (float)((cosCXa * fromPi) - alpha) + 180, (float)(2 * alpha), false, PaintInst);
            }
            if (isTimedAsp && active < 2)
            {
                PaintInst.SetPathEffect(null);
            }
        }

        /// <summary>
        /// Antiscia are not searched by orb over an ephemeris list, so the default result is always
        /// returned.
        /// </summary>
        public override AspectDeltaOrb IsAspectingByOrb(IEnumerable<Ephemerides> list, SkyInstance inst1, SkyInstance inst2)
        {
            return aspectDeltaOrb;
        }

        public override AspectDeltaOrb IsAspectingByOrb2(IEnumerable<Ephemerides> list, SkyInstance inst, Planet pl, float value)
        {
            return aspectDeltaOrb;
        }
    }
}
