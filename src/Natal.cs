using Android.Net;
using Java.IO;
using SQLite;
using System;
using System.IO;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Stored birth record in SQLite; members marked Ignore are worked out in code and not stored.
    /// </summary>
    public class Natal
    {
        [PrimaryKey, AutoIncrement]
        public int IdNatal { get; set; }

        [MaxLength(50)]
        public string Name { get; set; }

        public DateTime DateTimeValue { get; set; }

		/// <summary>
		/// GMT offset in hours, kept as a float so fractional zones fit.
		/// </summary>
		public float GmtValue { get; set; }

		[MaxLength(1000)]
		public string Notes { get; set; }
        public int CityId { get; set; }
        public override string ToString()
        {
            return Name;
        }
        public int CatalogId { get; set; }

        private string photoPath;

        [MaxLength(100)]
        public string PhotoPath
        {
            get{ return photoPath; }
            // Changing the path clears the cached Uri so the next read finds the new file.
            set
            {
                photoPath = value;
                photoFileUri = null;
            }
        }
        
        /// <summary>
        /// Stored sign keys for the tropical and sidereal zodiacs; NatalZodiac picks one by the
        /// current ZodType.
        /// </summary>
        public int? ZodTrop { get; set; }
        public int? ZodSid { get; set; }

        [Ignore]
        public Zodiac NatalZodiac 
        { 
            get
            {
                // Returns null when the matching key is missing or not found in dictZod.
                if (AstroDataContext.ZodType > 0)
                {
                    if (ZodSid != null && ZodSid.HasValue)
                    {
                        if(Zodiac.dictZod.ContainsKey((int)ZodSid)) return Zodiac.dictZod[(int)ZodSid];
                    }
                }
                else
                {
                    if (ZodTrop != null && ZodTrop.HasValue)
                    {
                        if (Zodiac.dictZod.ContainsKey((int)ZodTrop)) return Zodiac.dictZod[(int)ZodTrop];
                    }
                }
                return null;
            }
        }

        private Android.Net.Uri photoFileUri;

        [Ignore]
        public Android.Net.Uri PhotoFileUri
        {
            get 
            {
                // Resolved lazily against the photo folder; stays null while the file is missing,
                // so it is tried again on each read.
                if (photoFileUri == null && !String.IsNullOrEmpty(photoPath))
                {
                    string path = System.IO.Path.Combine(NatalAdapter.PhotoFolder, photoPath);
                    if (System.IO.File.Exists(path))
                    {
                        Java.IO.File file = new Java.IO.File(path);
                        if (file.Exists()) photoFileUri = Android.Net.Uri.FromFile(file);
                        // Only the Java file wrapper is released; the Uri keeps the path.
                        file.Dispose();
                    }
                }
                return photoFileUri;
            }
        }
    }

    public class CatalogNatal
    {
        [PrimaryKey, AutoIncrement]
        public int IdCatalog { get; set; }

        [MaxLength(50)]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
