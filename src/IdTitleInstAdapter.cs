using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Rows of the "my interpretations" selection screens, in the order of the list: the item's
    /// image, when it has one, and its title.
    /// </summary>
    public class IdTitleInstAdapter : BaseAdapter<IdTitleInst>
    {
        Activity act;
        List<IdTitleInst> items;

        public IdTitleInstAdapter(Activity context, List<IdTitleInst> list)
        {
            act = context;
            items = list;
        }

        public override long GetItemId(int position)
        {
            // The row id is its position, not an id taken from the item.
            return position;
        }

        public override IdTitleInst this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            // A recycled row keeps its old image, so the visibility is set on every call. Without
            // that, a row with no image would show the previous item's image.
            var view = convertView ?? act.LayoutInflater.Inflate(Resource.Layout.InterpAspectListItem, null);
            var tv = view.FindViewById<TextView>(Resource.Id.realtext);
            tv.Text = item.Title;
            StaticAstroData.SetTextColor(tv);
            var img = view.FindViewById<ImageView>(Resource.Id.aspectImg);
            // Only a positive ImgResId is shown; zero or below hides the image.
            img.Visibility = item.ImgResId > 0 ? ViewStates.Visible : ViewStates.Gone;
            if (item.ImgResId > 0)
                img.SetImageResource(item.ImgResId);
            return view;
        }
    }
}
