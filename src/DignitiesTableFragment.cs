	using Android.App;
using Android.Content;
	using Android.OS;
	using Android.Runtime;
using Android.Support.V4.App;
	using Android.Views;
	using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Tab showing the dignities table; tapping a row opens its explanation.
	/// </summary>
	public class DignitiesTableFragment : FragmentView
    {
        Activity act;
        bool isHorar;
        public DignitiesTableFragment(Activity activity, bool horar)
        {
            this.act = activity;
            this.isHorar = horar;
        }

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
           	// The inflated view is kept and reused, so the adapter and the click handler are built
           	// only once per fragment.
           	if (view == null)
			{
				//Events and setters
				view = inflater.Inflate(Resource.Layout.TableValuesFragment, null);
				ListView lst = view.FindViewById<ListView>(Resource.Id.lstValues);
				DignitiesTableAdapter adapter;
				lst.Adapter = adapter = new DignitiesTableAdapter(act, isHorar);
				lst.ItemClick += (sender, e) => { adapter.ShowInfo(e.Position); };
            }

			return view;
		}
	}
}
