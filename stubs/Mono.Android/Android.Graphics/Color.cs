// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB value type with the named colours the app uses.
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly uint argb;
        public Color(int r, int g, int b, int a = 255) { argb = (uint)(a << 24 | r << 16 | g << 8 | b); }
        private Color(uint argb) { this.argb = argb; }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() { return (int)argb; }

        public static Color Rgb(int red, int green, int blue) { return new Color(red, green, blue); }

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Android also takes colour names such as "red" and throws IllegalArgumentException on
            // bad input; here a name fails with FormatException.
            uint v = uint.Parse(colorString.TrimStart('#'), NumberStyles.HexNumber);
            return new Color(colorString.Length == 7 ? 0xFF000000 | v : v);
        }

        public static bool operator ==(Color a, Color b) { return a.argb == b.argb; }
        public static bool operator !=(Color a, Color b) { return a.argb != b.argb; }
        public override bool Equals(object obj) { return obj is Color c && c.argb == argb; }
        public override int GetHashCode() { return (int)argb; }
        public override string ToString() { return "#" + argb.ToString("X8"); }

        public static Color Aqua => new Color(0xFF00FFFF);
        public static Color Beige => new Color(0xFFF5F5DC);
        public static Color Bisque => new Color(0xFFFFE4C4);
        public static Color Black => new Color(0xFF000000);
        public static Color Blue => new Color(0xFF0000FF);
        public static Color DarkGray => new Color(0xFFA9A9A9);
        public static Color DarkOrange => new Color(0xFFFF8C00);
        public static Color DeepPink => new Color(0xFFFF1493);
        public static Color Gray => new Color(0xFF808080);
        public static Color LightBlue => new Color(0xFFADD8E6);
        public static Color LightCyan => new Color(0xFFE0FFFF);
        public static Color LightGray => new Color(0xFFD3D3D3);
        public static Color LightYellow => new Color(0xFFFFFFE0);
        public static Color Orange => new Color(0xFFFFA500);
        public static Color PaleGoldenrod => new Color(0xFFEEE8AA);
        public static Color Purple => new Color(0xFF800080);
        public static Color Red => new Color(0xFFFF0000);
        public static Color RoyalBlue => new Color(0xFF4169E1);
        public static Color Thistle => new Color(0xFFD8BFD8);
        public static Color White => new Color(0xFFFFFFFF);
        public static Color Yellow => new Color(0xFFFFFF00);
    }
}
