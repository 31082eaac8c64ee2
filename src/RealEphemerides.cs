namespace AstrologicalChartsFree
{
    /// <summary>
    /// Ephemerides whose getters return the stored values with no sidereal conversion.
    /// </summary>
    public class RealEphemerides : Ephemerides
    {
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
