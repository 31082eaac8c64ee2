using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V13.App;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
    //adapter for list of parameter scores
    public class ParameterScoresAdapter : BaseAdapter<ApheticParameterScore>
    {
        #region Constructors

        /// <summary>
        /// Rows come straight from ApheticSettings.ListSettings, so the row count and order follow
        /// that list at render time.
        /// </summary>
        public ParameterScoresAdapter(Activity context)
            : base()
        {
            act = context;
        }

        #endregion Constructors

        #region Public Methods

        public override long GetItemId(int position)
        {
            return position;
        }

        #endregion Public Methods

        #region Public Properties

        public override ApheticParameterScore this[int position]
        {
            get { return ApheticSettings.ListSettings[position]; }
        }

        public override int Count
        {
            get { return ApheticSettings.ListSettings.Count; }
        }

        #endregion Public Properties

        #region Fields

        private Activity act;
        private static List<int> list0to9 = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Three row kinds: a check item, a value item with whole and tenths spinners, or a score
        /// item. A new view is inflated each time and convertView is not reused.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ApheticParameterScore item = ApheticSettings.ListSettings[position];

            View view;
            if (item is ApheticParameterCheck)
            {
                view = act.LayoutInflater.Inflate(Resource.Layout.ParameterChecked, null);
                //CheckBox
                var checkBox = view.FindViewById<CheckBox>(Resource.Id.parameter_Checked);
                checkBox.Text = item.Title;
                checkBox.Checked = false;
            }
            else
            {
                if (item is ApheticParameterValue)
                {
                    view = act.LayoutInflater.Inflate(Resource.Layout.ParameterValue, null);
                    //Spinners
                    var spFull = view.FindViewById<Spinner>(Resource.Id.sp_value_full);
                    var spPart = view.FindViewById<Spinner>(Resource.Id.sp_value_part);
                    var parx = item as ApheticParameterValue;
                    spFull.Adapter = new ValuesAdapter(act, parx.GetListRange());
                    spPart.Adapter = new ValuesAdapter(act, list0to9);
                    int full = (int)(System.Math.Floor(parx.Value));
                    int indexFull = parx.GetListRange().IndexOf(full);
                    // If the whole part is outside GetListRange, the full spinner keeps its
                    // default selection.
                    if (indexFull > -1)
                    {
                        spFull.SetSelection(indexFull);
                    }
                    // Tenths digit of the value for the second spinner, whose positions equal the
                    // digits 0..9. Example: 3.7 gives full = 3 and part = 7.
                    int part = (int)System.Math.Round(10.0f * (parx.Value - full));
                    spPart.SetSelection(part);
                    spFull.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                    {
                        if (e.Position != indexFull)
                        {
                            StaticAstroData.ShowMessage(act, act.GetString(Resource.String.sw_no_rascet_note), true);
                            spFull.SetSelection(indexFull);
                        }
                    };
                    spPart.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                    {
                        if (e.Position != part)
                        {
                            StaticAstroData.ShowMessage(act, act.GetString(Resource.String.sw_no_rascet_note), true);
                            spPart.SetSelection(part);
                        }
                    };
                }
                else
                {
                    view = act.LayoutInflater.Inflate(Resource.Layout.ParameterScore, null);
                    //Spinners
                    var sp = view.FindViewById<Spinner>(Resource.Id.score_spinner);
                    sp.Adapter = new ScoresAdapter(act);
                    // ScoresAdapter lists scores -9..9 in ascending order, so the spinner position
                    // is score + 9. Example: score -3 is position 6.
                    sp.SetSelection(item.Score + 9);
                    // Every edit is refused. The selection is reset and a notice is shown. Because
                    // the handler compares against the stored position, the reset itself and the
                    // initial selection do not trigger the notice again.
                    sp.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                    {
                        if (e.Position != item.Score + 9)
                        {
                            StaticAstroData.ShowMessage(act, act.GetString(Resource.String.sw_no_rascet_note), true);
                            sp.SetSelection(item.Score + 9);
                        }
                    };
                }

                view.FindViewById<TextView>(Resource.Id.group_hname).Text = item.Title;
                // Only the group's first row shows the separator frame. Otherwise it keeps the
                // layout's default visibility.
                if (item.IsFirstInGroup)
                {
                    view.FindViewById<FrameLayout>(Resource.Id.firstInGroup).Visibility = ViewStates.Visible;
                }
            }

            return view;
        }

        #endregion Public Methods
    }

    public class HouseScoresFragment : FragmentViewAct
    {
        #region Constructors

        public HouseScoresFragment(Activity context)
            : base()
        {
            act = context;
        }

        #endregion Constructors

        #region Public Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The list and adapter are built once per fragment instance. Later calls return the
            // same view.
            if (view == null)
            {
                var listView = new ListView(act);
                view = listView;
                var adapter = new HouseScoresAdapter(act);
                listView.Adapter = adapter;

                listView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    // Row 0 is the header and has no HouseSetting, so clicks on it are ignored.
                    if (e.Position > 0)
                    {
                        new SelectHouseScoresDialog(act, adapter[e.Position], adapter.ListViews[e.Position], adapter).Show(act.FragmentManager, "dialog_fragment");
                    }
                };
            }
            return view;
        }

        #endregion Public Methods
    }

    public interface IGetIdsList
    {
        List<IdTitle> GetIdsList();
    }

    /// <summary>
    /// Row 0 is a header with the in-house variant spinner. House rows start at 1 and map to
    /// ListHouseSettings[position - 1], which is why Count is one more than the list.
    /// </summary>
    public class HouseScoresAdapter : BaseAdapter<HouseSetting>
    {
        #region Constructors
        private static List<string> inHouseVariants;

        /// <summary>
        /// Caches row views by position. The click handler in HouseScoresFragment looks up a row's
        /// view here, so that row must already have been rendered.
        /// </summary>
        public List<View> ListViews { get; private set; } = new List<View>();

        public HouseScoresAdapter(Activity context)
            : base()
        {
            act = context;

            // The strings are cached statically from the first activity. Later adapters reuse them
            // even if the resources would now resolve differently.
            if (inHouseVariants == null)
            {
                inHouseVariants = new List<string>() { act.GetString(Resource.String.sw_type_not_many_places), act.GetString(Resource.String.sw_type_any_place), act.GetString(Resource.String.sw_type_one_place) };
            }
        }

        #endregion Constructors

        #region Public Methods

        public override long GetItemId(int position)
        {
            return position;
        }

        #endregion Public Methods

        #region Public Properties

        public override HouseSetting this[int position]
        {
            get
            {
                if (position > 0) { return HouseSetting.ListHouseSettings[position - 1]; }
                else { return null; }
            }
        }

        public override int Count
        {
            get { return HouseSetting.ListHouseSettings.Count + 1; }
        }

        #endregion Public Properties

        #region Fields

        private Activity act;

        #endregion Fields

        #region Public Methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v;
            if (position > 0)
            {
                // Rows before position are built first, so the next Add lands at index ==
                // position. Rows already cached are returned unchanged and never rebound.
                if (position < ListViews.Count)
                {
                    v = ListViews[position];
                }
                else
                {
                    while (ListViews.Count < position)
                        GetView(ListViews.Count, null, parent);
                    var item = HouseSetting.ListHouseSettings[position - 1];
                    v = act.LayoutInflater.Inflate(Resource.Layout.ParameterHouse, null);
                    v.FindViewById<TextView>(Resource.Id.house_name).Text = item.HomeNameShort;
                    v.FindViewById<TextView>(Resource.Id.house_value).Text = ScoresAdapter.DictScoreNames[item.Score];
                    ListViews.Add(v);
                }
            }
            else
            {
                v = act.LayoutInflater.Inflate(Resource.Layout.ScoreInHouseVariants, null);

                v.FindViewById<TextView>(Resource.Id.name_aspect).Text = act.GetString(Resource.String.sw_scores_inhouse);
                //Spinners
                var sp = v.FindViewById<Spinner>(Resource.Id.score_aspect_spinner);
                sp.Adapter = new ArrayAdapter<string>(act, Android.Resource.Layout.SimpleSpinnerDropDownItem, inHouseVariants);
                sp.SetSelection(0);
                sp.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    if (e.Position != 0)
                    {
                        StaticAstroData.ShowMessage(act, act.GetString(Resource.String.sw_no_rascet_note), true);
                        sp.SetSelection(0);
                    }
                };

                // The header view is rebuilt on every request and replaces slot 0, so the cache
                // keeps only the latest header view.
                if (ListViews.Count > 0)
                {
                    ListViews[0] = v;
                }
                else
                {
                    ListViews.Add(v);
                }
            }

            return v;
        }

        #endregion Public Methods
    }

    public class AspectScoresFragment : FragmentViewAct
    {
        #region Constructors

        public AspectScoresFragment(Activity context)
            : base()
        {
            act = context;
        }

        #endregion Constructors

        #region Public Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                var listView = new ListView(act);
                view = listView;
                var adapter = new AspectScoresAdapter(act);
                listView.Adapter = adapter;
            }
            return view;
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Row 0 is the aspecting-variant header, and aspects start at row 1. The indexer returns null
    /// for row 0.
    /// </summary>
    public class AspectScoresAdapter : BaseAdapter<ApheticAspectScore>
    {
        #region Constructors
        private static List<string> aspectingVariants;

        public AspectScoresAdapter(Activity context)
            : base()
        {
            act = context;

            // These strings are cached statically from the first activity, the same as
            // inHouseVariants.
            if (aspectingVariants == null)
            {
                aspectingVariants = new List<string>() { act.GetString(Resource.String.sw_aspect_strongest), act.GetString(Resource.String.sw_aspect_medium), act.GetString(Resource.String.sw_aspect_weakest) };
            }
        }

        #endregion Constructors

        #region Public Methods

        public override long GetItemId(int position)
        {
            return position;
        }

        #endregion Public Methods

        #region Public Properties

        public override ApheticAspectScore this[int position]
        {
            get
            {
                if (position > 0) { return ApheticSettings.ListAspects[position - 1]; }
                else { return null; }
            }
        }

        public override int Count
        {
            get { return ApheticSettings.ListAspects.Count + 1; }
        }

        #endregion Public Properties

        #region Fields

        private Activity act;

        #endregion Fields

        #region Public Methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v;
            if (position > 0)
            {
                ApheticAspectScore item = ApheticSettings.ListAspects[position - 1];
                v = act.LayoutInflater.Inflate(Resource.Layout.ParameterAspect, null);
                v.FindViewById<ImageView>(Resource.Id.img_aspekt).SetImageResource(item.Aspekt.ResourceId);
                v.FindViewById<ImageView>(Resource.Id.img_planet_image).SetImageResource(item.Planeta.GetResourceId());
                var sp = v.FindViewById<Spinner>(Resource.Id.score_spinner);
                sp.Adapter = new ScoresAdapter(act);
                sp.SetSelection(item.Score + 9);
                sp.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    if (e.Position != item.Score + 9)
                    {
                        StaticAstroData.ShowMessage(act, act.GetString(Resource.String.sw_no_rascet_note), true);
                        sp.SetSelection(item.Score + 9);
                    }
                };
            }
            else
            {
                v = act.LayoutInflater.Inflate(Resource.Layout.ScoreInHouseVariants, null);

                v.FindViewById<TextView>(Resource.Id.name_aspect).Text = act.GetString(Resource.String.sw_aspecting);
                //Spinners
                var sp = v.FindViewById<Spinner>(Resource.Id.score_aspect_spinner);
                sp.Adapter = new ArrayAdapter<string>(act, Android.Resource.Layout.SimpleSpinnerDropDownItem, aspectingVariants);
                sp.SetSelection(0);
                sp.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
                {
                    if (e.Position != 0)
                    {
                        StaticAstroData.ShowMessage(act, act.GetString(Resource.String.sw_no_rascet_note), true);
                        sp.SetSelection(0);
                    }
                };
            }

            return v;
        }

        #endregion Public Methods
    }

    public class StarScoresFragment : FragmentViewAct
    {
        #region Constructors

        public StarScoresFragment(Activity context)
            : base()
        {
            act = context;
        }

        #endregion Constructors

        #region Public Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (view == null)
            {
                var listView = new ListView(act);
                view = listView;
                var adapter = new StarScoresAdapter(act);
                listView.Adapter = adapter;
            }
            return view;
        }

        #endregion Public Methods
    }

    public class StarScoresAdapter : BaseAdapter<StarsNames>
    {
        #region Constructors

        public StarScoresAdapter(Activity context)
            : base()
        {
            act = context;
            // A snapshot sorted by Name, taken when the adapter is created. Later changes to
            // ListStars are not shown.
            listStars = StaticAstroData.Fsdc.ListStars.OrderBy(o => o.Name).ToList();
        }

        #endregion Constructors

        #region Public Methods

        public override long GetItemId(int position)
        {
            return position;
        }

        #endregion Public Methods

        #region Public Properties

        public override StarsNames this[int position]
        {
            get
            {
                return listStars[position];
            }
        }

        public override int Count
        {
            get { return listStars.Count; }
        }

        #endregion Public Properties

        #region Fields

        private List<StarsNames> listStars;
        private Activity act;

        #endregion Fields

        #region Public Methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = listStars[position];

            var view = act.LayoutInflater.Inflate(Resource.Layout.ParameterScore, null);
            //TextView
            view.FindViewById<TextView>(Resource.Id.group_hname).Text = item.NameShow;
            //Spinners
            var sp = view.FindViewById<Spinner>(Resource.Id.score_spinner);
            sp.Adapter = new ScoresAdapter(act);
            sp.SetSelection(item.Score + 9);
            sp.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                if (e.Position != item.Score + 9)
                {
                    StaticAstroData.ShowMessage(act, act.GetString(Resource.String.sw_no_rascet_note), true);
                    sp.SetSelection(item.Score + 9);
                }
            };
            return view;
        }

        #endregion Public Methods
    }

    //adapter for integer values
    public class ValuesAdapter : BaseAdapter<int>
    {
        #region Constructors

        public ValuesAdapter(Activity context, List<int> values)
            : base()
        {
            act = context;
            listValues = values;
        }

        #endregion Constructors

        #region Public Methods

        public override long GetItemId(int position)
        {
            return position;
        }

        //for spinner
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses convertView when the spinner offers one, and only rebinds the text.
            View view = convertView;
            if (view == null)
            {
                view = act.LayoutInflater.Inflate(Resource.Layout.SpinnerMoon, null);
            }
            view.FindViewById<TextView>(Resource.Id.textSpinnerMonth).Text = listValues[position].ToString();
            return view;
        }

        #endregion Public Methods

        #region Public Properties

        public override int this[int position]
        {
            get { return listValues[position]; }
        }

        public override int Count
        {
            get { return listValues.Count; }
        }

        #endregion Public Properties

        #region Fields

        private List<int> listValues;
        private Activity act;

        #endregion Fields
    }

    public class ScoresAdapter : BaseAdapter<string>
    {
        #region Constructors

        /// <summary>
        /// Fills scores -9..9 in ascending order. The static list follows that order, which is what
        /// makes position = score + 9 hold in every adapter.
        /// </summary>
        static ScoresAdapter()
        {
            for (int i = -9; i < 10; i++)
            {
                DictScoreNames.Add(i, StaticAstroData.GetZnVal(i));
            }
            listScores = DictScoreNames.Select(s => s.Value).ToList();
        }

        public ScoresAdapter(Activity context)
            : base()
        {
            act = context;
        }

        #endregion Constructors

        #region Public Properties

        public static Dictionary<int, string> DictScoreNames { get; private set; } = new Dictionary<int, string>();

        #endregion Public Properties

        #region Public Methods

        public override long GetItemId(int position)
        {
            return position;
        }

        //for spinner
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = act.LayoutInflater.Inflate(Resource.Layout.SpinnerMoon, null);
            }
            view.FindViewById<TextView>(Resource.Id.textSpinnerMonth).Text = listScores[position];
            return view;
        }

        /// <summary>
        /// Returns 0 both for the name of score 0 and for any unknown name, so the two cases cannot
        /// be told apart.
        /// </summary>
        public static int GetScoreByName(string name)
        {
            foreach (var pair in DictScoreNames)
            {
                if (string.Equals(name, pair.Value))
                {
                    return pair.Key;
                }
            }
            return 0;
        }

        #endregion Public Methods

        #region Public Properties

        public override string this[int position]
        {
            get { return listScores[position]; }
        }

        public override int Count
        {
            get { return listScores.Count; }
        }

        #endregion Public Properties

        #region Fields
        private static List<string> listScores;

        private Activity act;

        #endregion Fields
    }

    /// <summary>
    /// Numbers are assigned explicitly and out of declaration order. Any code that converts to or
    /// from int depends on these exact values, not on their position.
    /// </summary>
    public enum AspectType
    {
        Asp180 = 1,

        Asp90 = 2,
        Asp60 = 3,
        Asp0 = 0,
        Asp120 = 4,
        Asp30 = 7,
        Asp150 = 8,
        Asp45 = 5,
        Asp135 = 6,
        Asp40 = 9,
        Asp160 = 10,
        Asp80 = 11,
        Asp100 = 12,
        Asp20 = 13,
        Asp72 = 14,
        Asp144 = 15,
        Asp36 = 16,
        Asp108 = 17,
        Asp102 = 18,
        Asp51 = 19,
        Antis = 20,
        ContrAntis = 21
    }

    /// <summary>
    /// Values equal the house numbers: Asc 1, Ic 4, Dsc 7, Mc 10. Vx takes 0, outside 1..12.
    /// </summary>
    public enum House
    {
        Vx = 0,

        Asc = 1,

        Dsc = 7,
        Mc = 10,
        Ic = 4,
        IIhome = 2,
        IIIhome = 3,
        Vhome = 5,
        VIhome = 6,
        VIIIhome = 8,
        IXhome = 9,
        XIhome = 11,
        XIIhome = 12
    }

    public interface ISetTime
    {
        void SetTime(TimeSpan ts);
    }

    public interface IndexFromTo
    {
        int IndexFrom { get; set; }

        int IndexTo { get; set; }
    }

    public enum DayState
    {
        SunRice = 0,
        SunSet = 1,
        MidleDay = 2
    }

    public enum HouseSystem
    {
        Placidusa = 0,
        Koxa = 1,
        EqualMc = 2,
        EqualAsc = 3,
        Regiomontanusa = 4,
        WholeSign = 5,
        Porphiriy = 6,
        Campanusa = 7,
        Topocentric = 8,
        Meridian = 9,
        Morinus = 10
    }

    public enum Interval
    {
        Minute = 0,
        Hour = 1,
        Day = 2,
        Week = 3,
        Month = 4,
        Year = 5
    }

    public class MoonValues
    {
        #region Constructors

        public MoonValues()
        {
        }

        /// <summary>
        /// Builds a day of hourly positions from midnight value val1 and next-midnight value val2,
        /// spread evenly over 24 steps. The step is wrapped through ToDelta360 so a day that
        /// crosses 0° still moves forward. Example: val1 = 100, val2 = 112 gives a step of 0.5, so
        /// Moon5 = 102.5.
        /// </summary>
        public MoonValues(float val1, float val2)
        {
            float dif = StaticAstroData.ToDelta360(val2 - val1) / 24.0f;
            // Moon0 is stored exactly as given, with no ToAngle360 applied, unlike the other
            // hours.
            Moon0 = val1;
            Moon1 = StaticAstroData.ToAngle360(val1 + dif * 1);
            Moon2 = StaticAstroData.ToAngle360(val1 + dif * 2);
            Moon3 = StaticAstroData.ToAngle360(val1 + dif * 3);
            Moon4 = StaticAstroData.ToAngle360(val1 + dif * 4);
            Moon5 = StaticAstroData.ToAngle360(val1 + dif * 5);
            Moon6 = StaticAstroData.ToAngle360(val1 + dif * 6);
            Moon7 = StaticAstroData.ToAngle360(val1 + dif * 7);
            Moon8 = StaticAstroData.ToAngle360(val1 + dif * 8);
            Moon9 = StaticAstroData.ToAngle360(val1 + dif * 9);
            Moon10 = StaticAstroData.ToAngle360(val1 + dif * 10);
            Moon11 = StaticAstroData.ToAngle360(val1 + dif * 11);
            Moon12 = StaticAstroData.ToAngle360(val1 + dif * 12);
            Moon13 = StaticAstroData.ToAngle360(val1 + dif * 13);
            Moon14 = StaticAstroData.ToAngle360(val1 + dif * 14);
            Moon15 = StaticAstroData.ToAngle360(val1 + dif * 15);
            Moon16 = StaticAstroData.ToAngle360(val1 + dif * 16);
            Moon17 = StaticAstroData.ToAngle360(val1 + dif * 17);
            Moon18 = StaticAstroData.ToAngle360(val1 + dif * 18);
            Moon19 = StaticAstroData.ToAngle360(val1 + dif * 19);
            Moon20 = StaticAstroData.ToAngle360(val1 + dif * 20);
            Moon21 = StaticAstroData.ToAngle360(val1 + dif * 21);
            Moon22 = StaticAstroData.ToAngle360(val1 + dif * 22);
            Moon23 = StaticAstroData.ToAngle360(val1 + dif * 23);
        }

        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// One row per date. Moon0..Moon23 hold the positions at each full hour of that date.
        /// </summary>
        [PrimaryKeyAttribute]
        public DateTime DateId { get; set; }

        public float Moon0 { get; set; }

        public float Moon1 { get; set; }

        public float Moon2 { get; set; }

        public float Moon3 { get; set; }

        public float Moon4 { get; set; }

        public float Moon5 { get; set; }

        public float Moon6 { get; set; }

        public float Moon7 { get; set; }

        public float Moon8 { get; set; }

        public float Moon9 { get; set; }

        public float Moon10 { get; set; }

        public float Moon11 { get; set; }

        public float Moon12 { get; set; }

        public float Moon13 { get; set; }

        public float Moon14 { get; set; }

        public float Moon15 { get; set; }

        public float Moon16 { get; set; }

        public float Moon17 { get; set; }

        public float Moon18 { get; set; }

        public float Moon19 { get; set; }

        public float Moon20 { get; set; }

        public float Moon21 { get; set; }

        public float Moon22 { get; set; }

        public float Moon23 { get; set; }

        #endregion Public Properties

        #region Fields
        /// <summary>
        /// This is a plain field, not a property, so SQLite-net does not store it. An instance
        /// loaded from the table always starts unconverted.
        /// </summary>
        private bool isZodChanged = false;

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Interpolates linearly between the two hourly positions that bracket dtGmt. Hour 23 has
        /// no Moon24 column, so the caller must pass moon24, the position at the next midnight.
        /// Milliseconds are ignored.
        /// </summary>
        public float GetMoonPosition(DateTime dtGmt, float moon24)
        {
            int h = dtGmt.Hour;
            float val, val2;
            switch (h)
            {
                case 0: val = Moon0; val2 = Moon1; break;
                case 1: val = Moon1; val2 = Moon2; break;
                case 2: val = Moon2; val2 = Moon3; break;
                case 3: val = Moon3; val2 = Moon4; break;
                case 4: val = Moon4; val2 = Moon5; break;
                case 5: val = Moon5; val2 = Moon6; break;
                case 6: val = Moon6; val2 = Moon7; break;
                case 7: val = Moon7; val2 = Moon8; break;
                case 8: val = Moon8; val2 = Moon9; break;
                case 9: val = Moon9; val2 = Moon10; break;
                case 10: val = Moon10; val2 = Moon11; break;
                case 11: val = Moon11; val2 = Moon12; break;
                case 12: val = Moon12; val2 = Moon13; break;
                case 13: val = Moon13; val2 = Moon14; break;
                case 14: val = Moon14; val2 = Moon15; break;
                case 15: val = Moon15; val2 = Moon16; break;
                case 16: val = Moon16; val2 = Moon17; break;
                case 17: val = Moon17; val2 = Moon18; break;
                case 18: val = Moon18; val2 = Moon19; break;
                case 19: val = Moon19; val2 = Moon20; break;
                case 20: val = Moon20; val2 = Moon21; break;
                case 21: val = Moon21; val2 = Moon22; break;
                case 22: val = Moon22; val2 = Moon23; break;
                default: val = Moon23; val2 = moon24; break;
            }

            // Fraction of the current hour, from 0 to just under 1. For 14:30:00 this is (30*60 +
            // 0)/3600 = 0.5.
            float oneHour = ((float)dtGmt.Minute * 60.0f + (float)dtGmt.Second) / 3600.0f;
            float dif = val2 - val;
            // A negative step means the Moon crossed 0° within the hour, so 360 is added to keep
            // motion forward. Example: val = 359, val2 = 1 gives dif = -358 + 360 = 2.
            if (dif < 0.0f) dif += 360.0f;

            // The result is not brought back into 0..360. With val = 359, val2 = 1 and 30 minutes
            // it returns 360.0, and later in that hour it returns values above 360.
            return val + oneHour * dif;
        }

        /// <summary>
        /// Shifts every stored hour into the sidereal zodiac. The flag makes this run at most once
        /// per instance, so calling it twice does not subtract deltaSid twice. moon24 is not
        /// shifted here; callers pass it separately.
        /// </summary>
        public void SetZodiac(float deltaSid)
        {
            if (!isZodChanged)
            {
                isZodChanged = true;
                Moon0 = GetSiderealVal(deltaSid, Moon0);
                Moon1 = GetSiderealVal(deltaSid, Moon1);
                Moon2 = GetSiderealVal(deltaSid, Moon2);
                Moon3 = GetSiderealVal(deltaSid, Moon3);
                Moon4 = GetSiderealVal(deltaSid, Moon4);
                Moon5 = GetSiderealVal(deltaSid, Moon5);
                Moon6 = GetSiderealVal(deltaSid, Moon6);
                Moon7 = GetSiderealVal(deltaSid, Moon7);
                Moon8 = GetSiderealVal(deltaSid, Moon8);
                Moon9 = GetSiderealVal(deltaSid, Moon9);
                Moon10 = GetSiderealVal(deltaSid, Moon10);
                Moon11 = GetSiderealVal(deltaSid, Moon11);
                Moon12 = GetSiderealVal(deltaSid, Moon12);
                Moon13 = GetSiderealVal(deltaSid, Moon13);
                Moon14 = GetSiderealVal(deltaSid, Moon14);
                Moon15 = GetSiderealVal(deltaSid, Moon15);
                Moon16 = GetSiderealVal(deltaSid, Moon16);
                Moon17 = GetSiderealVal(deltaSid, Moon17);
                Moon18 = GetSiderealVal(deltaSid, Moon18);
                Moon19 = GetSiderealVal(deltaSid, Moon19);
                Moon20 = GetSiderealVal(deltaSid, Moon20);
                Moon21 = GetSiderealVal(deltaSid, Moon21);
                Moon22 = GetSiderealVal(deltaSid, Moon22);
                Moon23 = GetSiderealVal(deltaSid, Moon23);
            }
        }

        /// <summary>
        /// Adds 360 only once, so the result stays in range only when delta is within one turn of
        /// moon. Example: moon = 10, delta = 24 gives 346.
        /// </summary>
        public float GetSiderealVal(float delta, float moon)
        {
            float res = moon - delta;
            if (res < 0) res += 360.0f;
            return res;
        }

        /// <summary>
        /// Inverse of GetMoonPosition. It returns the fraction of the day (0..1) at which the Moon
        /// reaches longitude value, or -1.0 if no hourly segment contains it. Segments are checked
        /// from hour 0 upward, so the first match wins.
        /// </summary>
        public double GetDayPart(double value, float moon24)
        {
            float[] arr = new float[] { Moon0, Moon1, Moon2, Moon3, Moon4, Moon5, Moon6, Moon7, Moon8, Moon9, Moon10, Moon11, Moon12,
            Moon13, Moon14, Moon15, Moon16, Moon17, Moon18, Moon19, Moon20, Moon21, Moon22, Moon23, moon24 };

            for (int i = 0; i < 24; i++)
            {
                var v1 = arr[i];
                var v2 = arr[i + 1];
                // A rising pair is an ordinary segment. Example: v1 = 10, v2 = 22, value = 16, i =
                // 3 gives (3 + 0.5)/24 ≈ 0.1458.
                if (v1 < v2)
                {
                    if (v1 <= value && v2 > value)
                    {
                        double d = (double)i + ((value - v1) / (v2 - v1));
                        return d / 24.0;
                    }
                }
                else
                {
                    if (v1 <= value && value < 360.0 || value >= 0.0 && value < v2)
                    {
                        float curr = StaticAstroData.ToDelta360(value - v1);
                        double d = (double)i + (curr / (v2 - v1 + 360f));
                        return d / 24.0;
                    }
                }
            }
            return -1.0;
        }

        /// <summary>
        /// Maps a day fraction back to a longitude. part * 24 selects the hourly pair, and the
        /// remainder interpolates across the wrap-safe difference. Example: part = 0.25 gives x =
        /// 6, which returns exactly Moon6. Any part of 1 or more returns moon24. part must not be
        /// negative, because a negative index would fall outside arr.
        /// </summary>
        public float GetMoonValue(float part, float moon24)
        {
            float[] arr = new float[] { Moon0, Moon1, Moon2, Moon3, Moon4, Moon5, Moon6, Moon7, Moon8, Moon9, Moon10, Moon11, Moon12,
            Moon13, Moon14, Moon15, Moon16, Moon17, Moon18, Moon19, Moon20, Moon21, Moon22, Moon23, moon24 };

            float x = part * 24;
            int ix = (int)System.Math.Floor(x);
            float y1, y2;
            if (ix < 24)
            {
                y1 = arr[ix];
                y2 = arr[ix + 1];
                return StaticAstroData.ToAngle360(y1 + StaticAstroData.ToDelta360(y2 - y1) * (x - ix));
            }
            else
            {
                return moon24;
            }
        }

        /// <summary>
        /// Returns the 25 hourly values, from midnight to the next midnight inclusive. With revers
        /// set, the order runs from moon24 back to Moon0.
        /// </summary>
        public float[] GetMoonHours(float moon24, bool revers = false)
        {
            if (revers)
            {
                return new float[] { moon24, Moon23, Moon22, Moon21, Moon20, Moon19, Moon18, Moon17, Moon16, Moon15, Moon14, Moon13, Moon12,
            Moon11, Moon10, Moon9, Moon8, Moon7, Moon6, Moon5, Moon4, Moon3, Moon2, Moon1, Moon0 };
            }
            else
            {
                return new float[] { Moon0, Moon1, Moon2, Moon3, Moon4, Moon5, Moon6, Moon7, Moon8, Moon9, Moon10, Moon11, Moon12,
            Moon13, Moon14, Moon15, Moon16, Moon17, Moon18, Moon19, Moon20, Moon21, Moon22, Moon23, moon24 };
            }
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Explicit numeric values. Do not reorder or renumber them where they are converted to int.
    /// </summary>
    public enum AspectTime
    {
        WillBe = 62,
        WasBefore = 60,
        Unknown = 32
    };

    public enum Element
    {
        Fire = 0,
        Earth = 1,
        Air = 2,
        Water = 3
    }

}
