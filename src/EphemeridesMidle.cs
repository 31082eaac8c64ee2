/*
 * Gives planet longitudes for a moment between two daily ephemerides by interpolating each body
 * the shorter way round the circle at the time of day of dt. When a previous day is also supplied,
 * a speed curve built from two daily steps marks the outer and inner planets as stationary,
 * retrograde or both. Further constructors build copies with every longitude rotated by a fixed
 * delta, or the midpoint of two instances. SetHouses stores the ascendant and decides whether
 * DayBirth returns true, which GetLordValue uses to pick a ruler.
 */
using System;

namespace AstrologicalChartsFree
{
    public class EphemeridesMidle : Ephemerides
    {
        /// <summary>
        /// Ascendant in degrees, set only through SetHouses, so it stays 0 for instances built by
        /// the two- or three-argument constructors unless SetHouses is called.
        /// </summary>
        private double asc;
        /// <summary>
        /// State codes returned by GetStateFull; IsRetrograde tests for the "R" substring, so "R"
        /// and "RS" count as retrograde and "S" does not.
        /// </summary>
        public const string stateStac = "S";
        public const string stateRetr = "R";
        public const string stateRetrStac = "RS";

        public Ephemerides EphLast { get; private set; }
        public Ephemerides EphStart { get; private set; }
        public Ephemerides EphEnd { get; private set; }

        public double Asc
        {
            get
            {
                return asc;
            }
        }

        /// <summary>
        /// The three-argument constructor runs first, so DateId is already set when GetStateFull
        /// reads its time of day; Sun and Moon get no state.
        /// </summary>
        public EphemeridesMidle(Ephemerides ef0, Ephemerides ef1, Ephemerides ef2, DateTime dt)
            : this(ef1, ef2, dt)
        {
            EphLast = ef0;
            MarsState = GetStateFull(ef0.Mars, ef1.Mars, ef2.Mars, Planet.Mars);
            MercuryState = GetStateFull(ef0.Mercury, ef1.Mercury, ef2.Mercury, Planet.Mercury);
            VenusState = GetStateFull(ef0.Venus, ef1.Venus, ef2.Venus, Planet.Venus);
            JupiterState = GetStateFull(ef0.Jupiter, ef1.Jupiter, ef2.Jupiter, Planet.Jupiter);
            SaturnState = GetStateFull(ef0.Saturn, ef1.Saturn, ef2.Saturn, Planet.Saturn);
            UranusState = GetStateFull(ef0.Uranus, ef1.Uranus, ef2.Uranus, Planet.Uranus);
            NeptuneState = GetStateFull(ef0.Neptune, ef1.Neptune, ef2.Neptune, Planet.Neptune);
            PlutoState = GetStateFull(ef0.Pluto, ef1.Pluto, ef2.Pluto, Planet.Pluto);
        }

        /// <summary>
        /// 1 means day birth, -1 not; SetHouses only ever sets it to -1 and nothing here sets it
        /// back to 1.
        /// </summary>
        private int m = 1;

        /// <summary>
        /// Linear interpolation from ef1 toward ef2, using the converted time of day as the
        /// fraction; EphLast stays null, so GetSpeed uses its two-point branch.
        /// </summary>
        public EphemeridesMidle(Ephemerides ef1, Ephemerides ef2, DateTime dt)
        {
            EphStart = ef1;
            EphEnd = ef2;
            var t = StaticAstroData.ToTimeNumber(dt.TimeOfDay);
            TimeSid = GetTimeBetween(ef1.TimeSid, ef2.TimeSid, t);
            DateId = dt;
            _Sun = GetAngleBetween(ef1.Sun, ef2.Sun, t);
            _Moon = GetAngleBetween(ef1.Moon, ef2.Moon, t);
            _Mercury = GetAngleBetween(ef1.Mercury, ef2.Mercury, t);
            _Venus = GetAngleBetween(ef1.Venus, ef2.Venus, t);
            _Mars = GetAngleBetween(ef1.Mars, ef2.Mars, t);
            _Jupiter = GetAngleBetween(ef1.Jupiter, ef2.Jupiter, t);
            _Saturn = GetAngleBetween(ef1.Saturn, ef2.Saturn, t);
            _Uranus = GetAngleBetween(ef1.Uranus, ef2.Uranus, t);
            _Neptune = GetAngleBetween(ef1.Neptune, ef2.Neptune, t);
            _Pluto = GetAngleBetween(ef1.Pluto, ef2.Pluto, t);
        }

