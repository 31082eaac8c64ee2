using System;
using System.Collections.Generic;
using System.Linq;
namespace AstrologicalChartsFree
{
    /// <summary>
    /// Opposition aspect. Signed separations are kept in 0-360 by adding 360 once, so the crossing
    /// is tested at Angle rather than at zero.
    /// </summary>
    public class Aspect180 : Aspect
    {
        public Aspect180(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null,
         string symvol = null)
         : base(type, resName, angle, maxOrbis, dict, symvol)
        {
        }
        /// <summary>
        /// Exact moment between two samples of both points. The first difference is on one side of
        /// Angle and the second on the other. With Angle 180, 182 then 179 gives a fraction of 2/3.
        /// </summary>
        public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
        {
            double delta1 = angle11 - angle12;
            double delta2 = angle21 - angle22;
            if (delta1 < 0) delta1 += 360;
            if (delta2 < 0) delta2 += 360;
            if ((delta1 >= Angle && delta2 < Angle) || (delta1 <= Angle && delta2 > Angle))
            {
                // Differences of 30 degrees or more are treated as wraps at 0/360, not real
                // crossings.
                if (Math.Abs(delta1 - delta2) < 30)
                {
                    return new AspectDelta(true, Math.Abs(Angle - delta1) / Math.Abs(delta1 - delta2));
                }
            }
            return aspectDelta;
        }
        /// <summary>
        /// The first point is fixed. Unlike the four-angle version, the boundary goes the other
        /// way, with delta1 strict and delta2 inclusive. The wrap limit is 61 degrees.
        /// </summary>
        public override AspectDelta IsAspectingExactly(double angle1, double angle21, double angle22)
        {
            double delta1 = angle1 - angle21;
            double delta2 = angle1 - angle22;
            if (delta1 < 0) delta1 += 360;
            if (delta2 < 0) delta2 += 360;
            if ((delta1 > Angle && delta2 <= Angle) || (delta1 <= Angle && delta2 > Angle))
            {
                if (Math.Abs(delta1 - delta2) < 61)
                {
                    return new AspectDelta(true, Math.Abs(Angle - delta1) / Math.Abs(delta1 - delta2));
                }
            }
            return aspectDelta;
        }

