using System;
using System.Collections.Generic;
using System.Linq;
namespace AstrologicalChartsFree
{
    /// <summary>
    /// Conjunction aspect. Separations are folded into a signed range of -180 to 180 so the orb
    /// test can tell which side of exact the pair is on.
    /// </summary>
    public class Aspect0 : Aspect
    {
        public Aspect0(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null,
          string symvol = null)
          : base(type, resName, angle, maxOrbis, dict, symvol)
        {
        }
        /// <summary>
        /// Exact moment between two samples. A sign change from the first difference to the second
        /// means they crossed zero. The fraction is measured from the first sample: 2 then -1 gives
        /// 2/3.
        /// </summary>
        public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
        {
            double delta1 = StaticAstroData.ToDelta360(angle11 - angle12);
            double delta2 = StaticAstroData.ToDelta360(angle21 - angle22);
            // A zero first difference with a zero second one matches neither branch, so a pair
            // that stays exact is not reported.
            if ((delta1 >= 0 && delta2 < 0) || (delta1 <= 0 && delta2 > 0))
            {
                // A jump of 30 degrees or more is taken as a wrap across -180/180 rather than a
                // true crossing. The signs also flip there, so without this check a false hit
                // would be reported.
                if (Math.Abs(delta1 - delta2) < 30)
                {
                    return new AspectDelta(true, Math.Abs(delta1) / Math.Abs(delta1 - delta2));
                }
            }
            return aspectDelta;
        }
        /// <summary>
        /// Same crossing test, but the first point is fixed and only the second moves. The jump
        /// limit is 61 degrees instead of 30.
        /// </summary>
        public override AspectDelta IsAspectingExactly(double angle1, double angle21, double angle22)
        {
            double delta1 = StaticAstroData.ToDelta360(angle1 - angle21);
            double delta2 = StaticAstroData.ToDelta360(angle1 - angle22);
            if ((delta1 >= 0 && delta2 < 0) || (delta1 <= 0 && delta2 > 0))
            {
                if (Math.Abs(delta1 - delta2) < 61)
                {
                    return new AspectDelta(true, Math.Abs(delta1) / Math.Abs(delta1 - delta2));
                }
            }
            return aspectDelta;
        }

