// Stand-in for Android.Net.Uri (Mono.Android): a parsed address; file Uris name a local path.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;
        private Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public static Uri FromFile(Java.IO.File file) { return new Uri("file://" + System.IO.Path.GetFullPath(file.AbsolutePath)); }

        public string Scheme => text.Contains(":") ? text.Substring(0, text.IndexOf(':')) : null;
        public string Path => text.StartsWith("file://") ? text.Substring(7) : new System.Uri(text, System.UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new System.Uri(text).AbsolutePath : text;
        public string LastPathSegment
        {
            get
            {
                // An empty path gives "" here; Android gives null.
                string p = Path.TrimEnd('/');
                return p.Substring(p.LastIndexOf('/') + 1);
            }
        }

        public override string ToString() { return text; }
    }
}