        public string MarsState { get; set; }
        public string MercuryState { get; set; }
        public string VenusState { get; set; }
        public string JupiterState { get; set; }
        public string SaturnState { get; set; }
        public string UranusState { get; set; }
        public string NeptuneState { get; set; }
        public string PlutoState { get; set; }
        public string OtherState { get { return string.Empty; } }

        /// <summary>
        /// Rotates every longitude and the ascendant by delta, wrapped to 0–360; TimeSid and DateId
        /// are copied unchanged. EphStart stays null, so GetSpeed returns 0, and the state strings
        /// stay null.
        /// </summary>
        public EphemeridesMidle(EphemeridesMidle ef, float delta)
        {
            TimeSid = ef.TimeSid;
            DateId = ef.DateId;
            _Sun = StaticAstroData.ToAngle360(ef.Sun + delta);
            _Moon = StaticAstroData.ToAngle360(ef.Moon + delta);
            _Mercury = StaticAstroData.ToAngle360(ef.Mercury + delta);
            _Venus = StaticAstroData.ToAngle360(ef.Venus + delta);
            _Mars = StaticAstroData.ToAngle360(ef.Mars + delta);
            _Jupiter = StaticAstroData.ToAngle360(ef.Jupiter + delta);
            _Saturn = StaticAstroData.ToAngle360(ef.Saturn + delta);
            _Uranus = StaticAstroData.ToAngle360(ef.Uranus + delta);
            _Neptune = StaticAstroData.ToAngle360(ef.Neptune + delta);
            _Pluto = StaticAstroData.ToAngle360(ef.Pluto + delta);
            SetHouses(ef.Asc, delta);
        }

        public EphemeridesMidle(EphemeridesMidle ef, EphemeridesMidle ef2)
        {
            // TimeSid is averaged the shorter way round the 24 hour circle. For example, 23 and 1 give 0.
            TimeSid = GetTimeBetween(ef.TimeSid, ef2.TimeSid, 0.5f);
            DateId = StaticAstroData.MidleDate(ef.DateId, ef2.DateId);
            _Sun = StaticAstroData.GetMidpoint(ef.Sun, ef2.Sun);
            _Moon = StaticAstroData.GetMidpoint(ef.Moon, ef2.Moon);
            _Mercury = StaticAstroData.GetMidpoint(ef.Mercury, ef2.Mercury);
            _Venus = StaticAstroData.GetMidpoint(ef.Venus, ef2.Venus);
            _Mars = StaticAstroData.GetMidpoint(ef.Mars, ef2.Mars);
            _Jupiter = StaticAstroData.GetMidpoint(ef.Jupiter, ef2.Jupiter);
            _Saturn = StaticAstroData.GetMidpoint(ef.Saturn, ef2.Saturn);
            _Uranus = StaticAstroData.GetMidpoint(ef.Uranus, ef2.Uranus);
            _Neptune = StaticAstroData.GetMidpoint(ef.Neptune, ef2.Neptune);
            _Pluto = StaticAstroData.GetMidpoint(ef.Pluto, ef2.Pluto);
            SetHouses(StaticAstroData.GetMidpoint(ef.Asc, ef2.Asc));
        }

        /// <summary>
        /// Unwraps the step into the range -180 to 180 before scaling, then wraps the result back
        /// into 0–360. Example: 350 to 10 at part 0.5 gives delta -340, then 20, then 350 + 10 =
        /// 360, stored as 0.
        /// </summary>
        private float GetAngleBetween(float planetAngle1, float planetAngle2, float part)
        {
            var delta = planetAngle2 - planetAngle1;
            if (delta > 180f)
                delta -= 360f;
            if (delta < -180f)
            {
                delta += 360f;
            }

            var dd = planetAngle1 + delta * part;

            if (dd >= 360f)
                dd -= 360f;
            if (dd < 0f)
                dd += 360f;
            return dd;
        }

