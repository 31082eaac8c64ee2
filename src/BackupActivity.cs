using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Widget;
using Java.IO;
using System;
using System.IO;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Backs up the NatalData SQLite file to a user-chosen document and restores it from one.
    /// </summary>
    [Activity(Label = "NatalData", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class BackupActivity : ActivityLang
    {
        static string dbPath;
        static string dbName = "NatalData";
        static BackupActivity()
        {
            dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (StaticAstroData.IsDarkMode)
                SetTheme(Resource.Style.ThemeRedAndBlack);
            else
                SetTheme(Android.Resource.Style.ThemeHoloLight);

            SetContentView(Resource.Layout.BackupView);

            var backupBtn = FindViewById<Button>(Resource.Id.backupBtn);
            backupBtn.Click += (a, b) =>
            {
                Intent = new Intent();
                Intent.SetAction(Intent.ActionCreateDocument);
                Intent.SetType("*/*");
                Intent.PutExtra(Intent.ExtraTitle, dbName);

                // Request code 21 marks a backup (create document); 12 marks a restore (open
                // document).
                StartActivityForResult(Intent.CreateChooser(Intent, dbName), 21);
            };

            var loadBtn = FindViewById<Button>(Resource.Id.loadBtn);
            loadBtn.Click += (a, b) =>
            {
                Intent = new Intent();
                Intent.SetAction(Intent.ActionOpenDocument);
                Intent.SetType("*/*");

                StartActivityForResult(Intent.CreateChooser(Intent, dbName), 12);
            };
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (data != null && resultCode == Result.Ok)
            {
                if (data.Data != null)
                {
                    if (requestCode == 12)
                    {
                        ICursor cursor = ContentResolver.Query(data.Data, null, null, null);

                        if (cursor != null && cursor.MoveToFirst())
                        {
                            var displayName = cursor.GetString(cursor.GetColumnIndex("_display_name"));
                            var readStream = ContentResolver.OpenInputStream(data.Data);
                            // A restore is accepted only when the picked file's display name
                            // starts with NatalData.
                            if (readStream.CanRead && displayName.IndexOf(dbName) == 0)
                            {
                                // Both database connections are closed before the file is deleted
                                // and rewritten, so no open handle holds the old file.
                                StaticAstroData.Ndc.Dispose();
                                StaticAstroData.Gdc.DisposeNatal();

                                var backup = System.IO.Path.Combine(dbPath, dbName);
                                System.IO.File.Delete(backup);

                                FileStream writeStream = new FileStream(System.IO.Path.Combine(dbPath, dbName), FileMode.Create);
                                if (writeStream.CanWrite)
                                {
                                    readStream.CopyTo(writeStream);

                                    StaticAstroData.ShowMessage(this, GetString(Resource.String.okMessage), false);
                                }
                                writeStream.Close();
                                writeStream.Dispose();

                                // After the copy, contexts, towns and astro data are reloaded from
                                // the new file and the chart type resets to 0, then the screen
                                // closes.
                                StaticAstroData.InitNatalContext();
                                StaticAstroData.Gdc.InitNatalTowns();
                                StaticAstroData.InitializeAstro();
                                StaticAstroData.ChartTypes = 0;

                                OnBackPressed();
                            }
                            else
                            {
                                StaticAstroData.ShowMessage(this, GetString(Resource.String.wrongFile), true);
                            }
                            readStream.Close();
                            readStream.Dispose();
                        }
                    }

                    if (requestCode == 21)
                    {
                        // Backup copies the local database file into the stream the picker
                        // returned.
                        var writeStream = ContentResolver.OpenOutputStream(data.Data);
                        if (writeStream.CanWrite)
                        {
                            var readStream = System.IO.File.OpenRead(System.IO.Path.Combine(dbPath, dbName));
                            if (readStream.CanRead)
                            {
                                readStream.CopyTo(writeStream);
                            }

                            readStream.Close();
                            readStream.Dispose();
                        }
                        writeStream.Close();
                        writeStream.Dispose();
                    }
                }
            }
        }
    }
}
