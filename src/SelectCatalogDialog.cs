using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Dialog that picks, adds or renames a chart catalog. List row 0 is "uncategorised" and stands
    /// for a null catalog; any other row position is used directly as a catalog id.
    /// </summary>
    public class SelectCatalogDialog : DialogFragment
    {
        ListView lv;
        EditText editText;
        Action<CatalogNatal> action;
        Button btnSave;
        Button btnAdd;
        Button btnEdit;
        LinearLayout llEdit;
        LinearLayout llButtons;
        CatalogNatal editingCatalog;

        public CatalogNatal SelectedCatalog { get; private set; }

        /// <summary>
        /// A null cat means no catalog is set yet.
        /// </summary>
        public SelectCatalogDialog()
        {
        }

        public SelectCatalogDialog(Action<CatalogNatal> act, CatalogNatal cat)
        {
            action = act;
            SelectedCatalog = cat;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Android recreates the fragment with the parameterless constructor and no callback,
            // so that instance is dismissed instead of shown.
            if (action == null)
            {
                Dismiss();
                return new AlertDialog.Builder(Activity).Create();
            }
            var builder = new AlertDialog.Builder(Activity);
            var view = Activity.LayoutInflater.Inflate(Resource.Layout.select_catalog, null);

            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            btnAdd = view.FindViewById<Button>(Resource.Id.btnAdd);
            btnEdit = view.FindViewById<Button>(Resource.Id.btnEdit);
            lv = view.FindViewById<ListView>(Resource.Id.catalog_list);
            editText = view.FindViewById<EditText>(Resource.Id.txtNameCatalog);
            llEdit = view.FindViewById<LinearLayout>(Resource.Id.llEdit);
            llButtons = view.FindViewById<LinearLayout>(Resource.Id.llButtons);

            llEdit.Visibility = ViewStates.Gone;

            btnSave.Click += BtnSaveClick;
            btnAdd.Click += BtnAddClick;
            btnEdit.Click += BtnEditClick;

            lv.ChoiceMode = ChoiceMode.Single;

            // Runs before the dialog exists, so views must already be bound here.
            LoadData();

            builder.SetView(view)
            .SetNegativeButton(Resource.String.cancel, DoCancel)
            .SetPositiveButton(Resource.String.natalData, DoSelect);

            return builder.Create();
        }

        private void LoadData()
        {
            List<string> names = StaticAstroData.Ndc.Catalogs.Select(s => s.Name).ToList();
            // The extra first row shifts each catalog name to row index + 1, so ids are assumed to
            // be 1..Count in list order.
            names.Insert(0, Activity.Resources.GetString(Resource.String.uncategorised));
            lv.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItemChecked, names);

            int selectedId;
            if (SelectedCatalog == null)
            {
                // With no catalog given, the "uncategorised" row is selected.
                selectedId = 0;
            }
            else
            {
                selectedId = SelectedCatalog.IdCatalog;
            }

            lv.SetSelection(selectedId);
            lv.SetItemChecked(selectedId, true);
        }

        private void DoCancel(object sender, DialogClickEventArgs e)
        {
        }

        private void DoSelect(object sender, DialogClickEventArgs e)
        {
            if (lv.CheckedItemPosition != 0)
            {
                // An id with no matching catalog yields null, the same result as "uncategorised".
                SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == lv.CheckedItemPosition);
            }
            else
            {
                SelectedCatalog = null;
            }
            // The callback runs with null as well, when the row was 0 or the id was not found.
            action(SelectedCatalog);
        }

        private void BtnSaveClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(editText.Text))
            {
                if (editingCatalog == null)
                {
                    // With no catalog being edited, Save adds a new catalog and selects it.
                    SelectedCatalog = new CatalogNatal() { Name = editText.Text };
                    StaticAstroData.Ndc.InsertCatalog(SelectedCatalog);
                }
                else
                {
                    SelectedCatalog = editingCatalog;
                    editingCatalog.Name = editText.Text;
                    StaticAstroData.Ndc.UpdateCatalog(editingCatalog);
                }
                LoadData();
            }
            else
            {
                // An empty name only shows a message; the edit area is still closed below.
                StaticAstroData.ShowMessage(Activity, GetString(Resource.String.set_catalog_name), false);
            }
            llEdit.Visibility = ViewStates.Gone;
            llButtons.Visibility = ViewStates.Visible;
        }

        private void BtnAddClick(object sender, EventArgs e)
        {
            // At most two catalogs can exist; beyond that a limit message is shown instead of the
            // edit area.
            if (StaticAstroData.Ndc.Catalogs.Count < 2)
            {
                editingCatalog = null;
                editText.Text = string.Empty;
                llButtons.Visibility = ViewStates.Gone;
                llEdit.Visibility = ViewStates.Visible;
            }
            else
            {
                StaticAstroData.ShowMessage(Activity, Activity.GetText(Resource.String.new_catalog_limit), true);
            }
        }

        private void BtnEditClick(object sender, EventArgs e)
        {
            // Row 0 is not a real catalog, so it cannot be renamed.
            if (lv.CheckedItemPosition != 0)
            {
                editingCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == lv.CheckedItemPosition);
                if (editingCatalog != null)
                {
                    editText.Text = editingCatalog.Name;
                    llButtons.Visibility = ViewStates.Gone;
                    llEdit.Visibility = ViewStates.Visible;
                }
            }
        }
    }
}
