using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Searchable city picker; the chosen city is passed to the callback and the dialog closes.
    /// </summary>
    public class SelectCityDialog : DialogFragment
    {
        public SelectCityDialog(Activity act, List<Cities> list, Action<Cities> metod, Cities selected = null, bool showAdd = false) : base()
        {
            activity = act;

            cities = list;

            // With no selection the first city, if any, is chosen.
            SelectedCity = selected == null ? list.FirstOrDefault() : selected; 

            cityAdaprer = filteredAdapter = new CityAdapter(act, cities, selected);

            action = metod;

            showBtn = showAdd;
        }

        CityAdapter cityAdaprer;
        CityAdapter filteredAdapter;

        public SelectCityDialog() : base()
        {
        }

        Action<Cities> action; 

        ListView lv;
        EditText searchText;
        List<Cities> cities;
        public Cities SelectedCity { get; private set; }
        Activity activity;

        bool showBtn;

        private void searchText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(searchText.Text))
            {
                lv.Adapter = filteredAdapter = cityAdaprer;
                // Empty search restores the full list scrolled to the current city.
                lv.SetSelection(cities.IndexOf(SelectedCity));
            }
            else
            {
                string txt = string.Empty;
                var first = searchText.Text[0];
                // Only the first letter is upper-cased, since names are matched case-sensitively
                // and usually start with a capital.
                if (char.IsLower(first))
                {
                    txt += char.ToUpper(first);
                    for (int i = 1; i < searchText.Text.Length; i++)
                    {
                        txt += searchText.Text[i];
                    }
                }
                else
                {
                    txt = searchText.Text;
                }
                // Cities containing the text anywhere are kept, those with the match nearest the
                // start come first.
                var orderedCities = cities.Where(c => c.Name.IndexOf(txt, StringComparison.CurrentCulture) > -1).OrderBy(c => c.Name.IndexOf(txt, StringComparison.CurrentCulture));

                if (orderedCities.Any())
                {
                    lv.Adapter = filteredAdapter = new CityAdapter(activity, orderedCities, null);
                }
                else
                {
                    lv.Adapter = filteredAdapter = cityAdaprer;
                    lv.SetSelection(cities.IndexOf(SelectedCity));
                }
            }
        }

        private void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            filteredAdapter.SelectByColor(e.Position);
            // The item comes from whichever adapter is shown, since positions differ between the
            // full and filtered lists.
            SelectedCity = filteredAdapter.Items[e.Position];
            action(SelectedCity);
            Dialog.Cancel();
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AlertDialog.Builder(Activity);
            var view = Activity.LayoutInflater.Inflate(Resource.Layout.SelectCityView, null);

            // The context is null after the parameterless constructor, so the dialog closes
            // instead of building a list.
            if (activity != null)
            {
                var sel = cities.IndexOf(SelectedCity);

                lv = view.FindViewById<ListView>(Resource.Id.lscity1);
                searchText = view.FindViewById<EditText>(Resource.Id.searchText);

                lv.Adapter = filteredAdapter = cityAdaprer;

                lv.SetSelection(sel);
                lv.ChoiceMode = ChoiceMode.Single;
                lv.ItemClick += lv_ItemClick;
                searchText.TextChanged += searchText_TextChanged;

            }
            else
            {
                this.Dismiss();
            }

            builder.SetView(view);

            if (showBtn)
            {
                builder.SetPositiveButton(Resource.String.addButton, AddNewPlace);
            }

            return builder.Create();
        }

        private void AddNewPlace(object sender, DialogClickEventArgs e)
        {
            var editCity = new Intent(activity, typeof(EditCityActivity));

            // Id 0 opens the editor for a new city.
            editCity.PutExtra("IdCity", 0);

            activity.StartActivity(editCity);
        }

        /// <summary>
        /// Tracks whether the dialog is open, cleared on both cancel and dismiss.
        /// </summary>
        public bool WasShown { get; private set; }

        public override void Show(FragmentManager manager, string tag)
        {
            WasShown = true;
            base.Show(manager, tag);
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            WasShown = false;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            WasShown = false;
        }
    }
}
