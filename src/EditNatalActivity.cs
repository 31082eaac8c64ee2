using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Phone birth-data form, opened from NatalTabs with the extras IdNatal (0 = new), IdCatalog
    /// (of a new chart) and NatalNumber (1 or 2). It is the tablet screen's form (the chart list
    /// hidden): name, date, time, offset, country and city, notes, photo. Saving makes the chart
    /// person NatalNumber and tells NatalTabs, through NatalDataFragment.IsAddNew / IsEdited, to
    /// reload and select it.
    /// </summary>
    [Activity]
    public class EditNatalActivity : NatalTabsTablet
    {
        int idNatal, idCatalog, natalNumber;
        /// <summary>
        /// The person the NatalTabs tab had chosen: the form selects charts in the same static, so
        /// it is put back when the form is left unsaved.
        /// </summary>
        Natal chosen;
        bool filled, saved;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTheme(StaticAstroData.IsDarkMode ? Resource.Style.Darkmode : Resource.Style.Lightmode);
            ActionBar.NavigationMode = ActionBarNavigationMode.Standard;
            idNatal = Intent.GetIntExtra("IdNatal", 0);
            idCatalog = Intent.GetIntExtra("IdCatalog", 1);
            natalNumber = Intent.GetIntExtra("NatalNumber", 1);

            SetContentView(Resource.Layout.natal_content_tablet);
            selectedFragment = natalNumber == 2 ? new NatalDataTabletFragment2(this) : new NatalDataTabletFragment(this);
            chosen = selectedFragment.NatalObject;
            FragmentManager.BeginTransaction().Replace(Resource.Id.second_frame, selectedFragment).Commit();
        }

        /// <summary>
        /// The form exists once started: it is filled the first time, with the chart to edit or,
        /// for a new one, the current moment and place.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (!filled)
            {
                filled = true;
                FindViewById<LinearLayout>(Resource.Id.natalsColumn).Visibility = ViewStates.Gone;
                if (idNatal == 0)
                    selectedFragment.TransitToNatal();
                else
                    selectedFragment.SetSearchResult(StaticAstroData.Ndc.GetNatalById(idNatal));
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Add(0, Resource.Id.saveChart, 0, GetString(Resource.String.save));
            return true;
        }

        /// <summary>
        /// Save, or leave without saving (home).
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.saveChart)
                Save();
            else
                OnBackPressed();
            return true;
        }

        void Save()
        {
            if (idNatal == 0)
                selectedFragment.AddNatal();
            else
                selectedFragment.SaveNatal();
            // The form refuses an empty name with its message, and the screen stays.
            if (string.IsNullOrEmpty(FindViewById<EditText>(Resource.Id.textViewName).Text))
                return;

            Natal natal = selectedFragment.NatalObject;
            // The form files a new chart in the catalog of the chosen person; NatalTabs lists the
            // catalog it asked for.
            if (idNatal == 0 && natal.CatalogId != idCatalog)
            {
                natal.CatalogId = idCatalog;
                StaticAstroData.Ndc.UpdateNatal(natal);
            }
            if (natalNumber == 2)
                StaticAstroData.SetNatal2(natal);
            else
                StaticAstroData.SetNatal1(natal);
            NatalDataFragment.IsAddNew = idNatal == 0;
            NatalDataFragment.IsEdited = idNatal != 0;
            saved = true;
            Finish();
        }

        public override void OnBackPressed()
        {
            if (!saved)
                selectedFragment.NatalObject = chosen;
            base.OnBackPressed();
        }
    }
}
