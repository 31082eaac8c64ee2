/*
 * Builds a fixed catalogue of chart objects (planets, minor bodies, nodes, points and lots) the
 * first time the type is used. It then serves per-object use settings, icon bitmaps and filtered
 * views of that catalogue. The static constructor creates every SkyInstance in a set order and
 * appends LotInstance entries to a shared list. It then derives fixed slices and a lookup
 * dictionary from list positions. Each instance reads its chart-one use mode from
 * SettingsDataContext when constructed, and SetRadix2Settings loads a second chart's mode under a
 * numbered key. The static filter properties check AstroDataContext.IsHelioCentr on every read, so
 * their results follow the current mode.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.App;
using System.Linq;
using System;
 
using Android.Content.Res;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsFree
{
    public class  SkyInstance : ObjectSetting
    {
        /// <summary>
        /// Fixed-order list of the bodies and points created in the static constructor. The Planets
        /// slices and the dictionary depend on positions in it, so inserting an entry before Pluto
        /// shifts all of them.
        /// </summary>
        static List<SkyInstance> skyInst;
        
        /// <summary>
        /// Holds the contents of skyInst followed by every entry in LotInstance.ListLotInst at the
        /// moment the static constructor ran.
        /// </summary>
        static List<SkyInstance> allInst;
        /// <summary>
        /// Filled only from Planets11, so a Planet outside the first eleven entries has no key, and
        /// indexing with it throws KeyNotFoundException.
        /// </summary>
        static Dictionary<Planet, SkyInstance> dictInst;
        
        
        /// <summary>
        /// Loads the use mode for chart n. For any n other than 2 it builds a numbered settings key
        /// from the enum name and recomputes all four chart-two flags; e.g. Mars with n = 3 reads
        /// key "Mars3". The key stays in SkyInstanceNameKey until the next call.
        /// </summary>
        public override void SetRadix2Settings(int n)
        {
            if(n != 2) 
            {
                SkyInstanceNameKey = SkyInstanceNameEnum + n.ToString();
           
                //value1
                usingType1 = (UsingType)SettingsDataContext.Sdc[SkyInstanceNameKey].ObjToInt();
                // Exactly one of these four flags is true when the stored integer matches one of
                // the four modes; otherwise all four end up false.
                noUse1 =  usingType1 == UsingType.NoUse;
                useButNoAsp1 = usingType1 == UsingType.UseButNoAsp;
                fullUse1 = usingType1 == UsingType.UseAndCalcAsp;
                fullUseDraw1 = usingType1 == UsingType.UseAndDrawAsp; 
            }
            else
            {
                // Only the enum is copied here; noUse1, useButNoAsp1, fullUse1 and fullUseDraw1
                // keep their previous values.
                usingType1 = usingType0;
            }
        }
        int aspGroupNumber = 0;
        /// <summary>
        /// Setting the group also writes it to SettingsDataContext under "Group" plus the enum
        /// name, the same key the constructor reads back.
        /// </summary>
        public int AspGroupNumber 
        { 
            get { return aspGroupNumber; } 
            set
            {
                aspGroupNumber = value;
                SettingsDataContext.SetInt("Group" + SkyInstanceNameEnum,aspGroupNumber);
            }
        }
        

        

        /// <summary>
        /// Materialized copy of Planets10 taken once in the static constructor, so later changes to
        /// skyInst do not alter it.
        /// </summary>
        static List<SkyInstance> listLords;
        public static List<SkyInstance> ListLords { get { return listLords; } }
        public static List<SkyInstance> ListSkyInst { get { return skyInst; } }
        public static List<SkyInstance> ListAllInst { get { return allInst; } }
        public static Dictionary<Planet, SkyInstance> DictInst { get { return dictInst;}}

        /// <summary>
        /// ids = resId0, resId, resId2, resName
        /// </summary>
        public SkyInstance(Planet pl, int resId0, int resId, int resId2, int resName, Func<Ephemerides, float> funcBase, Func<EphemeridesMidle, float> funcEph, Func<EphemeridesMidle, string> funcState)
        {
            // The three delegates read this object's position or state from ephemeris records;
            // they are stored as given and not called here.
            this.PlanetEnum = pl;
            ResourceId0 = resId0;
            ResourceId = resId; 
            ResourceId2 = resId2;
            ResName = resName;
            PropertyFunc = funcBase;
            PropertyFuncDegree = funcEph;
            PropertyFuncState = funcState;
            // The enum key and the name key both start as the enum name. SkyInstanceName is looked
            // up from string resource resName, so Application.Context must be usable when the
            // static constructor creates these objects.
            SkyInstanceNameEnum = SkyInstanceNameKey  = pl.ToString();
            SkyInstanceName = Application.Context.GetString(resName);
            int ut = 0;
            // Only enum values below 10 read a stored mode and aspect group; every other object
            // starts with mode (UsingType)0 and group 0.
            if((int)PlanetEnum < 10)
            {
                ut = SettingsDataContext.Sdc[SkyInstanceNameEnum].ObjToInt();
                aspGroupNumber = SettingsDataContext.Sdc["Group" + SkyInstanceNameEnum].ObjToInt();
            }
            // Both charts start with the same mode; SetRadix2Settings later replaces the chart-two
            // mode.
            this.usingType0 = this.usingType1 = (UsingType)ut;
            // Sets just the chart-one flag for the mode read. A value matching no case sets none,
            // and nothing here clears a flag.
            switch(usingType0)
            {
                case UsingType.NoUse:
                    noUse0 = true;
                    break;
                case UsingType.UseButNoAsp:
                    useButNoAsp0 = true;
                    break;
                case UsingType.UseAndCalcAsp:
                    fullUse0 = true;
                    break;
                case UsingType.UseAndDrawAsp:
                    fullUseDraw0 = true;
                    break;
            }
        }


        
        
        /// <summary>
        /// Source bitmaps decoded from ResourceId and ResourceId2 on first request and then kept;
        /// no method here disposes them.
        /// </summary>
        Bitmap b;
        Bitmap b2;
        /// <summary>
        /// Each scaled cache (bm, bm2, bm3) records the edge length it was made for in bmSize,
        /// bmSize2 and bmSize3 respectively.
        /// </summary>
        int bmSize, bmSize2, bmSize3;
        Bitmap  bm, bm2, bm3;
       
        /// <summary>
        /// Returns a square copy of the ResourceId bitmap at size by size pixels, rebuilt only when
        /// the requested size differs from the cached one. E.g. calls with 48, 48, 64 create two
        /// scaled bitmaps. The 48 copy is disposed when the 64 copy replaces it, so callers should
        /// not keep an earlier result across a size change.
        /// </summary>
        public Bitmap GetBitmap(int size)
        {
            if(bm == null || bmSize != size)
            {
                bmSize = size;
                // Disposing before replacing releases the old bitmap; a caller still drawing the
                // previous result would then use a disposed object.
                if(bm != null) bm.Dispose();
                bm = Bitmap.CreateScaledBitmap(GetBitmap(),size,size,false);
            }
            return bm;
        }
        
        /// <summary>
        /// Drops the references to the first two scaled caches without disposing them, so the next
        /// GetBitmap(size) or GetBitmap2(size) builds fresh copies. bm3 and the source bitmaps are
        /// kept.
        /// </summary>
        public void NullBitmap()
        {
            bm = bm2 = null;
        }

        /// <summary>
        /// Same caching rule as GetBitmap(size), but scaled from the ResourceId2 source.
        /// </summary>
        public Bitmap GetBitmap2(int size)
        {
            if(bm2 == null || bmSize2 != size)
            {
                bmSize2 = size;
                if(bm2 != null) bm2.Dispose();
                bm2 = Bitmap.CreateScaledBitmap(GetBitmap2(),size,size,false); 
            }
            return bm2;
        }

        /// <summary>
        /// Also scales the ResourceId2 source, but into its own cache, so two sizes of that icon
        /// can be held at once, e.g. 32 in bm2 and 96 in bm3.
        /// </summary>
        public Bitmap GetBitmap3(int size)
        {
            if(bm3 == null || bmSize3 != size)
            {
                bmSize3 = size;
                if(bm3 != null) bm3.Dispose();
                bm3 = Bitmap.CreateScaledBitmap(GetBitmap2(),size,size,false); 
            }
            return bm3;
        }

        /// <summary>
        /// Decodes on the first call only. ResourceId0 is stored by the constructor, but no bitmap
        /// method here reads it.
        /// </summary>
        public Bitmap GetBitmap()
        {
            
            if(b == null)
            {
                // BitmapFactory.DecodeResource can scale the image for the device density, so the
                // sized copies are made from that decoded bitmap, not the raw file.
                b = BitmapFactory.DecodeResource(Application.Context.Resources, ResourceId);
            }
            return b;
        
        }
        
        public Bitmap GetBitmap2()
        {
            if(b2 == null)
            {
                b2 = BitmapFactory.DecodeResource(Application.Context.Resources, ResourceId2);
            }
            return b2;
        }

        
        public Planet PlanetEnum { get; protected set; }
        

        
        public int ResName { get; private set; }
        

        public int FirdarLength { get; set; }
        public Func<EphemeridesMidle, float> PropertyFuncDegree { get; protected set; }
        public Func<Ephemerides, float> PropertyFunc { get; protected set; }
        public Func<EphemeridesMidle, string> PropertyFuncState { get; protected set; }
        

        
        /// <summary>
        /// InRange compares Value against 0 and 360, so it is expected in degrees within that
        /// range.
        /// </summary>
        public float Value { get; set; }
        public float Value2 { get; set; }
        public float ValueStart { get; set; }
        public float ValueStart2 { get; set; }
        public float ValueEnd { get; set; }
        public float ValueEnd2 { get; set; }
        static IEnumerable<SkyInstance> planets10;
        public static IEnumerable<SkyInstance> Planets10 { get { return planets10; } }
        static IEnumerable<SkyInstance> planets11;
        public static IEnumerable<SkyInstance> Planets11 { get { return planets11; } }
        static IEnumerable<SkyInstance> planets7;
        public static IEnumerable<SkyInstance> Planets7 { get { return planets7; } }
        /// <summary>
        /// Objects whose chart-one mode counts as full use. In heliocentric mode the object with
        /// enum value 0 and the Moon are left out; otherwise Earth is left out. The branch is
        /// chosen when the property is read, but the flags are checked lazily when the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<SkyInstance> PlanetFullUse0 
        { 
            get 
            {
                if(AstroDataContext.IsHelioCentr)
                        return skyInst.Where(p => (int)p.PlanetEnum != 0 && p.PlanetEnum != Planet.Moon && p.IsFullUse0);
                else
                        return skyInst.Where(p => p.PlanetEnum != Planet.Earth && p.IsFullUse0);
            }
        }
        /// <summary>
        /// Same exclusions, keeping objects whose chart-one setting value is nonzero, so any mode
        /// other than the zero value passes, not just full use.
        /// </summary>
        public static IEnumerable<SkyInstance> ObjectsToUse0 
        { 
            get
            {
                if(AstroDataContext.IsHelioCentr)
                    return skyInst.Where(p => (int)p.PlanetEnum != 0 && p.PlanetEnum != Planet.Moon && (int)p.SettingValue0 != 0);
                else
                    return skyInst.Where(p => p.PlanetEnum != Planet.Earth && (int)p.SettingValue0 != 0);
            }
        }
        /// <summary>
        /// Chart-two counterpart of PlanetFullUse0, filtering on IsFullUse1.
        /// </summary>
        public static IEnumerable<SkyInstance> PlanetFullUse1 
        { 
            get 
            {
                if(AstroDataContext.IsHelioCentr)
                        return skyInst.Where(p => (int)p.PlanetEnum != 0 && p.PlanetEnum != Planet.Moon && p.IsFullUse1);
                else
                        return skyInst.Where(p => p.PlanetEnum != Planet.Earth && p.IsFullUse1);
            }
        }
        /// <summary>
        /// Chart-two counterpart of ObjectsToUse0, filtering on SettingValue1.
        /// </summary>
        public static IEnumerable<SkyInstance> ObjectsToUse1 
        { 
            get
            {
                if(AstroDataContext.IsHelioCentr)
                    return skyInst.Where(p => (int)p.PlanetEnum != 0 && p.PlanetEnum != Planet.Moon && (int)p.SettingValue1 != 0);
                else
                    return skyInst.Where(p => p.PlanetEnum != Planet.Earth && (int)p.SettingValue1 != 0);
            }
        }
        /// <summary>
        /// Objects used in at least one of the two charts, i.e. a nonzero SettingValue0 or
        /// SettingValue1, with the same heliocentric exclusions.
        /// </summary>
        public static IEnumerable<SkyInstance> ObjectsToIntegressy 
        { 
            get
            {
                if(AstroDataContext.IsHelioCentr)
                    return skyInst.Where(p => (int)p.PlanetEnum != 0 && p.PlanetEnum != Planet.Moon && ((int)p.SettingValue0 != 0 || (int)p.SettingValue1 != 0));
                else
                    return skyInst.Where(p => p.PlanetEnum != Planet.Earth && ((int)p.SettingValue0 != 0 || (int)p.SettingValue1 != 0));
            }
        }

        /// <summary>
        /// Tests whether Value lies on the arc from angle1 to angle2, running in increasing degrees
        /// and wrapping at 360; the start is inclusive and the end exclusive. Objects whose
        /// chart-one mode is NoUse never count as in range. Example: angle1 = 350 and angle2 = 10
        /// take the wrap branch, so Value 355 or 5 is inside and 180 is not.
        /// </summary>
        public bool InRange(double angle1, double angle2)
        {
            if(usingType0 == UsingType.NoUse) return false;
            if(angle1 < angle2)
            {
                return Value >= angle1 && Value < angle2;
            }
            // Also reached when angle1 equals angle2. Then any Value from 0 to below 360 passes
            // one of the two tests, so the arc counts as the full circle.
            return (Value >= angle1 && Value < 360f) || (Value >= 0f && Value < angle2);
        }




        /// <summary>
        /// Runs once, on first use of the type, and builds the whole catalogue, so
        /// SettingsDataContext.Sdc and Application.Context must already be usable then. Entry order
        /// matters: Earth comes first, then Sun through Pluto, because the slices at the end take
        /// list positions, not enum values.
        /// </summary>
        static SkyInstance()
        {
            skyInst = new List<SkyInstance>();
            allInst = new List<SkyInstance>();
            dictInst = new Dictionary<Planet, SkyInstance>();

            // Each entry passes the planet, three image resource ids, a name resource id and three
            // ephemeris accessors. Entries after Pluto pass NullValue for both position accessors.
            skyInst.Add(new SkyInstance(Planet.Earth, 2130968736, 2130968735, 2130968737, 2131361951,
                          eph => eph.Earth, eph => eph.Earth, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Sun, 2130968969, 2130968969, 2130968970, 2131362087,
                          eph => eph.Sun, eph => eph.Sun, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Moon, 2130968837, 2130968837, 2130968842, 2131362071,
                          eph => eph.Moon, eph => eph.Moon, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Mercury, 2130968829, 2130968828, 2130968830, 2131362070,
                          eph => eph.Mercury, eph => eph.Mercury, eph => eph.MercuryState));

            skyInst.Add(new SkyInstance(Planet.Venus, 2130968999, 2130968998, 2130969000, 2131362092,
                          eph => eph.Venus, eph => eph.Venus, eph => eph.VenusState));

            skyInst.Add(new SkyInstance(Planet.Mars, 2130968826, 2130968825, 2130968827, 2131362069,
                          eph => eph.Mars, eph => eph.Mars, eph => eph.MarsState));

            skyInst.Add(new SkyInstance(Planet.Jupiter, 2130968796, 2130968795, 2130968797, 2131362064,
                          eph => eph.Jupiter, eph => eph.Jupiter, eph => eph.JupiterState));

            skyInst.Add(new SkyInstance(Planet.Saturn, 2130968939, 2130968938, 2130968940, 2131362084,
                          eph => eph.Saturn, eph => eph.Saturn, eph => eph.SaturnState));

            skyInst.Add(new SkyInstance(Planet.Uranus, 2130968990, 2130968989, 2130968991, 2131362089,
                          eph => eph.Uranus, eph => eph.Uranus, eph => eph.UranusState));

            skyInst.Add(new SkyInstance(Planet.Neptune, 2130968864, 2130968863, 2130968865, 2131362072,
                          eph => eph.Neptune, eph => eph.Neptune, eph => eph.NeptuneState));

            skyInst.Add(new SkyInstance(Planet.Pluto, 2130968908, 2130968907, 2130968909, 2131362078,
                          eph => eph.Pluto, eph => eph.Pluto, eph => eph.PlutoState));

            skyInst.Add(new SkyInstance(Planet.Irida, 2130968790, 2130968789, 2130968791, 2131362062,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Makemake, 2130968823, 2130968822, 2130968824, 2131362125,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Haumea, 2130968766, 2130968765, 2130968767, 2131362015,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Sedna, 2130968952, 2130968951, 2130968953, 2131362260,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Hiron, 2130968718, 2130968717, 2130968719, 2131362061,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Fall, 2130968744, 2130968743, 2130968745, 2131362058,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Junona, 2130968793, 2130968792, 2130968794, 2131362063,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Vesta, 2130969002, 2130969001, 2130969003, 2131362093,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Pallada, 2130968896, 2130968895, 2130968897, 2131362077,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Cerera, 2130968705, 2130968704, 2130968706, 2131362056,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Hygea, 2130968781, 2130968780, 2130968782, 2131362036,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Eros, 2130968741, 2130968740, 2130968742, 2131361963,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Psyche, 2130968920, 2130968919, 2130968921, 2131362228,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Sappho, 2130968936, 2130968935, 2130968937, 2131362251,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Ness, 2130968867, 2130968866, 2130968868, 2131362159,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Asbol, 2130968597, 2130968596, 2130968598, 2131361821,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Chariklo, 2130968708, 2130968707, 2130968709, 2131361895,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.NodeUpTrue, 2130968881, 2130968880, 2130968882, 2131362076,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.NodeDownTrue, 2130968872, 2130968871, 2130968873, 2131362074,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Lilit, 2130968817, 2130968816, 2130968818, 2131362067,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.WhiteMoon, 2130969014, 2130969013, 2130969015, 2131362095,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Selena, 2130968955, 2130968954, 2130968956, 2131362085,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.NodeUpMidle, 2130968878, 2130968877, 2130968879, 2131362075,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.NodeDownMidle, 2130968875, 2130968874, 2130968876, 2131362073,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.LilitInt, 2130968820, 2130968819, 2130968821, 2131362068,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.SelenaInt, 2130968958, 2130968957, 2130968959, 2131362086,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Kupidon, 2130968802, 2130968801, 2130968803, 2131362066,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Zevs, 2130969017, 2130969016, 2130969018, 2131362096,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Admetos, 2130968579, 2130968578, 2130968580, 2131362053,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Apollon, 2130968582, 2130968581, 2130968583, 2131362054,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Kronos, 2130968799, 2130968798, 2130968800, 2131362065,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Vulkan, 2130969011, 2130969010, 2130969012, 2131362094,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Poseidon, 2130968911, 2130968910, 2130968912, 2131362079,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Gades, 2130968754, 2130968753, 2130968755, 2131362059,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Prozerpina, 2130968917, 2130968916, 2130968918, 2131362081,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Priap, 2130968914, 2130968913, 2130968915, 2131362080,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Razi, 2130968926, 2130968925, 2130968927, 2131362083,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Haurang, 2130968769, 2130968768, 2130968770, 2131362060,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Vanand, 2130968996, 2130968995, 2130968997, 2131362091,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Vakshia, 2130968993, 2130968992, 2130968994, 2131362090,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Rapitvina, 2130968923, 2130968922, 2130968924, 2131362082,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Druge, 2130968733, 2130968732, 2130968734, 2131362057,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));
            
            skyInst.Add(new SkyInstance(Planet.Tishtar, 2130968985, 2130968984, 2130968986, 2131362088,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            skyInst.Add(new SkyInstance(Planet.Aza, 2130968676, 2130968675, 2130968677, 2131362055,
                          eph => eph.NullValue, eph => eph.NullValue, eph => eph.OtherState));

            // Copied before any lots are added, so allInst holds the bodies first and the lots
            // after them.
            allInst.AddRange(skyInst);

            //LOT
            string s0, s3;
            // Chooses, by interface language, the two prefix letters that some lot formula
            // templates below embed.
            if(NamedInstance.IsRus)
            {
                s0 = "Д";s3 = "У";
            }
            else
            {
                if(MainActivity.CurLang == 2) s0 = "H";else s0 = "C";
                s3 = "R";
            }
            // Lots go into the list owned by LotInstance. The templates use {0} and {1}
            // placeholders, and the two trailing arguments are name resource ids; entries whose
            // template has only {0} pass 0 as the second id.
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebCross, 2130968726, 2130968725, 2130968727, 2131362003, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362069, 2131362084));
            
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebFortuna, 2130968747, 2130968746, 2130968748, 2131362005, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362071, 2131362087));

            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebSocroven, 2130968702, 2130968701, 2130968703, 2131362011, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362087, 2131362071));

            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebStone, 2130968967, 2130968966, 2130968968, 2131362012,
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362084, 2131362069));

            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebHappy, 2130968763, 2130968762, 2130968764, 2131362006, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362092, 2131362064));
            
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebHealth, 2130968772, 2130968771, 2130968773, 2131362007, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362087, 2131362064));
            
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebIllness, 2130968785, 2130968784, 2130968786, 2131362008, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362071, 2131362084));

            // The letter held in s3 is joined into the template text, so this formula string
            // depends on the language branch above.
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebLove, 2130968775, 2130968774, 2130968776, 2131362009, 
                          eph => eph.NullValue, "Asc±({0}-" + s3 + "4)", 2131362092, 0));
            
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebCherva, 2130968715, 2130968714, 2130968716, 2131362001, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362092, 2131362087));
            
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebChildren, 2130968679, 2130968678, 2130968680, 2131362002, 
                          eph => eph.NullValue, "Asc±({0}-{1})", 2131362070, 2131362078));
            
            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebMoney, 2130968835, 2130968834, 2130968836, 2131362010, 
                          eph => eph.NullValue, "Asc±(" + s3 + "2-{0})", 2131362084, 0));

            LotInstance.ListLotInst.Add(new LotInstance(Planet.GrebDeath, 2130968729, 2130968728, 2130968730, 2131362004, 
                          eph => eph.NullValue, "Asc±(" + s0 + "8-{0})", 2131362071, 0));
            

            // Appends every lot in the shared list, including any that were added there before
            // this constructor ran.
            allInst.AddRange(LotInstance.ListLotInst);

            // Slices are counted by skyInst position: Planets10 is Sun to Pluto, Planets11 is
            // Earth to Pluto, and Planets7 is Sun to Saturn. All three are deferred queries over
            // skyInst, so they reflect the list each time they are enumerated.
            planets10 = skyInst.Skip(1).Take(10);
            planets11 = skyInst.Take(11);
            planets7 = skyInst.Skip(1).Take(7);
            // ToList fixes the ten lords now, unlike the deferred Planets10 query it reads.
            listLords = Planets10.ToList();

            
            // Only these eleven objects get dictionary entries; Add would throw if two of them
            // shared a Planet value.
            foreach(var v in Planets11)
            {
                dictInst.Add(v.PlanetEnum, v);
            }
        
        }
    }
}
