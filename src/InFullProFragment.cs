using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Tab of a feature that belongs to the full version: it only says so.
    /// </summary>
    public class InFullProFragment : FragmentView
    {
        string text;

        public InFullProFragment() { }

        public InFullProFragment(string text)
        {
            this.text = text;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                var tv = new TextView(Activity);
                tv.Text = text ?? Activity.GetString(Resource.String.Offer_Pro);
                StaticAstroData.SetTextColor(tv);
                view = tv;
            }
            return view;
        }
    }
}
