using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Java.IO;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Support.V4.Content;
using Android.Preferences;

using System.Linq;
using System.Security.Cryptography;


namespace AstrologicalChartsFree
{
    /// <summary>
    /// Tablet screen that edits two charts in separate tabs, each backed by its own fragment; tab
    /// order must match the order fragments were added to _fragments.
    /// </summary>
    [Activity()]
    public class NatalTabsTablet : ActivityLang
    {
        protected NatalDataTabletFragment selectedFragment;
        protected NatalDataTabletFragment fragm1;
        protected NatalDataTabletFragment fragm2;
        protected List<NatalDataTabletFragment> _fragments = new List<NatalDataTabletFragment>();
        BackgroundWorker bw;
        ProgressDialog dialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StaticAstroData.IsNatal = true;
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetText(Resource.String.natalData);
            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
        }

        protected override void OnStart()
        {
            // A city picked in EditCityActivity is handed over through a static field; it is
            // cleared here so it is applied only once, to the fragment shown when the screen
            // returns.
            if (EditCityActivity.NewCity != null)
            {
                // selectedFragment is set only by a tab selection, so this relies on a tab having
                // been selected before the city editor was opened.
                selectedFragment.City = EditCityActivity.NewCity;
                selectedFragment.SelectSpinersItems();
                selectedFragment.UpdateGmt();
                selectedFragment.PlaceChanged = true;
                EditCityActivity.NewCity = null;
            }
            base.OnStart();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                // The ':' symbol is forbidden in legacy external filesystems according to the FAT standard
                  string name = data.Data.LastPathSegment.Replace(':', '_') + ".png";
                Java.IO.File file = new Java.IO.File(System.IO.Path.Combine(NatalAdapter.PhotoFolder, name));

                if (!file.Exists())
                {
                    Bitmap bm = MediaStore.Images.Media.GetBitmap(ContentResolver, data.Data);
                    int realSize = Math.Max(bm.Height, bm.Width);
                    int canvasSize = 0;
                    if (selectedFragment != null)
                    {
                        canvasSize = selectedFragment.ImageViewRealsSize;
                    }

                    // Scales so the longer side equals the photo view size, keeping the aspect
                    // ratio. Example: a 4000x3000 image with a 500 px view gives coefficient 8 and
                    // a 500x375 bitmap. A view size of 0 means unknown, and the image is kept at
                    // full size.
                    if (realSize > canvasSize && canvasSize > 0)
                    {
                        double coefficient = Convert.ToDouble(realSize) / (double)canvasSize;
                        Bitmap resized = Bitmap.CreateScaledBitmap(bm, Convert.ToInt32(bm.Width / coefficient), Convert.ToInt32(bm.Height / coefficient), false);
                        // The original bitmap is released once the scaled copy exists; bm then
                        // points at the copy, which is disposed after saving.
                        bm.Dispose();
                        bm = resized;
                    }
                    // The photo is written only when the file does not exist yet, so an existing
                    // file is never overwritten.
                    file.CreateNewFile();

                    using (MemoryStream stream = new MemoryStream())
                    {
                        bm.Compress(Bitmap.CompressFormat.Png, 100, stream);
                        using (FileOutputStream fos = new FileOutputStream(file))
                        {
                            fos.Write(stream.ToArray());
                            fos.Flush();
                            fos.Close();
                        }
                    }
                    bm.Dispose();
                }

                // The photo is shown even when the file already existed and nothing was written.
                if (selectedFragment != null)
                {
                    selectedFragment.ShowNatalPhoto(file, name);
                }

                file.Dispose();
            }
        }

        /// <summary>
        /// Tabs must be created in the same order as their fragments, because selection looks
        /// fragments up by tab position.
        /// </summary>
        protected void CreateTab(NatalDataTabletFragment fragment, string labelText, int iconResourceId)
        {
            _fragments.Add(fragment);
            ActionBar.Tab tab = ActionBar.NewTab().SetText(labelText).SetIcon(iconResourceId);
            tab.TabSelected += TabOnTabSelected;
            ActionBar.AddTab(tab);
        }

        protected void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
        {
            var tab = (ActionBar.Tab)sender;
            // The tab position indexes _fragments, so the two lists must stay in step.
            selectedFragment = _fragments[tab.Position];
            tabEventArgs.FragmentTransaction.Replace(Resource.Id.second_frame, selectedFragment);
        }

        /// <summary>
        /// Saves all charts. Chart type 9 needs cycle dates recalculated, which runs in the
        /// background behind a spinner; the screen closes only when that work completes. Other
        /// types close at once.
        /// </summary>
        void SaveAll()
        {
            NatalDataFragmentBase.Save();
            if (StaticAstroData.ChartTypes == 9)
            {
                bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                dialog = ProgressDialog.Show(this, GetString(Resource.String.mainmenu_compare), GetString(Resource.String.compare_charts), true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                dialog.Show();
                bw.RunWorkerAsync();
            }
            else
            {
                // Calls the base back handling directly so the search check in OnBackPressed is
                // bypassed.
                base.OnBackPressed();
            }
        }

        void SaveData()
        {
            // Unsaved edits in the current tab prompt the user; both answers still save all and
            // leave, the negative answer just skips the current tab's changes.
            if (selectedFragment.IsDataSaved())
            {
                SaveAll();
            }
            else
            {
                new AlertDialog.Builder(this)
                .SetPositiveButton(GetString(Resource.String.save), (sender, args) =>
                    {
                        selectedFragment.SaveNatalChanges();
                        SaveAll();
                    })
                .SetNegativeButton(GetString(Resource.String.back), (sender, args) =>
                    {  // exit without saving
                        SaveAll();
                    })
                .SetMessage(GetString(Resource.String.natalDataChanged) + "?")
                .Show();
            }
        }

        /// <summary>
        /// Same flow as SaveAll, but swaps the two charts first, so type 9 also recalculates cycle
        /// dates for the new order.
        /// </summary>
        void Swap()
        {
            NatalDataFragmentBase.Swap();
            if (StaticAstroData.ChartTypes == 9)
            {
                bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                dialog = ProgressDialog.Show(this, GetString(Resource.String.mainmenu_compare), GetString(Resource.String.compare_charts), true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                dialog.Show();
                bw.RunWorkerAsync();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Runs after the background recalculation finishes, so the screen is left only once cycle
        /// dates are ready.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dialog.Cancel();
            dialog.Dismiss();
            base.OnBackPressed();
        }

        /// <summary>
        /// Back first closes an open search in the current tab and only then leaves the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            if (selectedFragment.IsSearchOpen)
            {
                selectedFragment.HideSearch();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Runs off the UI thread, so it must not touch views.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            StaticAstroData.SetCicleDates(StaticAstroData.ChartTypes);
        }

        /// <summary>
        /// After the current tab changes the chart list, the other tab reloads so both show the
        /// same list and keep their selection.
        /// </summary>
        void ReloadDuble()
        {
            if (selectedFragment == fragm1)
            {
                fragm2.LoadNatals();
                fragm2.SetSelected();
            }

            if (selectedFragment == fragm2)
            {
                fragm1.LoadNatals();
                fragm1.SetSelected();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.addChart:
                    selectedFragment.AddNatal();
                    ReloadDuble();
                    break;
                case Resource.Id.deleteChart:
                    // At least one chart must always remain, so deleting the last one is refused.
                    if (StaticAstroData.Ndc.Natals.Count > 1)
                    {
                        new AlertDialog.Builder(this)
                        .SetPositiveButton(GetString(Resource.String.save), (sender, args) =>
                            {
                                selectedFragment.DeleteNatal();
                                ReloadDuble();
                            })
                        .SetNegativeButton(GetString(Resource.String.back), (sender, args) =>
                            {
                                // User pressed No 
                            })
                        .SetMessage(GetString(Resource.String.deleteChart))
                        .SetTitle(GetString(Resource.String.deleteChart_title))
                        .Show();
                    }
                    else
                    {
                        Toast.MakeText(this, GetString(Resource.String.removing_forbidden), ToastLength.Short).Show();
                    }
                    break;
                case Resource.Id.saveChart:
                    selectedFragment.SaveNatal();
                    ReloadDuble();
                    break;
                case Resource.Id.searchChart:
                    selectedFragment.SearchNatal();
                    break;
                case Resource.Id.transitToNatal:
                    selectedFragment.TransitToNatal();
                    break;
                case Resource.Id.cutChart:
                    selectedFragment.CutNatal();
                    break;
                case Resource.Id.insertChart:
                    // A successful paste changes the shared list, so both tabs reload, the current
                    // tab first.
                    if (selectedFragment.InsertNatal())
                    {
                        if (selectedFragment == fragm1)
                        {
                            fragm1.LoadNatals();
                            fragm1.SetSelected();
                            fragm2.LoadNatals();
                            fragm2.SetSelected();
                        }
                        else
                        {
                            fragm2.LoadNatals();
                            fragm2.SetSelected();
                            fragm1.LoadNatals();
                            fragm1.SetSelected();
                        }
                    }
                    break;
                case Resource.Id.reloadChart:
                    selectedFragment.DoRelocation();
                    break;
                case Resource.Id.replaceChart:
                    Swap();
                    break;
                // Any other item, including the home/up button, saves and closes the screen.
                default:
                    SaveData();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
