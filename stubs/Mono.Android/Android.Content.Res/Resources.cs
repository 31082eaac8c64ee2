// Stand-in for Android.Content.Res (Mono.Android): Resources, Configuration, AssetManager.
// Ids map back to names through aapt's R.txt (copied to the output as Resources/R.txt);
// strings, layouts, menus and drawables are read from the app's Resources folder in the output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public int SmallestScreenWidthDp { get; set; }
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>The app's assets: the files copied to the output's Assets folder.</summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static Resources instance;
        /// <summary>The app's resources, shared by every context as on Android.</summary>
        internal static Resources Instance => instance ??= new Resources();

        /// <summary>The device sets this before the app starts: a tablet-size screen instead of a phone's.</summary>
        public static bool Tablet { get; set; }

        private readonly Dictionary<int, (string Type, string Name)> names = new Dictionary<int, (string, string)>();
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private Dictionary<string, string> strings;

        private Resources()
        {
            string rtxt = Path.Combine(Folder, "R.txt");
            if (File.Exists(rtxt))
                foreach (string line in File.ReadAllLines(rtxt))
                {
                    string[] f = line.Split(' ');
                    if (f.Length != 3) continue;
                    int id = Convert.ToInt32(f[2], 16);
                    names[id] = (f[0], f[1]);
                    ids[f[0] + "/" + f[1]] = id;
                }
            DisplayMetrics = Tablet
                ? new DisplayMetrics { WidthPixels = 1600, HeightPixels = 2560, Density = 2f }
                : new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f };
            Configuration = new Configuration { SmallestScreenWidthDp = (int)(DisplayMetrics.WidthPixels / DisplayMetrics.Density) };
        }

        public Configuration Configuration { get; }
        public DisplayMetrics DisplayMetrics { get; }

        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
        {
            Configuration.Locale = config.Locale;
            strings = null;
        }

        public string GetString(int id)
        {
            var (type, name) = Name(id);
            if (type != "string") throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            LoadStrings();
            if (!strings.TryGetValue(name, out string text)) throw new NotFoundException("String resource " + name);
            return text;
        }

        public string GetText(int id) { return GetString(id); }

        public Drawable GetDrawable(int id)
        {
            Name(id);
            return new Drawable { ResourceId = id };
        }

        /// <summary>The id of a resource of the app by type and name (e.g. "id", "btnCalc"), or 0.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return ids.TryGetValue(defType + "/" + name, out int id) ? id : 0;
        }

        public string GetResourceEntryName(int resid) { return Name(resid).Name; }

        /// <summary>The type and name of a resource id (e.g. ("id", "btnCalc")).</summary>
        internal (string Type, string Name) Name(int id)
        {
            if (names.TryGetValue(id, out var n)) return n;
            foreach (var kind in typeof(Android.Resource).GetNestedTypes())
                foreach (var field in kind.GetFields())
                    if ((int)field.GetValue(null) == id) return ("android:" + kind.Name.ToLowerInvariant(), field.Name);
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        /// <summary>The id of a reference as layouts write it: @+id/name, @id/name, @string/name, @android:id/text1.</summary>
        internal int Identifier(string reference)
        {
            string r = reference.TrimStart('@').Replace("+", "");
            if (r.StartsWith("android:"))
            {
                string[] p = r.Substring(8).Split('/');
                var kind = typeof(Android.Resource).GetNestedTypes().FirstOrDefault(t => t.Name.Equals(p[0], StringComparison.OrdinalIgnoreCase));
                var field = kind?.GetFields().FirstOrDefault(f => f.Name.Equals(p[1].Replace("_", ""), StringComparison.OrdinalIgnoreCase));
                return field == null ? 0 : (int)field.GetValue(null);
            }
            return ids.TryGetValue(r, out int id) ? id : 0;
        }

        /// <summary>The file of a resource (layout, menu, drawable) in the output's Resources folder.</summary>
        internal string File_(int id)
        {
            var (type, name) = Name(id);
            foreach (string dir in Directory.GetDirectories(Folder).OrderBy(d => d.Length))
            {
                string d = Path.GetFileName(dir);
                if (d != type && !d.StartsWith(type + "-")) continue;
                string file = Directory.GetFiles(dir).FirstOrDefault(f =>
                    Path.GetFileName(f).Split('.')[0].Equals(name, StringComparison.OrdinalIgnoreCase));
                if (file != null) return file;
            }
            throw new NotFoundException("File for " + type + "/" + name);
        }

        /// <summary>The text a layout or menu attribute gives: a @string reference or the literal.</summary>
        internal string Text(string value)
        {
            if (value == null || !value.StartsWith("@")) return value;
            int id = Identifier(value);
            return id == 0 ? value : GetString(id);
        }

        private void LoadStrings()
        {
            if (strings != null) return;
            strings = new Dictionary<string, string>();
            // Default strings first, then the locale's language, then language and region.
            var locale = Configuration.Locale;
            foreach (string dir in new[] { "values", "values-" + locale.Language, "values-" + locale.Language + "-r" + locale.Country })
            {
                string path = Path.Combine(Folder, dir);
                if (!Directory.Exists(path)) continue;
                foreach (string file in Directory.GetFiles(path, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements("string"))
                        strings[(string)e.Attribute("name")] = Unescape(e.Value);
            }
        }

        /// <summary>aapt's rules: quoted text keeps its spaces, other runs of white space become one; backslash escapes.</summary>
        private static string Unescape(string raw)
        {
            var sb = new StringBuilder();
            bool quoted = false, space = false;
            string s = raw.Trim();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n == 'u' && i + 4 < s.Length ? (char)Convert.ToInt32(s.Substring(i + 1, 4), 16) : n);
                    if (n == 'u') i += 4;
                    space = false;
                }
                else if (c == '"') quoted = !quoted;
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (!space) sb.Append(' ');
                    space = true;
                }
                else { sb.Append(c); space = false; }
            }
            return sb.ToString();
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
