using System.Collections.Generic;

namespace AstrologicalChartsFree
    {
    /// <summary>
    /// Line thickness and aspect glyph tables are keyed by the icon size in pixels; Key defaults to
    /// 32.
    /// </summary>
    public static class ImgResWrap
        {
        public static int Key { get; set; } = 32;
        public static int Size { get; set; }
        /// <summary>
        /// Sizes not listed here throw on indexer lookup; valid sizes are 12, 16, 20, 24, 28, 32,
        /// 36, 48 and 64.
        /// </summary>
        public static readonly Dictionary<int, float> ThicnessBig = new Dictionary<int, float>();
        public static readonly Dictionary<int, float> ThicnessSmall = new Dictionary<int, float>();
        public static readonly Dictionary<int, int> Asp0 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp30 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp45 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp60 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp90 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp120 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp135 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp150 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp180 = new Dictionary<int, int>();
        static ImgResWrap()
            {
            // Big lines grow with size, from 1 at 12 and 16 up to 4 at 64.
            ThicnessBig.Add(16, 1.0f);
            ThicnessBig.Add(12, 1);
            ThicnessBig.Add(20, 1.5f);
            ThicnessBig.Add(24, 1.5f);
            ThicnessBig.Add(28, 2.0f);
            ThicnessBig.Add(32, 2.0f);
            ThicnessBig.Add(36, 2);
            ThicnessBig.Add(48, 3);
            ThicnessBig.Add(64, 4);
            // Small lines grow more slowly, from 1 up to 2.5 at 64.
            ThicnessSmall.Add(16, 1.0f);
            ThicnessSmall.Add(12, 1.0f);
            ThicnessSmall.Add(20, 1.2f);
            ThicnessSmall.Add(24, 1.2f);
            ThicnessSmall.Add(28, 1.6f);
            ThicnessSmall.Add(32, 1.6f);
            ThicnessSmall.Add(36, 1.6f);
            ThicnessSmall.Add(48, 2.0f);
            ThicnessSmall.Add(64, 2.5f);
            // Every aspect table holds eight glyph choices under indexes 0..7; a stored index
            // outside that range throws on lookup.
            Asp0.Add(0, Resource.Drawable.d0a5md);
            Asp0.Add(1, Resource.Drawable.d0c6md);
            Asp0.Add(2, Resource.Drawable.d0cmd);
            Asp0.Add(3, Resource.Drawable.d0d6md);
            Asp0.Add(4, Resource.Drawable.d0d6td);
            Asp0.Add(5, Resource.Drawable.d0d8md);
            Asp0.Add(6, Resource.Drawable.d0md);
            Asp0.Add(7, Resource.Drawable.d0omd);
            Asp30.Add(0, Resource.Drawable.d30d6ad);
            Asp30.Add(1, Resource.Drawable.d30d6bd);
            Asp30.Add(2, Resource.Drawable.d30d6md);
            Asp30.Add(3, Resource.Drawable.d30d6od);
            Asp30.Add(4, Resource.Drawable.d30d8md);
            Asp30.Add(5, Resource.Drawable.d30md);
            Asp30.Add(6, Resource.Drawable.d30od);
            Asp30.Add(7, Resource.Drawable.d30od6);
            Asp45.Add(0, Resource.Drawable.d45d7bd); 
            Asp45.Add(1, Resource.Drawable.d45d8md);
            Asp45.Add(2, Resource.Drawable.d45d8od); 
            Asp45.Add(3, Resource.Drawable.d45md); 
            Asp45.Add(4, Resource.Drawable.d45omd); 
            Asp45.Add(5, Resource.Drawable.d45omd6);
            Asp45.Add(6, Resource.Drawable.d45od); 
            Asp45.Add(7, Resource.Drawable.d45sd); 
            Asp60.Add(0, Resource.Drawable.d60a5mdm); 
            Asp60.Add(1, Resource.Drawable.d60a5mmd); 
            Asp60.Add(2, Resource.Drawable.d60a5ssd); 
            Asp60.Add(3, Resource.Drawable.d60amd); 
            Asp60.Add(4, Resource.Drawable.d60md); 
            Asp60.Add(5, Resource.Drawable.d60od); 
            Asp60.Add(6, Resource.Drawable.d60od7); 
            Asp60.Add(7, Resource.Drawable.d60sd); 
            Asp90.Add(0, Resource.Drawable.d90cd); 
            Asp90.Add(1, Resource.Drawable.d90d); 
            Asp90.Add(2, Resource.Drawable.d90d6d); 
            Asp90.Add(3, Resource.Drawable.d90d8md);
            Asp90.Add(4, Resource.Drawable.d90s);
            Asp90.Add(5, Resource.Drawable.d90sysd);
            Asp90.Add(6, Resource.Drawable.d90sysdz);
            Asp90.Add(7, Resource.Drawable.d90yuyd);
            Asp120.Add(0, Resource.Drawable.d120d6d);
            Asp120.Add(1, Resource.Drawable.d120d7a5d);
            Asp120.Add(2, Resource.Drawable.d120d8d);
            Asp120.Add(3, Resource.Drawable.d120d8d6d);
            Asp120.Add(4, Resource.Drawable.d120d8mmd);
            Asp120.Add(5, Resource.Drawable.d120dmd);
            Asp120.Add(6, Resource.Drawable.d120dod);
            Asp120.Add(7, Resource.Drawable.d120dod6);
            Asp135.Add(0, Resource.Drawable.d135cd);
            Asp135.Add(1, Resource.Drawable.d135d8cd);
            Asp135.Add(2, Resource.Drawable.d135sd);
            Asp135.Add(3, Resource.Drawable.d135sx); 
            Asp135.Add(4, Resource.Drawable.d135sxd); 
            Asp135.Add(5, Resource.Drawable.d135sxdd6); 
            Asp135.Add(6, Resource.Drawable.d135sxdd8); 
            Asp135.Add(7, Resource.Drawable.d135sxdd8md); 
            Asp150.Add(0, Resource.Drawable.d150d8mad); 
            Asp150.Add(1, Resource.Drawable.d150d8maxd);
            Asp150.Add(2, Resource.Drawable.d150d8md);
            Asp150.Add(3, Resource.Drawable.d150s); 
            Asp150.Add(4, Resource.Drawable.d150sd); 
            Asp150.Add(5, Resource.Drawable.d150sdd8m); 
            Asp150.Add(6, Resource.Drawable.d150smad); 
            Asp150.Add(7, Resource.Drawable.d150sbd); 
            Asp180.Add(0, Resource.Drawable.d180cccd);
            Asp180.Add(1, Resource.Drawable.d180cd); 
            Asp180.Add(2, Resource.Drawable.d180d6cd); 
            Asp180.Add(3, Resource.Drawable.d180dd6d); 
            Asp180.Add(4, Resource.Drawable.d180s); 
            Asp180.Add(5, Resource.Drawable.d180sd); 
            Asp180.Add(6, Resource.Drawable.d180sd6d); 
            Asp180.Add(7, Resource.Drawable.d180sd6od);
            }
        }
    }