        /// <summary>
        /// Same idea on a 24 hour circle with a 12 hour limit. Example: 23 to 1 at part 0.25 gives
        /// delta -22, then 2, so the result is 23.5.
        /// </summary>
        private float GetTimeBetween(float time1, float time2, float part)
        {
            var delta = time2 - time1;
            if (delta > 12f)
                delta -= 24f;
            if (delta < -12f)
            {
                delta += 24f;
            }

            var dd = time1 + delta * part;

            if (dd >= 24f)
                dd -= 24f;

            return dd;
        }

        /// <summary>
        /// Unwraps each one-day step with a ±30° window, which assumes no body moves more than 30°
        /// a day. For example, 359.5 then 0.5 gives -359, then +1.
        /// </summary>
        private string GetStateFull(float planetAngle0, float planetAngle1, float planetAngle2, Planet pl)
        {
            var delta1 = planetAngle1 - planetAngle0;

            if (delta1 > 30f)
                delta1 -= 360f;
            if (delta1 < -30f)
            {
                delta1 += 360f;
            }

            var delta2 = planetAngle2 - planetAngle1;

            if (delta2 > 30f)
                delta2 -= 360f;
            if (delta2 < -30f)
            {
                delta2 += 360f;
            }

            // The speed is blended linearly from the earlier step toward the later one with this
            // factor. Example: steps 0.4 and -0.2 with t = 0.75 give 0.4 + 0.75 × -0.6 = -0.05.
            var t = StaticAstroData.ToTimeNumber(DateId.TimeOfDay) + 0.5f;

            var speed = delta1 + t * (delta2 - delta1);

            // Speed relative to the planet's average from SpeedAdapter; below a tenth of it the
            // planet counts as stationary, and the sign then chooses "RS" or "S".
            var sp1 = speed / SpeedAdapter.GetDictPlanetAvgSpeed(false)[pl];

            if (Math.Abs(sp1) < 0.1f)
            {
                if (speed < 0)
                    return stateRetrStac;
                else
                    return stateStac;
            }
            if (speed < 0)
                return stateRetr;
                return string.Empty;
        }

        /// <summary>
        /// Reads the state through the SkyInstance accessor, so Sun and Moon return OtherState's
        /// empty string if their accessor points there.
        /// </summary>
        public string GetState(SkyInstance skySet)
        {
            var s = skySet.PropertyFuncState(this);
            return s;
        }

        public bool IsRetrograde(SkyInstance skySet)
        {
            var s = skySet.PropertyFuncState(this);
            if (string.IsNullOrEmpty(s))
                return false;

            if (s.IndexOf(stateRetr) < 0)
                return false;
            return true;
        }

        /// <summary>
        /// desc is asc + 180 wrapped. A Sun in the arc from just past asc, increasing, up to desc
        /// sets m to -1. Example: asc 100, Sun 200 gives -1; asc 300, desc 120, Sun 50 also gives
        /// -1 through the wrapped branch.
        /// </summary>
        public void SetHouses(double ascend)
        {
            asc = ascend;
            var desc = StaticAstroData.ToAngle360(asc + 180f);
            if ((asc < desc && Sun > asc && Sun <= desc) || (asc > desc && ((Sun > asc && Sun < 360f) || (Sun >= 0f && Sun <= desc))))
            {
                m = -1;
            }
        }

        /// <summary>
        /// Same test as the public overload, after rotating the ascendant by incr so it matches the
        /// rotated Sun.
        /// </summary>
        private void SetHouses(double ascend, float incr)
        {
            asc = StaticAstroData.ToAngle360(ascend + incr);
            var desc = StaticAstroData.ToAngle360(asc + 180f);
            if ((asc < desc && Sun > asc && Sun <= desc) || (asc > desc && ((Sun > asc && Sun < 360f) || (Sun >= 0f && Sun <= desc))))
            {
                m = -1;
            }
        }

