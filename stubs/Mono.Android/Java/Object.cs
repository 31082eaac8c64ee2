// Stand-in for Java.Lang.Object and the few Java.Lang, Java.IO, Java.Util types the app uses
// (Mono.Android). Java objects here are plain .NET objects.
using System;
using System.IO;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Empty here; in Mono.Android, Dispose releases the Java peer's handle.
        /// </summary>
        public virtual void Dispose() { }

        public static explicit operator int(Object value) { return ((Integer)value).Value; }
    }

    public interface ICharSequence { }

    public sealed class Integer : Object
    {
        internal int Value;
        public static Integer ValueOf(int value) { return new Integer { Value = value }; }
        public override string ToString() { return Value.ToString(); }
    }

    public sealed class Boolean : Object
    {
        internal bool Value;
        public static Boolean ValueOf(bool value) { return new Boolean { Value = value }; }
    }

    /// <summary>A string held as a Java object (what a layout's android:tag gives).</summary>
    internal sealed class JavaString : Object, ICharSequence
    {
        private readonly string text;
        internal JavaString(string text) { this.text = text; }
        public override string ToString() { return text; }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
        public bool Exists() { return System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath); }
        public bool CreateNewFile()
        {
            if (Exists()) return false;
            System.IO.File.Create(AbsolutePath).Dispose();
            return true;
        }
    }

    public class OutputStream : Java.Lang.Object
    {
        internal Stream Stream;
        public void Write(byte[] buffer) { Stream.Write(buffer, 0, buffer.Length); }
        public void Flush() { Stream.Flush(); }
        public void Close() { Stream.Dispose(); }
        public override void Dispose() { Stream.Dispose(); }
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(File file) { Stream = System.IO.File.Create(file.AbsolutePath); }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; }
        /// <summary>
        /// Starts as en_US here; on Android the default follows the device's locale.
        /// </summary>
        public static Locale Default { get; set; } = new Locale("en", "US");
        public override string ToString() { return string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country; }
    }
}
