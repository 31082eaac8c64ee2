using System;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Rotation and size changes are handled without recreating the activity, so the grid is not
    /// rebuilt on rotation.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class LinksHousesActivity : ThemeTextActBarActivity
    {
        readonly LinksHousesViewModel vm = new LinksHousesViewModel();
        readonly List<List<View>> listCells = new List<List<View>>();
        readonly List<LinearLayout> listLayouts = new List<LinearLayout>();
        private Button btnHidenPanel;

        HouseLinkParametersDialog hlpd;
        HouseLinkDetailsDialog hldd;

        /// <summary>
        /// Static so a hidden action bar stays hidden when the activity is created again.
        /// </summary>
        static bool isPanelHiden;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.Title = GetString(Resource.String.links_by_houses);
            SetContentView(Resource.Layout.activity_links_houses_layout);

            this.btnHidenPanel = FindViewById<Button>(Resource.Id.btn_hiden_panel);
            // The restore button is shown only while the action bar is hidden; the two are toggled
            // together everywhere.
            if (isPanelHiden)
            {
                this.ActionBar.Hide();
            }
            else
            {
                this.btnHidenPanel.Visibility = ViewStates.Gone;
            }
            this.btnHidenPanel.Click += delegate
            {
                this.ActionBar.Show();
                isPanelHiden = false;
                this.btnHidenPanel.Visibility = ViewStates.Gone;
            };

            LinearLayout topCellsLayout = FindViewById<LinearLayout>(Resource.Id.top_cells_layout);
            LinearLayout topCellsLayout2 = FindViewById<LinearLayout>(Resource.Id.top_right_cells_layout);

            Drawable border = this.GetBorder();

            for (int i = 0; i < topCellsLayout.ChildCount; i++)
            {
                View child = topCellsLayout.GetChildAt(i);
                if (child is TextView)
                {
                    TextView tv = child as TextView;
                    if (string.IsNullOrEmpty(tv.Text))
                    {
                        tv.Background = this.GetBorder();
                    }
                    else
                    {
                        tv.Background = border;
                    }
                }
                else if (child is FrameLayout)
                {
                    (child as FrameLayout).Background = this.GetBorder();
                }
            }

            Drawable border2 = this.GetBorder();
            for (int i = 0; i < topCellsLayout2.ChildCount; i++)
            {
                (topCellsLayout2.GetChildAt(i) as TextView).Background = border2;
            }

            Drawable borderL = this.GetBorder();

            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_3));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_4));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_5));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_6));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_7));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_8));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_9));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_10));
            // The thirteen row containers are listed in on-screen row order, which is why
            // left_cells_layout_2 sits tenth; row i of the view model is added to listLayouts[i],
            // so reordering this list moves rows.
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_2));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_11));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_12));
            listLayouts.Add(FindViewById<LinearLayout>(Resource.Id.left_cells_layout_13));

            int index = 0;
            foreach (List<HouseLinkCell> lc in this.vm.ListCells)
            {
                List<View> listViews = new List<View>();
                LinearLayout layout = listLayouts[index];

                foreach (HouseLinkCell cell in lc)
                {
                    View v = this.LayoutInflater.Inflate(Resource.Layout.layout_links_houses_list_view, null);
                    // One drawable is shared by every grid cell; the header cells each get their
                    // own GetBorder() result.
                    v.Background = borderL;
                    cell.SetValuesToView(v);
                    layout.AddView(v);
                    listViews.Add(v);
                    v.Click += this.View_Click;
                }
                index++;
                listCells.Add(listViews);
            }

            View lastView = this.LayoutInflater.Inflate(Resource.Layout.layout_links_houses_list_view, null);
            lastView.Background = borderL;
            // Row 12 is the totals row, which holds one cell per house row but no grand total, so
            // an empty cell is appended to keep it as wide as the twelve house rows, whose
            // thirteenth cell is their row total.
            listLayouts[12].AddView(lastView);
        }

        void View_Click(object sender, EventArgs e)
        {
            View v = sender as View;
            if (v != null)
            {
                HouseLinkCell cell = v.Tag as HouseLinkCell;
                if (cell != null)
                {
                    // Totals cells are built by the four-count constructor and have no
                    // HouseLinkInfo1, so tapping them opens nothing.
                    if (cell.HouseLinkInfo1 != null)
                    {
                        // The details dialog is created once and reused; InfoCell is reassigned on
                        // every tap so it shows the tapped cell.
                        if (this.hldd == null)
                        {
                            hldd = new HouseLinkDetailsDialog(this, cell);
                        }
                        this.hldd.InfoCell = cell;
                        this.hldd.Show(FragmentManager, "dialog_fragment");
                    }
                }
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.links_houses_menu, menu);
            // Item id 11 is added in code; every item other than action_settings ends up in the
            // else branch of OnOptionsItemSelected, which hides the action bar.
            menu.Add(0, 11, 1, GetString(Resource.String.ruler_message));
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_settings)
            {
                if (this.hlpd == null)
                {
                    // The dialog receives the same listCells views that OnCreate filled, so it can
                    // write fresh values into them.
                    this.hlpd = new HouseLinkParametersDialog(this, this.vm, this.listCells);
                }
                this.hlpd.Show(FragmentManager, "dialog_fragment");
            }
            else
            {
                this.ActionBar.Hide();
                isPanelHiden = true;
                this.btnHidenPanel.Visibility = ViewStates.Visible;
            }
            return base.OnOptionsItemSelected(item);
        }

        private Drawable GetBorder()
        {
            return StaticAstroData.IsDarkMode ? this.Resources.GetDrawable(Resource.Drawable.rect_border_landing_dark) :
            this.Resources.GetDrawable(Resource.Drawable.rect_border_landing);
        }
    }
}
