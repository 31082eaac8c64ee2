using System;
using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Per-date row keyed by DateId. DeltaSid is the offset subtracted from a tropical longitude to
    /// get a sidereal one.
    /// </summary>
    public class EphemerideBase
    {
        [PrimaryKey]
        public DateTime DateId { get; set; }

        public float TimeSid { get; set; }

        public float DeltaSid { get; set; }
    }

    /// <summary>
    /// Daily planet longitudes in degrees. When AstroDataContext.ZodType is greater than 0, each
    /// getter converts its field to sidereal on the first read.
    /// </summary>
    public class Ephemerides : EphemerideBase
    {
        /// <summary>
        /// Each flag records that its field has already been converted, so a second read does not
        /// subtract DeltaSid again.
        /// </summary>
        private bool isSidSun = false;
        private bool isSidMoon = false;
        private bool isSidMercury = false;
        private bool isSidVenus = false;
        private bool isSidMars = false;
        private bool isSidJupiter = false;
        private bool isSidSaturn = false;
        private bool isSidUranus = false;
        private bool isSidNeptune = false;
        private bool isSidPluto = false;

        protected float _Sun;
        protected float _Moon;
        protected float _Mercury;
        protected float _Venus;
        protected float _Mars;
        protected float _Jupiter;
        protected float _Saturn;
        protected float _Uranus;
        protected float _Neptune;
        protected float _Pluto;
        protected float earth = 0;
        protected float realMoon;

        /// <summary>
        /// This wraps into the range 0 to 360 only when DeltaSid is at most 360. For example, 10
        /// minus 24 gives -14, then 346.
        /// </summary>
        public float SetSidDelta(float value, out bool ok)
        {
            var v = value - DeltaSid;
            if (v < 0)
                v += 360f;
            ok = true;
            return v;
        }

        public float Earth
        {
            get
            {
                // A value of 0 means not yet computed, so an Earth at exactly 0 degrees is
                // recalculated on every read. The value is cached after the Sun's first read, so
                // later ZodType changes do not affect it.
                if (earth == 0)
                {
                    // Earth is the Sun's opposite point. For example, Sun 200 gives 380, which
                    // wraps to 20.
                    earth = Sun + 180f;
                    if (earth >= 360f)
                        earth -= 360f;
                }
                return earth;
            }
        }

        public virtual float Sun
        {
            get
            {
                // The conversion overwrites _Sun. Once converted, the value stays sidereal even if
                // ZodType later changes to 0.
                if (AstroDataContext.ZodType > 0 && !isSidSun)
                {
                    _Sun = SetSidDelta(_Sun, out isSidSun);
                }
                return _Sun;
            }
            set
            {
                _Sun = value;
            }
        }

        public float RealMoon
        {
            get
            {
                // This returns the Moon's tropical value saved before the sidereal overwrite.
                // Before that overwrite, _Moon is still tropical.
                if (isSidMoon)
                    return realMoon;
                return _Moon;
            }
        }

        public virtual float Moon
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidMoon)
                {
                    // The tropical value must be saved before _Moon is overwritten, because
                    // RealMoon reads it afterwards.
                    realMoon = _Moon;
                    _Moon = SetSidDelta(_Moon, out isSidMoon);
                }
                return _Moon;
            }
            set
            {
                _Moon = value;
            }
        }

     public virtual float Mercury
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidMercury )
                {
                    _Mercury = SetSidDelta(_Mercury, out isSidMercury);
                }
                return _Mercury;
            }
            set
            {
                _Mercury = value;
            }
        }

    public virtual float Venus
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidVenus )
                {
                    _Venus = SetSidDelta(_Venus, out isSidVenus);
                }
                return _Venus;
            }
            set
            {
                _Venus = value;
            }
        }

      public virtual float Mars
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidMars )
                {
                    _Mars = SetSidDelta(_Mars, out isSidMars);
                }
                return _Mars;
            }
            set
            {
                _Mars = value;
            }
        }

     public virtual float Jupiter
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidJupiter )
                {
                    _Jupiter = SetSidDelta(_Jupiter, out isSidJupiter);
                }
                return _Jupiter;
            }
            set
            {
                _Jupiter = value;
            }
        }

     public virtual float Saturn
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidSaturn)
                {
                    _Saturn = SetSidDelta(_Saturn, out isSidSaturn);
                }
                return _Saturn;
            }
            set
            {
                _Saturn = value;
            }
        }

     public virtual float Uranus
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidUranus )
                {
                    _Uranus = SetSidDelta(_Uranus, out isSidUranus);
                }
                return _Uranus;
            }
            set
            {
                _Uranus = value;
            }
        }

     public virtual float Neptune
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidNeptune )
                {
                    _Neptune = SetSidDelta(_Neptune, out isSidNeptune);
                }
                return _Neptune;
            }
            set
            {
                _Neptune = value;
            }
        }

     public virtual float Pluto
        {
            get
            {
                if (AstroDataContext.ZodType > 0 && !isSidPluto )
                {
                    _Pluto = SetSidDelta(_Pluto, out isSidPluto);
                }
                return _Pluto;
            }
            set
            {
                _Pluto = value;
            }
        }

        public float NullValue
        {
            get { return 0; }
        }
    }

    public class EphemerideOne
    {
        public DateTime DateId { get; set; }

        public float Angle { get; set; }

        public float DeltaSid { get; set; }

        /// <summary>
        /// This changes Angle in place, so calling it twice subtracts the delta twice. GetSidVal
        /// leaves Angle unchanged.
        /// </summary>
        public void ToSidZod()
        {
            Angle -= DeltaSid;
            if (Angle < 0)
                Angle += 360;
        }

        public float GetSidVal()
        {
            var v = Angle - DeltaSid;
            if (v < 0)
                v += 360f;
            return v;
        }
    }

    public class EphemerideZod
    {
        public DateTime DateId { get; set; }

        public float Sun { get; set; }

        public float DeltaSid { get; set; }

        /// <summary>
        /// For example, Sun 5 with DeltaSid 24 gives -19, which wraps to 341.
        /// </summary>
        public float SidSun
        {
            get
            {
                var v = Sun - DeltaSid;
                if (v < 0)
                    v += 360;
                return v;
            }
        }
    }

    public class EphemerideSunMoon
    {
        public DateTime DateId { get; set; }

        public float Sun { get; set; }

        public float Moon { get; set; }
    }

    public class EphemerideSunMoonSid : EphemerideSunMoon
    {
        public float TimeSid { get; set; }

        public float DeltaSid { get; set; }

        public float GetSidMoon()
        {
            var v = Moon - DeltaSid;
            if (v < 0)
                v += 360;
            return v;
        }
    }
}
