using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Each fragment builds its view once and reuses it when its tab is shown again.
    /// </summary>
    public class Obitel12Fragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.BasePage, null);
                var lv = view.FindViewById<ListView>(Resource.Id.listView1);
                lv.Adapter = new Obitel12Adapter(Activity);
            }

            return view;
        }
    }

    public class Izgnan12Fragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.BasePage, null);
                var lv = view.FindViewById<ListView>(Resource.Id.listView1);
                lv.Adapter = new Izgnan12Adapter(Activity);
            }

            return view;
        }
    }

    public class ExaltPadenFragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.BasePage, null);

                var header1 = view.FindViewById<TextView>(Resource.Id.zodNameText);
                var header2 = view.FindViewById<TextView>(Resource.Id.planNameText);

                header1.Text = GetString(Resource.String.exaltFullTxt);
                header2.Text = GetString(Resource.String.padenTabTitle);

                var lv = view.FindViewById<ListView>(Resource.Id.listView1);
                lv.Adapter = new ExaltPadenAdapter(Activity);
            }

            return view;
        }
    }

    public class TriplicFragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.ThreePage, null);

                var header1 = view.FindViewById<TextView>(Resource.Id.zodNameText);
                var header2 = view.FindViewById<TextView>(Resource.Id.planNameText);
                var header3 = view.FindViewById<TextView>(Resource.Id.planNameText2);

                header1.Text = GetString(Resource.String.starTitle);
                header2.Text = GetString(Resource.String.trip1Title);
                header3.Text = GetString(Resource.String.trip2Title);

                // The three-column layout uses a separate list id from the two-column page.
                var lv = view.FindViewById<ListView>(Resource.Id.listView2);
                lv.Adapter = new TriplicAdapter(Activity);
            }

            return view;
        }
    }

    public class FacesFragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.ThreePage, null);

                var lv = view.FindViewById<ListView>(Resource.Id.listView2);
                lv.Adapter = new FaceSelectAdapter(Activity);
            }

            return view;
        }
    }
}