        /// <summary>
        /// Unsigned difference with no wrap: it is true only when the raw difference lies strictly
        /// between 179 and 181.
        /// </summary>
        public static bool IsAspectToModpoint(double angle1, double angle2)
        {
            double delta = Math.Abs(angle1 - angle2);
            return delta < 181 && delta > 179;
        }
        /// <summary>
        /// Unsigned separation folded to 0-180, so 10 and 200 give 170. The min bound is inclusive
        /// and the max bound exclusive.
        /// </summary>
        public override AspectingParts IsAspecting(double angle1, double angle2, Planet pl1,
          Planet pl2)
        {
            double delta = Math.Abs(angle1 - angle2);
            double delta1 = 360 - delta;
            delta = Math.Min(delta, delta1);
            double maxOrbis = GetAnglePlus(pl1, pl2);
            double minOrbis = GetAngleMinus(pl1, pl2);
            bool result = delta < maxOrbis && delta >= minOrbis;
            // When InZnak is above 1, the sign-distance check replaces the orb result entirely.
            // The raw 30-degree slice difference must equal ZnakDelta.
            if ((result && InZnak > 0) || InZnak > 1)
                result = (int)Math.Abs(Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)) == ZnakDelta;
            return result ? new AspectingParts(result, delta, maxOrbis, this, AspectTime.Unknown) : aspectPart;
        }
        public override AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1,
          Planet pl2)
        {
            double delta = Math.Abs(angle1 - angle2);
            double delta1 = 360 - delta;
            delta = Math.Min(delta, delta1);
            double maxOrbis = GetAnglePlus2(pl1, pl2);
            double minOrbis = GetAngleMinus2(pl1, pl2);
            bool result = delta < maxOrbis && delta >= minOrbis;
            if ((result && InZnak > 0) || InZnak > 1)
                result = (int)Math.Abs(Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)) == ZnakDelta;
            return result ? new AspectingParts(result, delta, maxOrbis, this, AspectTime.Unknown) : aspectPart;
        }

        public override AspectingParts IsAspectingStar(double angle1, double angle2, double orb)
        {
            double delta = Math.Abs(angle1 - angle2);
            double delta1 = 360 - delta;
            delta = Math.Min(delta, delta1);
            double maxOrbis = Angle + orb;
            double minOrbis = Angle - orb;
            bool result = delta < maxOrbis && delta >= minOrbis;
            return result ? new AspectingParts(result, delta, maxOrbis, this, AspectTime.Unknown) : aspectPart;
        }

        /// <summary>
        /// The timed check uses a 0-360 signed separation, so the order of the points matters: 10
        /// and 190 give 180, while the reverse gives 180 as well, and 10 and 200 give 170.
        /// </summary>
        public override AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2,
          Planet pl1, Planet pl2)
        {
            double delta = angle1 - angle2;
            if (delta < 0) delta += 360;
            double maxOrbis = GetAnglePlus(pl1, pl2);
            double minOrbis = GetAngleMinus(pl1, pl2);
            bool result = delta < maxOrbis && delta >= minOrbis;
            if ((result && InZnak > 0) || InZnak > 1)
                result = (int)Math.Abs(Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)) == ZnakDelta;
            AspectTime aspTime = AspectTime.Unknown;
            if (result)
            {
                double delta1 = start1 - start2;
                double delta2 = end1 - end2;
                if (delta1 < 0) delta1 += 360;
                if (delta2 < 0) delta2 += 360;
                // Crossing Angle between start and now means separating. Crossing it between now
                // and end means applying.
                if ((delta1 < Angle && Angle <= delta) || (delta1 > Angle && Angle >= delta))
                    aspTime = AspectTime.WasBefore;
                else if ((delta2 <= Angle && Angle < delta) || (delta2 >= Angle && Angle > delta))
                    aspTime = AspectTime.WillBe;
                // With no crossing found, the sample closer to Angle decides the direction.
                if (aspTime == AspectTime.Unknown)
                {
                    double xx1 = Math.Abs(Angle - delta1);
                    double xx2 = Math.Abs(Angle - delta2);
                    if (xx1 > xx2)
                        aspTime = AspectTime.WillBe;
                    else
                        aspTime = AspectTime.WasBefore;
                }
                // ShowAspects 2 drops separating aspects and 3 drops applying ones.
                if (ShowAspects > 1)
                {
                    if (ShowAspects == 2 && aspTime == AspectTime.WasBefore)
                        result = false;
                    if (ShowAspects == 3 && aspTime == AspectTime.WillBe)
                        result = false;
                }
            }
            // Returns the 0-360 delta as is, unlike the conjunction, which takes the absolute
            // value.
            return result ? new AspectingParts(result, delta, maxOrbis, this, aspTime) : aspectPart;
        }
        public override AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2,
          Planet pl1, Planet pl2)
        {
            double delta = angle1 - angle2;
            if (delta < 0) delta += 360;
            double maxOrbis = GetAnglePlus2(pl1, pl2);
            double minOrbis = GetAngleMinus2(pl1, pl2);
            bool result = delta < maxOrbis && delta >= minOrbis;
            if ((result && InZnak > 0) || InZnak > 1)
                result = (int)Math.Abs(Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)) == ZnakDelta;
            AspectTime aspTime = AspectTime.Unknown;
            if (result)
            {
                double delta1 = start1 - start2;
                double delta2 = end1 - end2;
                if (delta1 < 0) delta1 += 360;
                if (delta2 < 0) delta2 += 360;
                if ((delta1 < Angle && Angle <= delta) || (delta1 > Angle && Angle >= delta))
                    aspTime = AspectTime.WasBefore;
                else if ((delta2 <= Angle && Angle < delta) || (delta2 >= Angle && Angle > delta))
                    aspTime = AspectTime.WillBe;
                if (aspTime == AspectTime.Unknown)
                {
                    double xx1 = Math.Abs(Angle - delta1);
                    double xx2 = Math.Abs(Angle - delta2);
                    if (xx1 > xx2)
                        aspTime = AspectTime.WillBe;
                    else
                        aspTime = AspectTime.WasBefore;
                }
                if (ShowAspects > 1)
                {
                    if (ShowAspects == 2 && aspTime == AspectTime.WasBefore)
                        result = false;
                    if (ShowAspects == 3 && aspTime == AspectTime.WillBe)
                        result = false;
                }
            }
            return result ? new AspectingParts(result, delta, maxOrbis, this, aspTime) : aspectPart;
        }

        /// <summary>
        /// Star opposition. Here ShowAspects filtering does apply.
        /// </summary>
        public override AspectingParts IsAspectingStar(double angle1, double start1, double end1, double angle2, double orb)
        {
            double delta = angle1 - angle2;
            if (delta < 0) delta += 360;
            double maxOrbis = Angle + orb;
            double minOrbis = Angle - orb;
            bool result = delta < maxOrbis && delta >= minOrbis;
            AspectTime aspTime = AspectTime.Unknown;
            if (result)
            {
                double delta1 = start1 - angle2;
                double delta2 = end1 - angle2;
                if (delta1 < 0) delta1 += 360;
                if (delta2 < 0) delta2 += 360;
                if ((delta1 < Angle && Angle <= delta) || (delta1 > Angle && Angle >= delta))
                    aspTime = AspectTime.WasBefore;
                else if ((delta2 <= Angle && Angle < delta) || (delta2 >= Angle && Angle > delta))
                    aspTime = AspectTime.WillBe;
                if (aspTime == AspectTime.Unknown)
                {
                    double xx1 = Math.Abs(Angle - delta1);
                    double xx2 = Math.Abs(Angle - delta2);
                    if (xx1 > xx2)
                        aspTime = AspectTime.WillBe;
                    else
                        aspTime = AspectTime.WasBefore;
                }
                if (ShowAspects > 1)
                {
                    if (ShowAspects == 2 && aspTime == AspectTime.WasBefore)
                        result = false;
                    if (ShowAspects == 3 && aspTime == AspectTime.WillBe)
                        result = false;
                }
            }
            return result ? new AspectingParts(result, delta, maxOrbis, this, aspTime) : aspectPart;
        }

        /// <summary>
        /// Interpolates the dates at which the 0-360 separation crosses minOrbis and maxOrbis,
        /// taking each row as one day. A crossing of 0/360 inside the interval makes the fraction
        /// unreliable.
        /// </summary>
        public override AspectDeltaOrb IsAspectingByOrb(IEnumerable<Ephemerides> list, SkyInstance inst1, SkyInstance inst2)
        {
            AspectDeltaOrb retVal = aspectDeltaOrb;
            Ephemerides fe = list.FirstOrDefault();
            var all = list.Skip(1);
            int ii = 0;
            foreach (var e in all)
            {
                ii++;
                float x1 = inst1.PropertyFunc(fe);
                float x11 = inst2.PropertyFunc(fe);
                float x2 = inst1.PropertyFunc(e);
                float x22 = inst2.PropertyFunc(e);
                double delta1 = x1 - x11;
                if (delta1 < 0) delta1 += 360;
                double delta2 = x2 - x22;
                if (delta2 < 0) delta2 += 360;

                double maxOrbis = GetAnglePlus(inst1.PlanetEnum, inst2.PlanetEnum);
                double minOrbis = GetAngleMinus(inst1.PlanetEnum, inst2.PlanetEnum);

                if (delta1 > minOrbis && delta2 <= minOrbis || delta1 <= minOrbis && delta2 > minOrbis)
                {
                    double xx = Math.Abs(minOrbis - delta1) / Math.Abs(delta1 - delta2);
                    DateTime x = fe.DateId < e.DateId ? fe.DateId.AddMinutes(1440 * xx) : fe.DateId.AddMinutes(-1440 * xx);
                    if (retVal.IsOk) retVal.Date2 = x;
                    else
                        retVal = new AspectDeltaOrb(x);
                }
                if (delta1 > maxOrbis && delta2 <= maxOrbis || delta1 <= maxOrbis && delta2 > maxOrbis)
                {
                    double xx = Math.Abs(maxOrbis - delta1) / Math.Abs(delta1 - delta2);
                    DateTime x = fe.DateId < e.DateId ? fe.DateId.AddMinutes(1440 * xx) : fe.DateId.AddMinutes(-1440 * xx);
                    if (retVal.IsOk) retVal.Date2 = x;
                    else
                        retVal = new AspectDeltaOrb(x);
                }
                // The scan returns once a date exists after at least two intervals. The later
                // crossing fills Date2.
                if (retVal.IsOk && ii > 1)
                    return retVal;
                fe = e;
            }
            return retVal;
        }

        /// <summary>
        /// The fixed longitude is measured as value minus position, kept in 0-360.
        /// </summary>
        public override AspectDeltaOrb IsAspectingByOrb2(IEnumerable<Ephemerides> list, SkyInstance inst, Planet pl, float value)
        {
            AspectDeltaOrb retVal = aspectDeltaOrb;
            Ephemerides fe = list.FirstOrDefault();
            var all = list.Skip(1);
            int ii = 0;
            foreach (var e in all)
            {
                ii++;
                float x = inst.PropertyFunc(fe);
                float x2 = inst.PropertyFunc(e);
                float delta1 = (value - x);
                if (delta1 < 0) delta1 += 360;
                float delta2 = value - x2;
                if (delta2 < 0) delta2 += 360;

                double maxOrbis = GetAnglePlus2(inst.PlanetEnum, pl);
                double minOrbis = GetAngleMinus2(inst.PlanetEnum, pl);


                if (delta1 > minOrbis && delta2 <= minOrbis || delta1 <= minOrbis && delta2 > minOrbis)
                {
                    double xx = Math.Abs(minOrbis - delta1) / Math.Abs(delta1 - delta2);
                    DateTime dd = fe.DateId < e.DateId ? fe.DateId.AddMinutes(1440 * xx) : fe.DateId.AddMinutes(-1440 * xx);
                    if (retVal.IsOk) retVal.Date2 = dd;
                    else
                        retVal = new AspectDeltaOrb(dd);
                }
                if (delta1 > maxOrbis && delta2 <= maxOrbis || delta1 <= maxOrbis && delta2 > maxOrbis)
                {
                    double xx = Math.Abs(maxOrbis - delta1) / Math.Abs(delta1 - delta2);
                    DateTime dd = fe.DateId < e.DateId ? fe.DateId.AddMinutes(1440 * xx) : fe.DateId.AddMinutes(-1440 * xx);
                    if (retVal.IsOk) retVal.Date2 = dd;
                    else
                        retVal = new AspectDeltaOrb(dd);
                }
                if (retVal.IsOk && ii > 1)
                    return retVal;
                fe = e;
            }
            return retVal;
        }
    }
}
