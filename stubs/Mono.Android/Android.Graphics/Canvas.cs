// Stand-in for Android.Graphics (Mono.Android): Canvas records the texts drawn on it (text, x, y),
// other drawing does nothing; Paint, Path, RectF and Bitmap hold their values; BitmapFactory reads
// a picture's size from its PNG or JPEG file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Android.Content.Res;

namespace Android.Graphics
{
    public class Canvas : Java.Lang.Object
    {
        public Canvas(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }
        /// <summary>Each DrawText call, in order.</summary>
        public List<(string Text, float X, float Y)> Texts { get; } = new List<(string, float, float)>();

        public void DrawText(string text, float x, float y, Paint paint) { Texts.Add((text, x, y)); }
        /// <summary>
        /// These draw nothing, unlike Android; only DrawText leaves a record.
        /// </summary>
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }
        public void DrawPath(Path path, Paint paint) { }
    }

    [Flags]
    public enum PaintFlags { AntiAlias = 1 }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        public Paint(PaintFlags flags) { Flags = flags; }

        public PaintFlags Flags { get; set; }
        public Color Color { get; set; } = Color.Black;
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12;
        public Style CurrentStyle { get; private set; } = Style.Fill;
        public PathEffect PathEffect { get; private set; }

        public void Set(Paint src)
        {
            Flags = src.Flags;
            Color = src.Color;
            StrokeWidth = src.StrokeWidth;
            TextSize = src.TextSize;
            CurrentStyle = src.CurrentStyle;
            PathEffect = src.PathEffect;
        }

        public PathEffect SetPathEffect(PathEffect effect) { return PathEffect = effect; }
        public void SetStyle(Style style) { CurrentStyle = style; }

        public sealed class Style : Java.Lang.Object
        {
            private Style() { }
            public static Style Fill { get; } = new Style();
            public static Style Stroke { get; } = new Style();
        }
    }

    public class PathEffect : Java.Lang.Object { }

    public class DashPathEffect : PathEffect
    {
        /// <summary>
        /// The phase is dropped; Android shifts the dash pattern by it.
        /// </summary>
        public DashPathEffect(float[] intervals, float phase) { Intervals = intervals; }
        public float[] Intervals { get; }
    }

    public class Path : Java.Lang.Object
    {
        public List<(float X, float Y, bool Move)> Points { get; } = new List<(float, float, bool)>();
        public void MoveTo(float x, float y) { Points.Add((x, y, true)); }
        public void LineTo(float x, float y) { Points.Add((x, y, false)); }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left, Top, Right, Bottom;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) { return new Bitmap(dstWidth, dstHeight); }

        /// <summary>Writes a blank picture of the bitmap's size (only PNG is asked for).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Format and quality are ignored and all the pixels written are zero; Android encodes
            // the bitmap's own pixels.
            void Chunk(string type, byte[] data)
            {
                var body = new byte[4 + data.Length];
                System.Text.Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
                data.CopyTo(body, 4);
                stream.Write(BigEndian(data.Length));
                stream.Write(body);
                stream.Write(BigEndian((int)Crc(body)));
            }
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(Width).CopyTo(header, 0);
            BigEndian(Height).CopyTo(header, 4);
            header[8] = 8;
            header[9] = 6;
            Chunk("IHDR", header);
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                z.Write(new byte[(Width * 4 + 1) * Height]);
            Chunk("IDAT", pixels.ToArray());
            Chunk("IEND", new byte[0]);
            return true;
        }

        private static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        private static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            private CompressFormat() { }
            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Resources res, int id)
        {
            using (var stream = File.OpenRead(res.File_(id))) return DecodeStream(stream);
        }

        /// <summary>A bitmap of the picture's size, read from its PNG or JPEG header.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            var r = new BinaryReader(stream);
            byte[] head = r.ReadBytes(24);
            int Be(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }
            if (head.Length == 24 && head[0] == 137 && head[1] == 'P')
                return new Bitmap(Be(head, 16, 4), Be(head, 20, 4));
            if (head.Length > 3 && head[0] == 0xFF && head[1] == 0xD8)
            {
                stream.Position = 2;
                while (stream.Position < stream.Length)
                {
                    byte[] m = r.ReadBytes(4);
                    if (m.Length < 4 || m[0] != 0xFF) break;
                    int len = Be(m, 2, 2);
                    if (m[1] >= 0xC0 && m[1] <= 0xC3)
                    {
                        byte[] sof = r.ReadBytes(5);
                        return new Bitmap(Be(sof, 3, 2), Be(sof, 1, 2));
                    }
                    stream.Position += len - 2;
                }
            }
            // Android's BitmapFactory gives null for data it cannot decode; this throws.
            throw new IOException("not a PNG or JPEG picture");
        }
    }
}