        /// <summary>
        /// True when two points lie within one degree of each other either way round the circle.
        /// For example, 359.5 and 0.2 differ by -0.7.
        /// </summary>
        public static bool IsAspectToModpoint(double angle1, double angle2)
        {
            double delta = angle1 - angle2;
            if (delta > 180) delta -= 360;
            if (delta < -180) delta += 360;
            return delta < 1 && delta > -1;
        }
        /// <summary>
        /// Unsigned separation, folded to 0-180 so that 350 and 10 give 20. The orb window is min
        /// inclusive and max exclusive.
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
            // When InZnak is above 1, the sign-distance rule overrides the orb result even when
            // the orb test failed. When it is 1, the rule can only veto a hit. Signs are 30-degree
            // slices, and ZnakDelta is compared with the raw difference of slice indices, without
            // folding.
            if ((result && InZnak > 0) || InZnak > 1)
                result = (int)Math.Abs(Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)) == ZnakDelta;
            return result ? new AspectingParts(result, delta, maxOrbis, this, AspectTime.Unknown) : aspectPart;
        }
        /// <summary>
        /// Same as IsAspecting, but the orb limits come from GetAnglePlus2/GetAngleMinus2.
        /// </summary>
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

        /// <summary>
        /// Fixed-orb version. The window is Angle ± orb, and no sign rule or planet orbs are
        /// applied.
        /// </summary>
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
        /// The signed separation keeps the min and max orb test direction-aware. The start and end
        /// samples decide whether exact was passed before now (WasBefore) or lies ahead (WillBe).
        /// </summary>
        public override AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2,
          Planet pl1, Planet pl2)
        {
            double delta = angle1 - angle2;
            if (delta > 180) delta -= 360;
            if (delta < -180) delta += 360;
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
                if (delta1 > 180) delta1 -= 360;
                if (delta1 < -180) delta1 += 360;
                if (delta2 > 180) delta2 -= 360;
                if (delta2 < -180) delta2 += 360;

                // A crossing of Angle between start and now means the aspect is separating. A
                // crossing between now and end means it is applying. The start check wins if both
                // hold.
                if ((delta1 < Angle && Angle <= delta) || (delta1 > Angle && Angle >= delta))
                    aspTime = AspectTime.WasBefore;
                else if ((delta2 <= Angle && Angle < delta) || (delta2 >= Angle && Angle > delta))
                    aspTime = AspectTime.WillBe;
                // With no crossing in either interval, the nearer sample decides. If end is closer
                // to Angle, exact still lies ahead.
                if (aspTime == AspectTime.Unknown)
                {
                    double xx1 = Math.Abs(Angle - delta1);
                    double xx2 = Math.Abs(Angle - delta2);
                    if (xx1 > xx2)
                        aspTime = AspectTime.WillBe;
                    else
                        aspTime = AspectTime.WasBefore;
                }


                // ShowAspects 2 hides separating aspects and 3 hides applying ones. Values up to 1
                // keep both.
                if (ShowAspects > 1)
                {
                    if (ShowAspects == 2 && aspTime == AspectTime.WasBefore)
                        result = false;
                    if (ShowAspects == 3 && aspTime == AspectTime.WillBe)
                        result = false;
                }
            }
            // The reported delta is unsigned even though the test used the signed value.
            return result ? new AspectingParts(result, Math.Abs(delta), maxOrbis, this, aspTime) : aspectPart;
        }
        /// <summary>
        /// Same as the timed IsAspecting, but using the second orb set.
        /// </summary>
        public override AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2,
          Planet pl1, Planet pl2)
        {
            double delta = angle1 - angle2;
            if (delta > 180) delta -= 360;
            if (delta < -180) delta += 360;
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
                if (delta1 > 180) delta1 -= 360;
                if (delta1 < -180) delta1 += 360;
                if (delta2 > 180) delta2 -= 360;
                if (delta2 < -180) delta2 += 360;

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
            return result ? new AspectingParts(result, Math.Abs(delta), maxOrbis, this, aspTime) : aspectPart;
        }

        /// <summary>
        /// Star version: angle2 is fixed, so start and end are measured against it. No ShowAspects
        /// filter is applied here.
        /// </summary>
        public override AspectingParts IsAspectingStar(double angle1, double start1, double end1, double angle2, double orb)
        {
            double delta = angle1 - angle2;
            if (delta > 180) delta -= 360;
            if (delta < -180) delta += 360;
            double maxOrbis = Angle + orb;
            double minOrbis = Angle - orb;
            bool result = delta < maxOrbis && delta >= minOrbis;
            AspectTime aspTime = AspectTime.Unknown;
            if (result)
            {
                double delta1 = start1 - angle2;
                double delta2 = end1 - angle2;
                if (delta1 > 180) delta1 -= 360;
                if (delta1 < -180) delta1 += 360;
                if (delta2 > 180) delta2 -= 360;
                if (delta2 < -180) delta2 += 360;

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
            }
            return result ? new AspectingParts(result, Math.Abs(delta), maxOrbis, this, aspTime) : aspectPart;
        }

        /// <summary>
        /// Scans consecutive ephemeris rows and interpolates where the signed separation crosses
        /// minOrbis or maxOrbis. Each row is taken as one day, so the fraction times 1440 gives
        /// minutes. A half-way crossing adds 720 minutes, or subtracts them when dates descend.
        /// </summary>
        public override AspectDeltaOrb IsAspectingByOrb(IEnumerable<Ephemerides> list, SkyInstance inst1, SkyInstance inst2)
        {
            // The first crossing creates the result, and any later one overwrites Date2. A single
            // interval can therefore yield both the entry and the exit date.
            AspectDeltaOrb retVal = aspectDeltaOrb;
            // An empty list leaves fe null but no iterations run, so the default result is
            // returned. A one-row list does the same.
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
                float delta1 = x1 - x11;
                if (delta1 > 180) delta1 -= 360;
                if (delta1 < -180) delta1 += 360;
                float delta2 = x2 - x22;
                if (delta2 > 180) delta2 -= 360;
                if (delta2 < -180) delta2 += 360;

                double maxOrbis = GetAnglePlus(inst1.PlanetEnum, inst2.PlanetEnum);
                double minOrbis = GetAngleMinus(inst1.PlanetEnum, inst2.PlanetEnum);

                // The comparisons are strict on one side and inclusive on the other, so touching a
                // limit and staying there counts once.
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
                // The scan stops once any date is found, but only from the second interval on. The
                // first interval alone cannot end the search.
                if (retVal.IsOk && ii > 1)
                    return retVal;
                // The previous row slides forward, so every interval compares neighbouring rows.
                fe = e;
            }
            return retVal;
        }

        /// <summary>
        /// Same scan against a fixed longitude value. The difference is value minus position, so
        /// its sign is opposite to IsAspectingByOrb.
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
                if (delta1 > 180) delta1 -= 360;
                if (delta1 < -180) delta1 += 360;
                float delta2 = value - x2;
                if (delta2 > 180) delta2 -= 360;
                if (delta2 < -180) delta2 += 360;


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
