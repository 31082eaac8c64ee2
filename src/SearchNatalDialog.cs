using System;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Text;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    public class SearchNatalDialog : DialogFragment
    {
        ListView lv;
        EditText searchText;
        Action<Natal> action;
        IEnumerable<Natal> searchResult;
        public SearchNatalDialog()
        {
            // Lists all charts until text is typed.
            searchResult = StaticAstroData.Ndc.Natals;
        }
        public SearchNatalDialog(Action<Natal> act):this()
        {
            action = act;
        }
        void searchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Leading space makes the second test match a word start inside the name, e.g. "an"
            // matches "Mary Ann" but not "Diana".
            var _text = " " + searchText.Text;
            var selectDst = from n in StaticAstroData.Ndc.Natals
                where n.Name.IndexOf(searchText.Text, StringComparison.OrdinalIgnoreCase) == 0 || n.Name.IndexOf(_text, StringComparison.OrdinalIgnoreCase) > 0
                select n;
            // No match shows the full list again rather than an empty one.
            if (selectDst.Any())
            {
                searchResult = selectDst;
            }
            else
            {
                searchResult = StaticAstroData.Ndc.Natals;
            }
            lv.Adapter = new ArrayAdapter<String>(this.Activity,Android.Resource.Layout.SimpleListItemSingleChoice,
                (from n in searchResult select n.Name).ToList());
        }
        void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (action != null)
            {
                // Uses the same sequence that filled the list, so the tapped position maps to the
                // right chart.
                action(searchResult.ElementAt(e.Position));
            }
            // Closes the dialog after a pick, even without a callback.
            Dialog.Cancel();
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
			var builder = new AlertDialog.Builder(Activity);
			var view = Activity.LayoutInflater.Inflate(Resource.Layout.NatalSearchDialog, null);
            lv = view.FindViewById<ListView>(Resource.Id.lvNatalSearchDialog);
            searchText = view.FindViewById<EditText>(Resource.Id.etNatalSearchDialog);
            lv.ChoiceMode = ChoiceMode.Single;
            lv.Adapter = new ArrayAdapter<String>(this.Activity,Android.Resource.Layout.SimpleListItemSingleChoice,
                (from n in StaticAstroData.Ndc.Natals select n.Name).ToList());
            lv.ItemClick += lv_ItemClick;
            searchText.TextChanged += searchText_TextChanged;
            builder.SetView(view);
			return builder.Create();
        }
    }
}
