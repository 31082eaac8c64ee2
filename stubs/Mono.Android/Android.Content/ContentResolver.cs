// Stand-in for Android.Content.ContentResolver and Android.Database.ICursor (Mono.Android):
// the device answers pickers with file Uris, so the resolver streams files.
using System.IO;
using Android.Database;
using Android.OS;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Uri uri) { return File.OpenRead(uri.Path); }
        public Stream OpenOutputStream(Uri uri) { return File.Create(uri.Path); }

        /// <summary>The one row a document Uri has: its display name and size.</summary>
        public ICursor Query(Uri uri, string[] projection, Bundle queryArgs, CancellationSignal cancellationSignal)
        {
            var info = new FileInfo(uri.Path);
            return new FileCursor(new[] { "_display_name", "_size" }, new[] { info.Name, info.Exists ? info.Length.ToString() : "0" });
        }

        private class FileCursor : Java.Lang.Object, ICursor
        {
            private readonly string[] columns, row;
            internal FileCursor(string[] columns, string[] row) { this.columns = columns; this.row = row; }
            public int GetColumnIndex(string columnName) { return System.Array.IndexOf(columns, columnName); }
            public string GetString(int columnIndex) { return row[columnIndex]; }
            public bool MoveToFirst() { return true; }
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        bool MoveToFirst();
    }
}
