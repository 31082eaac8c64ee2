using Android.App;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// City spinner of the birth-data form: it holds only the chosen city, since the city is picked
    /// in SelectCityDialog.
    /// </summary>
    public class CityAdapterOne : BaseAdapter<Cities>
    {
        Activity act;
        Cities city;

        public CityAdapterOne(Activity context, Cities item)
        {
            act = context;
            city = item;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Cities this[int position]
        {
            get { return city; }
        }

        public override int Count
        {
            get { return 1; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? act.LayoutInflater.Inflate(Resource.Layout.text_item, null);
            view.FindViewById<TextView>(Resource.Id.spinnerText).Text = city.ToString();
            return view;
        }
    }
}
