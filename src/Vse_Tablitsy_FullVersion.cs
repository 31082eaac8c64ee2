using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Java.Lang;
using System.Timers;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// A lot is a computed chart point. Its position comes from the ephemeris through the function
    /// passed in, not from a planet longitude.
    /// </summary>
    public class LotInstance : SkyInstance
    {
        /// <summary>
        /// This static list is shared by every lot. It is not filled here.
        /// </summary>
        static List<SkyInstance> lotInst = new List<SkyInstance>();

        public LotInstance(Planet pl, int resId0, int resId, int resId2, int resName, Func<EphemeridesMidle, float> funcEph, string formula, int strRes1, int strRes2)
            : base(pl, resId0, resId, resId2, resName, null, funcEph, null)
        {
            // The state and property selectors are fixed for every lot, replacing the nulls passed
            // to the base. The property selector reads the Sun.
            PropertyFuncState = (EphemeridesMidle eph) => { return eph.OtherState; };
            PropertyFunc = (Ephemerides eph) => { return eph.Sun; };

            // A strRes2 of zero or less means the formula has only one placeholder. Otherwise both
            // string resources are put into it, {0} first, then {1}.
            if (strRes2 > 0)
                Formula = string.Format(formula, Android.App.Application.Context.GetString(strRes1), Android.App.Application.Context.GetString(strRes2));
            else
                Formula = string.Format(formula, Android.App.Application.Context.GetString(strRes1));
        }

        public string Formula { get; private set; }

        public static List<SkyInstance> ListLotInst { get { return lotInst; } }
    }

    public class VertexSetting : ObjectSetting
    {
        /// <summary>
        /// The vertex starts switched off in both charts: both using types are NotUse and both
        /// noUse flags are set.
        /// </summary>
        public VertexSetting()
        {
            usingType0 = usingType1 = UsingType.NoUse;
            noUse1 = noUse0 = true;
            SkyInstanceNameEnum = "Vertex";
            SkyInstanceName = Android.App.Application.Context.GetString(2131362346);
        }
    }

    /// <summary>
    /// Wraps a chart point for the first chart. Value and the other position members go through to
    /// the instance's first-chart fields. SkyInstanceNameValue2 redirects them to the second chart.
    /// </summary>
    public class SkyInstanceNameValue
    {
        protected List<AspectInfo> aspInfo = new List<AspectInfo>();

        public SkyInstance Instance { get; protected set; }

        static readonly List<SkyInstanceNameValue> listInstAll = new List<SkyInstanceNameValue>();
        public List<AspectInfo> ListAspectInfo { get { return aspInfo; } }
        public static List<SkyInstanceNameValue> ListInstanceAll { get { return listInstAll; } }

        static readonly List<SkyInstanceNameValue> listInstGeo = new List<SkyInstanceNameValue>();
        static readonly List<SkyInstanceNameValue> listInstHelio = new List<SkyInstanceNameValue>();

        /// <summary>
        /// Call this once, after listInstAll is fully filled. A second call appends every entry
        /// again and duplicates them. The geocentric list drops only the first entry of
        /// listInstAll, so that list's order matters. The heliocentric list drops the Sun and the
        /// Moon wherever they sit.
        /// </summary>
        public static void InitGeoHelio()
        {
            listInstGeo.AddRange(listInstAll.Skip(1));
            listInstHelio.AddRange(listInstAll.Where((i) => { return i.Instance.PlanetEnum != Planet.Sun && i.Instance.PlanetEnum != Planet.Moon; }));
        }

        /// <summary>
        /// The list is picked on every access, so switching IsHelioCentr takes effect without
        /// rebuilding anything.
        /// </summary>
        public static List<SkyInstanceNameValue> ListInstance { get { return AstroDataContext.IsHelioCentr ? listInstHelio : listInstGeo; } }

        /// <summary>
        /// These lazy queries are re-evaluated on each enumeration, against the list that is
        /// current at that moment.
        /// </summary>
        public static IEnumerable<SkyInstanceNameValue> ListInstanceFullUse { get { return ListInstance.Where((s) => { return s.Instance.IsFullUse0; }); } }

        public static IEnumerable<SkyInstanceNameValue> ListInstanceUse { get { return ListInstance.Where((s) => { return s.Instance.SettingValue0 != (int)UsingType.NoUse; }); } }

        public SkyInstanceNameValue(SkyInstance inst)
        {
            Instance = inst;
        }

        public virtual int ResId { get { return Instance.GetResourceId(); } }

        public virtual float Value { get { return Instance.Value; } set { Instance.Value = value; } }

        public virtual float ValueStart { get { return Instance.ValueStart; } set { Instance.ValueStart = value; } }

        public virtual float ValueEnd { get { return Instance.ValueEnd; } set { Instance.ValueEnd = value; } }

        public virtual bool IsSecond { get { return false; } }

        /// <summary>
        /// HouseInstance places this point in its own chart's houses (Hb). HouseInstance2 places
        /// the same position in the other chart's houses (Hb2).
        /// </summary>
        public virtual HouseSetting HouseInstance { get { return StaticAstroData.Hb.GetHouseSetting(Instance.Value); } }

        public virtual HouseSetting HouseInstance2 { get { return StaticAstroData.Hb2.GetHouseSetting(Instance.Value); } }

        protected List<Midpoint> midpoints = new List<Midpoint>();
        public List<Midpoint> Midpoints { get { return midpoints; } }

        /// <summary>
        /// Keeps the midpoints this point conjoins or opposes, and adds this point to each matched
        /// midpoint's Objects. Only this point's own list is cleared. A midpoint's Objects list is
        /// not cleared here, so running this twice with the same midpoints adds this point to it
        /// twice.
        /// </summary>
        public void FillMidpoints(IEnumerable<Midpoint> mids)
        {
            midpoints.Clear();
            Midpoint mid;
            foreach (var m in mids)
            {
                mid = m;
                // Matching is checked at 0 and at 180 degrees, so a point opposite the midpoint
                // also counts.
                if (Aspect0.IsAspectToModpoint(mid.Value, Value) || Aspect180.IsAspectToModpoint(mid.Value, Value))
                {
                    midpoints.Add(mid);
                    mid.Objects.Add(this);
                }
            }
        }

        /// Возвращает состояние планеты (Ob)itel, (Iz)gnanie, (Ex)altation(колос), (Fl)паден.
        public IdTitle GetZodState
        {
            get
            {
                Planet plSt;
                float value;

                // A negative PlanetEnum marks a point that is not a planet. Such a point is judged
                // as the Sun at the Sun's position in the matching chart.
                if ((int)Instance.PlanetEnum < 0)
                {
                    plSt = Planet.Sun;
                    value = (IsSecond ? StaticAstroData.Eph2 : StaticAstroData.Eph).Sun;
                }
                else
                {
                    plSt = Instance.PlanetEnum;
                    value = Value;
                }

                // The sign is looked up from the position being judged, so for a non-planet point
                // it is the Sun's sign.
                Zodiac zod = StaticAstroData.GetZodiac(value);

                // DualRulerType 0 counts both rulers at all times. Type 1 chooses between the
                // rulers by day or night birth. Any other value uses the second ruler only while
                // that planet is retrograde.
                if (Zodiac.DualRulerType > 0)
                {
                    EphemeridesMidle eph = IsSecond ? StaticAstroData.Eph2 : StaticAstroData.Eph;

                    if (Zodiac.DualRulerType == 1)
                    {
                        // With no ephemeris, the birth is treated as a day birth.
                        bool dayBirth = eph == null || eph.DayBirth();

                        if ((dayBirth || zod.Obitel2 == Planet.Earth) && zod.Obitel == plSt)
                            return Zodiac.Ob;
                        else if (!dayBirth && zod.Obitel2 != Planet.Earth && zod.Obitel2 == plSt)
                            return Zodiac.Ob;
                        else if ((dayBirth || zod.Izgnanie2 == Planet.Earth) && zod.Izgnanie == plSt)
                            return Zodiac.Iz;
                        else if (!dayBirth && zod.Izgnanie2 != Planet.Earth && zod.Izgnanie2 == plSt)
                            return Zodiac.Iz;
                    }
                    else
                    {
                        // With no ephemeris, retrograde motion cannot be checked, so only the
                        // first ruler and first exile count.
                        if (eph == null)
                        {
                            if (zod.Obitel == plSt)
                                return Zodiac.Ob;
                            else if (zod.Izgnanie == plSt)
                                return Zodiac.Iz;
                        }
                        else
                        {
                            // The second ruler applies only to planets ordered after the Moon in
                            // the enum. The Sun and Moon are never tested for retrograde motion.
                            if (zod.Obitel == plSt || (zod.Obitel2 == plSt && plSt > Planet.Moon && eph.IsRetrograde(Instance)))
                                return Zodiac.Ob;
                            else if (zod.Izgnanie == plSt || (zod.Izgnanie2 == plSt && plSt > Planet.Moon && eph.IsRetrograde(Instance)))
                                return Zodiac.Iz;
                        }
                    }
                }
                else
                {
                    if (zod.Obitel == plSt || zod.Obitel2 == plSt)
                        return Zodiac.Ob;
                    else if (zod.Izgnanie == plSt || zod.Izgnanie2 == plSt)
                        return Zodiac.Iz;
                }
                // Rulership and exile are tested first. A planet that both rules a sign and is
                // exalted there reports only rulership.
                if (zod.Exaltat == plSt)
                    return Zodiac.Ex;
                else if (zod.Padenie == plSt)
                    return Zodiac.Fl;

                // Empty means no dignity. Its id and title are empty strings and its resource is
                // 0.
                return Zodiac.Empty;
            }
        }
    }

    /// <summary>
    /// Wraps a point for the second chart of a comparison. It reads and writes the instance's
    /// second-chart fields.
    /// </summary>
    public class SkyInstanceNameValue2 : SkyInstanceNameValue
    {
        static readonly List<SkyInstanceNameValue2> listInstAll2 = new List<SkyInstanceNameValue2>();
        public static List<SkyInstanceNameValue2> ListInstanceAll2 { get { return listInstAll2; } }

        static readonly List<SkyInstanceNameValue2> listInstGeo2 = new List<SkyInstanceNameValue2>();
        static readonly List<SkyInstanceNameValue2> listInstHelio2 = new List<SkyInstanceNameValue2>();

        public static List<SkyInstanceNameValue2> ListInstance2 { get { return AstroDataContext.IsHelioCentr ? listInstHelio2 : listInstGeo2; } }

        /// <summary>
        /// The same rules as InitGeoHelio apply here: call it once, after listInstAll2 is filled.
        /// </summary>
        public static void InitGeoHelio2()
        {
            listInstGeo2.AddRange(listInstAll2.Skip(1));
            listInstHelio2.AddRange(listInstAll2.Where((i) => { return i.Instance.PlanetEnum != Planet.Sun && i.Instance.PlanetEnum != Planet.Moon; }));
        }
        public static IEnumerable<SkyInstanceNameValue2> ListInstanceFullUse2 { get { return ListInstance2.Where((s) => { return s.Instance.IsFullUse1; }); } }

        public static IEnumerable<SkyInstanceNameValue2> ListInstanceUse2 { get { return ListInstance2.Where((s) => { return s.Instance.SettingValue1 != (int)UsingType.NoUse; }); } }

        public SkyInstanceNameValue2(SkyInstance inst) : base(inst) { }

        public override int ResId { get { return Instance.ResourceId2; } }

        public override float Value { get { return Instance.Value2; } set { Instance.Value2 = value; } }

        public override float ValueStart { get { return Instance.ValueStart2; } set { Instance.ValueStart2 = value; } }

        public override float ValueEnd { get { return Instance.ValueEnd2; } set { Instance.ValueEnd2 = value; } }

        public override bool IsSecond { get { return true; } }

        /// <summary>
        /// The houses are swapped relative to the base class. This chart's own houses are Hb2, and
        /// the other chart's houses are Hb.
        /// </summary>
        public override HouseSetting HouseInstance { get { return StaticAstroData.Hb2.GetHouseSetting(Instance.Value2); } }

        public override HouseSetting HouseInstance2 { get { return StaticAstroData.Hb.GetHouseSetting(Instance.Value2); } }
    }

    public class TimeZones
    {
        [SQLite.PrimaryKey]
        public int IdTimeZone { get; set; }

        public string TimeZoneName { get; set; }

        public override string ToString()
        {
            return TimeZoneName;
        }
    }

    /// <summary>
    /// One row holds the offset that is valid for a time zone from DateTimeSince onward. TimeZoneId
    /// refers to TimeZones.IdTimeZone.
    /// </summary>
    public class TimeZoneValues
    {
        [SQLite.PrimaryKey]
        public int IdValue { get; set; }

        public int TimeZoneId { get; set; }

        public DateTime DateTimeSince { get; set; }

        public float GmtValue { get; set; }
    }
    /////////////////////////////////////////
    public class Zodiac
    {
        /// <summary>
        /// Read from the "PredToBirthday" setting. It chooses how a sign's second ruler and second
        /// exile apply (see GetZodState).
        /// </summary>
        public static int DualRulerType { get; set; }
        /// <summary>
        /// These initial values are replaced by the stored settings in the static constructor.
        /// </summary>
        static int fireColor = 1, earthColor = 2, airColor = 4, waterColor = 3;
        public static readonly List<Zodiac> zodiacs;
        public static readonly Dictionary<int, Zodiac> dictZod;

        public static readonly Dictionary<int, Android.Graphics.Color> Colors = new Dictionary<int, Android.Graphics.Color>();
        static string space = " ";

        public static readonly IdTitle Ob = new IdTitle("Obitel", Android.App.Application.Context.GetString(2131362176), 2131362178);
        public static readonly IdTitle Iz = new IdTitle("Izgnanie", Android.App.Application.Context.GetString(2131362099), 2131362102);
        public static readonly IdTitle Ex = new IdTitle("Exaltation", Android.App.Application.Context.GetString(2131361967), 2131361970);
        public static readonly IdTitle Fl = new IdTitle("Padenie", Android.App.Application.Context.GetString(2131362203), 2131362205);
        public static readonly IdTitle Empty = new IdTitle(string.Empty, string.Empty, 0);

        /// <summary>
        /// The settings store must be readable before anything touches Zodiac, because every field
        /// here depends on it.
        /// </summary>
        static Zodiac()
        {
            fireColor = SettingsDataContext.Sdc["FireColor"].ObjToInt();
            earthColor = SettingsDataContext.Sdc["EarthColor"].ObjToInt();
            airColor = SettingsDataContext.Sdc["AirColor"].ObjToInt();
            waterColor = SettingsDataContext.Sdc["WaterColor"].ObjToInt();
            DualRulerType = SettingsDataContext.Sdc["PredToBirthday"].ObjToInt();

            // The signs must be added in zodiac order starting from Aries. The element colour
            // setters address them by index: fire is 0, 4 and 8, earth is 1, 5 and 9, air is 2, 6
            // and 10, water is 3, 7 and 11.
            List<Zodiac> zods = new List<Zodiac>();
            zods.Add(new Zodiac(Zod.Ari, 0, "♈", 2131361818, 2131361819, 2130968590, 2130968591,
                2130968592, 2130968593, 2130968594, 2130968595, fireColor));
            zods.Add(new Zodiac(Zod.Tau, 30, "♉", 2131362316, 2131362317, 2130968974, 2130968975,
                2130968976, 2130968977, 2130968978, 2130968979, earthColor));
            zods.Add(new Zodiac(Zod.Gem, 60, "♊", 2131361996, 2131361997, 2130968756, 2130968757,
                2130968758, 2130968759, 2130968760, 2130968761, airColor));
            zods.Add(new Zodiac(Zod.Cnc, 90, "♋", 2131361916, 2131361917, 2130968689, 2130968690,
                2130968691, 2130968692, 2130968693, 2130968694, waterColor));
            zods.Add(new Zodiac(Zod.Leo, 120, "♌", 2131362110, 2131362111, 2130968804, 2130968805,
                2130968806, 2130968807, 2130968808, 2130968809, fireColor));
            zods.Add(new Zodiac(Zod.Vir, 150, "♍", 2131362348, 2131362349, 2130969004, 2130969005,
                2130969006, 2130969007, 2130969008, 2130969009, earthColor));
            zods.Add(new Zodiac(Zod.Lib, 180, "♎", 2131362113, 2131362114, 2130968810, 2130968811,
                2130968812, 2130968813, 2130968814, 2130968815, airColor));
            zods.Add(new Zodiac(Zod.Sco, 210, "♏", 2131362254, 2131362255, 2130968943, 2130968944,
                2130968945, 2130968946, 2130968947, 2130968948, waterColor));
            zods.Add(new Zodiac(Zod.Sgr, 240, "♐", 2131362280, 2131362281, 2130968929, 2130968930,
                2130968931, 2130968932, 2130968933, 2130968934, fireColor));
            zods.Add(new Zodiac(Zod.Cap, 270, "♑", 2131361882, 2131361883, 2130968695, 2130968696,
                2130968697, 2130968698, 2130968699, 2130968700, earthColor));
            zods.Add(new Zodiac(Zod.Aqr, 300, "♒", 2131361815, 2131361816, 2130968584, 2130968585,
                2130968586, 2130968587, 2130968588, 2130968589, airColor));
            zods.Add(new Zodiac(Zod.Psc, 330, "♓", 2131362226, 2131362227, 2130968898, 2130968899,
                2130968900, 2130968901, 2130968902, 2130968903, waterColor));

            zodiacs = zods;
            // Keyed by the starting angle, which steps by 30 from 0 to 330. A lookup needs a
            // multiple of 30 in that range, or it throws.
            dictZod = zodiacs.ToDictionary((z) => { return z.Angle; });

            // Inv is padded with a space on each side so it can be placed between two names.
            Inv = space + Android.App.Application.Context.GetString(2131362098) + space;
            Vc = Android.App.Application.Context.GetString(2131362343);
            // Keys 0 to 5 match the image slots a sign can select.
            Colors.Add(0, Android.Graphics.Color.Rgb(255, 192, 0));
            Colors.Add(1, Android.Graphics.Color.Rgb(192, 0, 0));
            Colors.Add(2, Android.Graphics.Color.Rgb(0, 126, 0));
            Colors.Add(3, Android.Graphics.Color.Rgb(0, 160, 160));
            Colors.Add(4, Android.Graphics.Color.Blue);
            Colors.Add(5, Android.Graphics.Color.Purple);
        }

        public static string Inv { get; private set; }
        public static string Vc { get; private set; }

        Dictionary<int, int> dictResImg = new Dictionary<int, int>();

        /// <summary>
        /// Each prefix has the sign name appended once in the constructor. For example, "Lord"
        /// becomes "LordAri" for Aries. The setters later save under that same key, so these must
        /// stay per-instance fields and must not be shared.
        /// </summary>
        readonly string obit = "Lord", obit2 = "Obit2";
        readonly string izgn = "Desp", izgn2 = "Izgn2";
        readonly string exalt = "Exalt", fall = "Paden";
        readonly string tripDay = "TripDay", tripNit = "TripNit", tripOth = "TripOther";
        readonly string fas1 = "Fas1", fas2 = "Fas2", fas3 = "Fas3";

        /// <summary>
        /// n picks one of the six images resImg0 to resImg5. It must be 0 to 5, or the dictionary
        /// lookup throws.
        /// </summary>
        public Zodiac(Zod name, int angle, string symvol, int resTxt, int resTxt2,
            int resImg0, int resImg1, int resImg2, int resImg3, int resImg4, int resImg5, int n)
        {
            Zodiak = name;
            Angle = angle;
            // Each sign covers 30 degrees. For example, Leo runs from 120 to 150.
            AngleEnd = Angle + 30;
            Name = name.ToString();
            NameShow = Android.App.Application.Context.GetString(resTxt);
            NameShow2 = Android.App.Application.Context.GetString(resTxt2);
            Symvol = symvol;

            dictResImg.Add(0, resImg0);
            dictResImg.Add(1, resImg1);
            dictResImg.Add(2, resImg2);
            dictResImg.Add(3, resImg3);
            dictResImg.Add(4, resImg4);
            dictResImg.Add(5, resImg5);
            ResourceId = dictResImg[n];

            obit += name.ToString();
            idObit = SettingsDataContext.Sdc[obit].ObjToInt();
            Obitel = (Planet)idObit;
            obit2 += name.ToString();
            idObit2 = SettingsDataContext.Sdc[obit2].ObjToInt();
            Obitel2 = (Planet)idObit2;
            izgn += name.ToString();
            idIzgn = SettingsDataContext.Sdc[izgn].ObjToInt();
            Izgnanie = (Planet)idIzgn;
            izgn2 += name.ToString();
            idIzgn2 = SettingsDataContext.Sdc[izgn2].ObjToInt();
            Izgnanie2 = (Planet)idIzgn2;
            exalt += name.ToString();
            idExalt = SettingsDataContext.Sdc[exalt].ObjToInt();
            Exaltat = (Planet)idExalt;
            fall += name.ToString();
            idFall = SettingsDataContext.Sdc[fall].ObjToInt();
            Padenie = (Planet)idFall;
            tripDay += name.ToString();
            idTripDay = SettingsDataContext.Sdc[tripDay].ObjToInt();
            TriplicDay = (Planet)idTripDay;
            tripNit += name.ToString();
            idTripNit = SettingsDataContext.Sdc[tripNit].ObjToInt();
            TriplicNight = (Planet)idTripNit;
            tripOth += name.ToString();
            idTripOth = SettingsDataContext.Sdc[tripOth].ObjToInt();
            TriplicOther = (Planet)idTripOth;
            fas1 += name.ToString();
            idFas1 = SettingsDataContext.Sdc[fas1].ObjToInt();
            Face1 = (Planet)idFas1;
            fas2 += name.ToString();
            idFas2 = SettingsDataContext.Sdc[fas2].ObjToInt();
            Face2 = (Planet)idFas2;
            fas3 += name.ToString();
            idFas3 = SettingsDataContext.Sdc[fas3].ObjToInt();
            Face3 = (Planet)idFas3;
        }

        int idObit, idObit2, idIzgn, idIzgn2;
        int idExalt, idFall;
        int idTripDay, idTripNit, idTripOth;
        int idFas1, idFas2, idFas3;

        /// <summary>
        /// Each setter keeps the id, the Planet property and the stored setting in step.
        /// </summary>
        public int IdObit
        {
            get { return idObit; }
            set
            {
                idObit = value;
                Obitel = (Planet)idObit;
                SettingsDataContext.SetInt(obit, idObit);
            }
        }
        public int IdObit2
        {
            get { return idObit2; }
            set
            {
                idObit2 = value;
                Obitel2 = (Planet)idObit2;
                SettingsDataContext.SetInt(obit2, idObit2);
            }
        }
        public int IdIzgn
        {
            get { return idIzgn; }
            set
            {
                idIzgn = value;
                Izgnanie = (Planet)idIzgn;
                SettingsDataContext.SetInt(izgn, idIzgn);
            }
        }

        public int IdIzgn2
        {
            get { return idIzgn2; }
            set
            {
                idIzgn2 = value;
                Izgnanie2 = (Planet)idIzgn2;
                SettingsDataContext.SetInt(izgn2, idIzgn2);
            }
        }

        public int IdExalt
        {
            get { return idExalt; }
            set
            {
                idExalt = value;
                Exaltat = (Planet)idExalt;
                SettingsDataContext.SetInt(exalt, idExalt);
            }
        }

        public int IdFall
        {
            get { return idFall; }
            set
            {
                idFall = value;
                Padenie = (Planet)idFall;
                SettingsDataContext.SetInt(fall, idFall);
            }
        }

        public int IdTripDay
        {
            get { return idTripDay; }
            set
            {
                idTripDay = value;
                TriplicDay = (Planet)idTripDay;
                SettingsDataContext.SetInt(tripDay, idTripDay);
            }
        }

        public int IdTripNit
        {
            get { return idTripNit; }
            set
            {
                idTripNit = value;
                TriplicNight = (Planet)idTripNit;
                SettingsDataContext.SetInt(tripNit, idTripNit);
            }
        }

        public int IdTripOth
        {
            get { return idTripOth; }
            set
            {
                idTripOth = value;
                TriplicOther = (Planet)idTripOth;
                SettingsDataContext.SetInt(tripOth, idTripOth);
            }
        }

        public int IdFas1
        {
            get { return idFas1; }
            set
            {
                idFas1 = value;
                Face1 = (Planet)idFas1;
                SettingsDataContext.SetInt(fas1, idFas1);
            }
        }

        public int IdFas2
        {
            get { return idFas2; }
            set
            {
                idFas2 = value;
                Face2 = (Planet)idFas2;
                SettingsDataContext.SetInt(fas2, idFas2);
            }
        }

        public int IdFas3
        {
            get { return idFas3; }
            set
            {
                idFas3 = value;
                Face3 = (Planet)idFas3;
                SettingsDataContext.SetInt(fas3, idFas3);
            }
        }

        public int ResourceId { get; protected set; }

        Android.Graphics.Bitmap b;
        public Android.Graphics.Bitmap GetBitmap()
        {
            if (b == null)
                b = Android.Graphics.BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, ResourceId);
            return b;
        }

        Android.Graphics.Bitmap bm;
        int hw;
        /// <summary>
        /// Keeps a single scaled copy. A new size disposes the old copy and rescales from the
        /// full-size image, which is decoded once and then cached.
        /// </summary>
        public Android.Graphics.Bitmap GetBitmap(int size)
        {
            if (bm == null || hw != size)
            {
                hw = size;
                if (bm != null)
                    bm.Dispose();
                bm = Android.Graphics.Bitmap.CreateScaledBitmap(GetBitmap(), size, size, false);
            }
            return bm;
        }

        public Zod Zodiak { get; private set; }
        public int Angle { get; private set; }
        public int AngleEnd { get; private set; }
        public string Name { get; private set; }
        public string NameShow { get; private set; }
        public string NameShow2 { get; private set; }
        public string Symvol { get; private set; }

        public Planet Obitel { get; private set; }
        public Planet Obitel2 { get; private set; }
        public Planet Izgnanie { get; private set; }
        public Planet Izgnanie2 { get; private set; }
        public Planet Exaltat { get; private set; }
        public Planet Padenie { get; private set; }

        public Planet TriplicDay { get; private set; }
        public Planet TriplicNight { get; private set; }
        public Planet TriplicOther { get; private set; }
        public Planet Face1 { get; private set; }
        public Planet Face2 { get; private set; }
        public Planet Face3 { get; private set; }

        /// <summary>
        /// n must be 0 to 5. Both cached bitmaps are dropped, so the next call loads the new image.
        /// </summary>
        public void UpdateResourceId(int n)
        {
            ResourceId = dictResImg[n];
            b = bm = null;
        }

        /// <summary>
        /// Saves the choice and repaints Aries, Leo and Sagittarius. The indices depend on the
        /// order of the list.
        /// </summary>
        public static int FireColor
        {
            get { return fireColor; }
            set
            {
                fireColor = value;
                SettingsDataContext.SetInt("FireColor", value);
                zodiacs[0].UpdateResourceId(value);
                zodiacs[4].UpdateResourceId(value);
                zodiacs[8].UpdateResourceId(value);
            }
        }

        public static int EarthColor
        {
            get { return earthColor; }
            set
            {
                earthColor = value;
                SettingsDataContext.SetInt("EarthColor", value);
                zodiacs[1].UpdateResourceId(value);
                zodiacs[5].UpdateResourceId(value);
                zodiacs[9].UpdateResourceId(value);
            }
        }

        public static int AirColor
        {
            get { return airColor; }
            set
            {
                airColor = value;
                SettingsDataContext.SetInt("AirColor", value);
                zodiacs[2].UpdateResourceId(value);
                zodiacs[6].UpdateResourceId(value);
                zodiacs[10].UpdateResourceId(value);
            }
        }

        public static int WaterColor
        {
            get { return waterColor; }
            set
            {
                waterColor = value;
                SettingsDataContext.SetInt("WaterColor", value);
                zodiacs[3].UpdateResourceId(value);
                zodiacs[7].UpdateResourceId(value);
                zodiacs[11].UpdateResourceId(value);
            }
        }

        /// <summary>
        /// Only type 1 takes day or night into account. At night the second ruler is used unless it
        /// is Planet.Earth. eph must not be null in type 1.
        /// </summary>
        public Planet GetCurObitel(EphemeridesMidle eph)
        {
            if (DualRulerType == 1)
            {
                if (!eph.DayBirth() && Obitel2 != Planet.Earth)
                    return Obitel2;
                else
                    return Obitel;
            }
            else
            {
                return Obitel;
            }
        }

        /// <summary>
        /// Type 0 returns the second ruler as it stands. For other values beyond 1, the second
        /// ruler is returned only if it is after the Moon and retrograde, and SkyInstance.DictInst
        /// must contain it.
        /// </summary>
        public Planet GetCurObitel2(EphemeridesMidle eph)
        {
            if (DualRulerType == 0)
            {
                return Obitel2;
            }
            else if (DualRulerType == 1)
            {
                if (!eph.DayBirth() && Obitel2 != Planet.Earth)
                    return Obitel2;
                else
                    return Obitel;
            }
            else
            {
                if (Obitel2 > Planet.Moon && eph.IsRetrograde(SkyInstance.DictInst[Obitel2]))
                    return Obitel2;
                else
                    return Obitel;
            }
        }

        /// <summary>
        /// This mirrors GetCurObitel for the exile planet.
        /// </summary>
        public Planet GetCurIzgnan(EphemeridesMidle eph)
        {
            if (DualRulerType == 1)
            {
                if (!eph.DayBirth() && Izgnanie2 != Planet.Earth)
                    return Izgnanie2;
                else
                    return Izgnanie;
            }
            else
            {
                return Izgnanie;
            }
        }
        /// <summary>
        /// This mirrors GetCurObitel2 for the exile planet.
        /// </summary>
        public Planet GetCurIzgnan2(EphemeridesMidle eph)
        {
            if (DualRulerType == 0)
            {
                return Izgnanie2;
            }
            else if (DualRulerType == 1)
            {
                if (!eph.DayBirth() && Izgnanie2 != Planet.Earth)
                    return Izgnanie2;
                else
                    return Izgnanie;
            }
            else
            {
                if (Izgnanie2 > Planet.Moon && eph.IsRetrograde(SkyInstance.DictInst[Izgnanie2]))
                    return Izgnanie2;
                else
                    return Izgnanie;
            }
        }

        /// <summary>
        /// Groups the planets that lie in this sign, from Angle up to AngleEnd, under the sign's
        /// quality. QualityZod must contain every sign.
        /// </summary>
        public GroupCrossInstances GetGroupCrossInstances(IEnumerable<SkyInstance> planets)
        {
            return new GroupCrossInstances(ElementQualiryViewModel.QualityZod[this.Zodiak], planets.Where((p) => { return p.InRange(this.Angle, this.AngleEnd); }));
        }

        /// <summary>
        /// This does the same for the sign's element, so ElementZod must contain every sign.
        /// </summary>
        public GroupElementInstances GetGroupElementInstances(IEnumerable<SkyInstance> planets)
        {
            return new GroupElementInstances(ElementQualiryViewModel.ElementZod[this.Zodiak], planets.Where((p) => { return p.InRange(this.Angle, this.AngleEnd); }));
        }
    }
}