        public bool DayBirth()
        {
            return m == 1;
        }

        /// <summary>
        /// With DualRulerType 1 and DayBirth false, the sign's second ruler is used unless it is
        /// Planet.Earth. In every other case the first ruler is used. The result is that ruler's
        /// degree read from this instance.
        /// </summary>
        public float GetLordValue(double val)
        {
            var zo = StaticAstroData.GetZodiac(val);
            Planet pl;
            if (Zodiac.DualRulerType == 1)
            {
                if (!DayBirth())
                {
                    if (zo.Obitel2 != Planet.Earth)
                        pl = zo.Obitel2;
                    else
                        pl = zo.Obitel;
                }
                else
                    pl = zo.Obitel;
            }
            else
            {
                pl = zo.Obitel;
            }
            return SkyInstance.DictInst[pl].PropertyFuncDegree(this);
        }

        public float GetSpeed(SkyInstance planet)
        {
            // Without ef0, speed is the plain one-day difference, unwrapped across 0 Aries as
            // below, so retrograde motion stays negative.
            if (EphLast == null)
            {
                // Rotated and midpoint instances have no EphStart, so they report zero speed.
                if (EphStart == null)
                    return 0;
                var e1 = planet. PropertyFunc(EphStart);
                var d = planet. PropertyFunc(EphEnd) - e1;
                if (d > 30f)
                    d -= 360f;
                if (d < -30f)
                    d += 360f;
                return d;
            }
            // Uses the same ±30° unwrapping and time-weighted blend as GetStateFull, but returns
            // the raw speed for any body that PropertyFunc reads, with no average scaling.
            var delta0 = planet.PropertyFunc(this.EphLast);
            var delta1 = planet.PropertyFunc(EphStart);
            var delta2 = planet.PropertyFunc(EphEnd);

            var d1 = delta1 - delta0;

            if (d1 > 30f)
                d1 -= 360f;
            if (d1 < -30f)
            {
                d1 += 360f;
            }

            var d2 = delta2 - delta1;

            if (d2 > 30f)
                d2 -= 360f;
            if (d2 < -30f)
            {
                d2 += 360f;
            }

            var t = StaticAstroData.ToTimeNumber(DateId.TimeOfDay) + 0.5f;

            var speed = d1 + t * (d2 - d1);
            return speed;
        }


        /// <summary>
        /// These overrides, down to Pluto, read and write the backing fields directly. The setters
        /// do not wrap to 0–360, so callers must pass normalized angles.
        /// </summary>
        public override float Sun
        {
            get
            {
                return _Sun;
            }
            set
            {
                _Sun = value;
            }
        }

        public override float Moon
        {
            get
            {
                return _Moon;
            }
            set
            {
                _Moon = value;
            }
        }

        public override float Mercury
        {
            get
            {
                return _Mercury;
            }
            set
            {
                _Mercury = value;
            }
        }

        public override float Venus
        {
            get
            {
                return _Venus;
            }
            set
            {
                _Venus = value;
            }
        }

        public override float Mars
        {
            get
            {
                return _Mars;
            }
            set
            {
                _Mars = value;
            }
        }

        public override float Jupiter
        {
            get
            {
                return _Jupiter;
            }
            set
            {
                _Jupiter = value;
            }
        }

        public override float Saturn
        {
            get
            {
                return _Saturn;
            }
            set
            {
                _Saturn = value;
            }
        }

        public override float Uranus
        {
            get
            {
                return _Uranus;
            }
            set
            {
                _Uranus = value;
            }
        }

        public override float Neptune
        {
            get
            {
                return _Neptune;
            }
            set
            {
                _Neptune = value;
            }
        }

        /// <summary>
        /// Last of the plain overrides; Pluto is rotated, interpolated and midpointed the same way
        /// as the other bodies in the constructors above.
        /// </summary>
        public override float Pluto
        {
            get
            {
                return _Pluto;
            }
            set
            {
                _Pluto = value;
            }
        }

    }
}
