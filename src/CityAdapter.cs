using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// City rows of SelectCityDialog: name and coordinates, the chosen city highlighted.
    /// </summary>
    public class CityAdapter : BaseAdapter<Cities>
    {
        Activity act;
        int selectedIndex;
        Color backgroundColor, selectionColor;

        public List<Cities> Items { get; private set; }

        /// <summary>
        /// With no selected city (or one not in the list) no row is highlighted.
        /// </summary>
        public CityAdapter(Activity context, IEnumerable<Cities> list, Cities selected)
        {
            act = context;
            Items = list.ToList();
            selectedIndex = Items.IndexOf(selected);
            backgroundColor = StaticAstroData.IsDarkMode ? Color.Black : Color.White;
            selectionColor = StaticAstroData.IsDarkMode ? Color.DarkGray : Color.Yellow;
        }

        public void SelectByColor(int position)
        {
            selectedIndex = position;
            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Cities this[int position]
        {
            get { return Items[position]; }
        }

        public override int Count
        {
            get { return Items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Recycled rows get their text and colour reset.
            var view = convertView ?? act.LayoutInflater.Inflate(Resource.Layout.text_item, null);
            view.FindViewById<TextView>(Resource.Id.spinnerText).Text = Items[position].ToString();
            view.SetBackgroundColor(position == selectedIndex ? selectionColor : backgroundColor);
            return view;
        }
    }
}
