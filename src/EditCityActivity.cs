using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Java.Util;
using Android.Graphics.Drawables;
using AA = Android.App.ActionBar;
using Android.Animation;
using Android.Runtime;
using Android.Views.Animations;
using Android.Graphics;

namespace AstrologicalChartsFree {

    [Activity()]
    public class EditCityActivity : ThemeActivity {
        EditText tvName;
        Button buttonSave;
        Button buttonCancel;
        Spinner spLatDeg;
        Spinner spLatMin;
        Spinner spLngDeg;
        Spinner spLngMin;
        Spinner spTimeZone;
        RadioButton rbNorth;
        RadioButton rbSouth;
        RadioButton rbEast;
        RadioButton rbWest;

        Cities city = null;
        TimeZones timeZone = null;

        public static Cities NewCity { get; set; }

        /// <summary>
        /// Shared by every instance; filled once by the static constructor and only read after
        /// that.
        /// </summary>
        static List<int> list60 = new List<int>();
        static List<int> list90 = new List<int>();
        static List<int> list180 = new List<int>();

        /// <summary>
        /// Lists hold 0..59 for minutes, 0..89 for latitude degrees and 0..179 for longitude
        /// degrees, so 90 and 180 cannot be selected.
        /// </summary>
        static EditCityActivity() {
            for (int i = 0; i < 60; i++) {
                list60.Add(i);
            }
            for (int i = 0; i < 90; i++) {
                list90.Add(i);
            }
            for (int i = 0; i < 180; i++) {
                list180.Add(i);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.EditCity);
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            int id = this.Intent.GetIntExtra("IdCity", 0);
            tvName = FindViewById<EditText>(Resource.Id.tvName);
            buttonSave = FindViewById<Button>(Resource.Id.buttonSave);
            buttonSave.Click += (a, b) => { SaveCity(); };
            buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);
            buttonCancel.Click += (a, b) => { OnBackPressed(); };
            spLatDeg = FindViewById<Spinner>(Resource.Id.spLatDeg);
            spLatMin = FindViewById<Spinner>(Resource.Id.spLatMin);
            spLngDeg = FindViewById<Spinner>(Resource.Id.spLngDeg);
            spLngMin = FindViewById<Spinner>(Resource.Id.spLngMin);
            spTimeZone = FindViewById<Spinner>(Resource.Id.spTimeZone);
            rbNorth = FindViewById<RadioButton>(Resource.Id.rbNorth);
            rbSouth = FindViewById<RadioButton>(Resource.Id.rbSouth);
            rbEast = FindViewById<RadioButton>(Resource.Id.rbEast);
            rbWest = FindViewById<RadioButton>(Resource.Id.rbWest);

            spTimeZone.Adapter = new ArrayAdapter<TimeZones>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, StaticAstroData.Gdc.ListTimeZones);
            spLatDeg.Adapter = new Numeric00Adapter(this, list90);
            spLngDeg.Adapter = new Numeric000Adapter(this, list180);
            // Both minute spinners share one adapter instance, which works because the adapter
            // only reads its list.
            spLatMin.Adapter = spLngMin.Adapter = new Numeric00Adapter(this, list60);

            if (StaticAstroData.IsDarkMode) {
                buttonSave.SetCompoundDrawablesRelativeWithIntrinsicBounds(GetDrawable(Resource.Drawable.ic_savedark), null, null, null);
                buttonCancel.SetCompoundDrawablesRelativeWithIntrinsicBounds(GetDrawable(Resource.Drawable.ic_restordedark), null, null, null);
            }

            // Only ids above 99400 are looked up for editing; any other id, including the default
            // 0, leaves city null and opens the screen as a new city.
            if (id > 99400) {
                city = StaticAstroData.Gdc.ListCities.FirstOrDefault(c => c.IdCity == id);
            }

            if (city != null) {
                tvName.Text = city.Name;
                timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == city.TimeZoneId);
                if (timeZone != null) {
                    spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(timeZone));
                }
            }
            else {
                int idTz = SettingsDataContext.Sdc["TimeZone"].ObjToInt();
                timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == idTz);
                // If the stored setting matches no time zone, IndexOf receives null and returns
                // -1, which is passed to SetSelection unchanged.
                spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(timeZone));
            }
            // Runs after the adapters are assigned, since the selections it sets index into those
            // adapters.
            SelectGeo();
        }

        private void SaveCity() {
            if (string.IsNullOrEmpty(tvName.Text)) {
                Toast.MakeText(this, GetString(Resource.String.NoCityName), ToastLength.Short).Show();
                return;
            }

            int ts = spTimeZone.SelectedItemPosition;
            int idtz = 0;
            // The selected position indexes the same list that backs the spinner adapter, so the
            // element matches what the user sees.
            var tz = StaticAstroData.Gdc.ListTimeZones.ElementAtOrDefault(ts);
            if (tz != null) {
                idtz = tz.IdTimeZone;
            }
            // Spinner positions double as values because each list holds 0..n-1 in order, e.g. 45
            // degrees 30 minutes gives 45.5, negated below for south or west.
            float lat = spLatDeg.SelectedItemPosition + spLatMin.SelectedItemPosition / 60f;
            if (rbSouth.Checked) {
                lat = -lat;
            }
            float lng = spLngDeg.SelectedItemPosition + spLngMin.SelectedItemPosition / 60f;
            if (rbWest.Checked) {
                lng = -lng;
            }
            // A new city is inserted and then published through NewCity, so a caller can read it
            // after this screen closes.
            if (city == null) {
                city = new Cities() {
                    Name = tvName.Text,
                    TimeZoneId = idtz,
                    Lat = lat,
                    Lng = lng,
                    CountryId = 199
                };
                StaticAstroData.Gdc.InsertCity(city);
                // Static, so it keeps its value across instances until something overwrites it.
                NewCity = city;
            }
            else {
                city.Name = tvName.Text;
                city.TimeZoneId = idtz;
                city.Lat = lat;
                city.Lng = lng;
                // These cached display values are cleared so they no longer reflect the old
                // coordinates after the edit.
                city.LatLng = city.LatShow = city.LngShow = null;
                StaticAstroData.Gdc.UpdateCity(city);
                NewCity = city;
            }
            OnBackPressed();
        }

        /// <summary>
        /// With no city being edited, the current location supplies the starting coordinates.
        /// </summary>
        private void SelectGeo() {
            if (city == null) {
                SetRadioButtons(StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
                SetLatLngControls(StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
            }
            else {
                SetRadioButtons(city.Lat, city.Lng);
                SetLatLngControls(city.Lat, city.Lng);
            }
        }

        private void SetLatLngControls(double lat, double lng) {
            // Each spinner position equals its value, so the whole degree count is used directly
            // as the selection index.
            int absLatDeg = ((int)(Math.Abs(lat)));
            int absLngDeg = ((int)(Math.Abs(lng)));
            // Minutes are rounded, so 12.9999 degrees gives 60 minutes; the clamp below keeps the
            // index within the 0..59 list instead of carrying into the next degree.
            int absLatMin = (int)Math.Round((Math.Abs(lat) - absLatDeg) * (double)60);
            int absLngMin = (int)Math.Round((Math.Abs(lng) - absLngDeg) * (double)60);
            if (absLatMin > 59) {
                absLatMin = 59;
            }
            if (absLngMin > 59) {
                absLngMin = 59;
            }
            spLatDeg.SetSelection(absLatDeg);
            spLngDeg.SetSelection(absLngDeg);
            spLatMin.SetSelection(absLatMin);
            spLngMin.SetSelection(absLngMin);
        }

        private void SetRadioButtons(double lat, double lng) {
            // A value of exactly zero checks neither button, leaving the layout's default choice
            // in place.
            if (lat > 0) {
                rbNorth.Checked = true;
            }
            else if (lat < 0) {
                rbSouth.Checked = true;
            }
            if (lng > 0) {
                rbEast.Checked = true;
            }
            else if (lng < 0) {
                rbWest.Checked = true;
            }
        }
    }

    /// <summary>
    /// Shows each number in plain form, without padding.
    /// </summary>
    public class NumericAdapter : BaseAdapter<int> {
        private List<int> numbers;
        private Activity act;

        public NumericAdapter(Activity context, List<int> items) {
            act = context;
            numbers = items;
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override int this[int position] {
            get { return numbers[position]; }
        }

        public override int Count {
            get { return numbers.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            int number = numbers[position];
            var view = convertView; // re-use an existing view, if one is available
            if (view == null) {
                view = act.LayoutInflater.Inflate(Resource.Layout.NumberListItem, null);
            }
            view.FindViewById<TextView>(Resource.Id.spTextView1).Text = number.ToString();
            return view;
        }
    }

    /// <summary>
    /// Pads each number with the mask, so 5 shows as 05, or 005 with the three-digit subclass.
    /// </summary>
    public class Numeric00Adapter : BaseAdapter<int> {
        private List<int> numbers;
        private Activity act;
        /// <summary>
        /// Protected so that a subclass can widen the padding in its constructor.
        /// </summary>
        protected string mask = "00";

        public Numeric00Adapter(Activity context, List<int> items) {
            act = context;
            numbers = items;
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override int this[int position] {
            get { return numbers[position]; }
        }

        public override int Count {
            get { return numbers.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            int number = numbers[position];
            var view = convertView; // re-use an existing view, if one is available
            if (view == null) {
                view = act.LayoutInflater.Inflate(Resource.Layout.NumberListItem, null);
            }
            view.FindViewById<TextView>(Resource.Id.spTextView1).Text = number.ToString(mask);
            return view;
        }
    }

    public class Numeric000Adapter : Numeric00Adapter {

        /// <summary>
        /// Runs after the base constructor, so the wider mask replaces the default before any view
        /// is built.
        /// </summary>
        public Numeric000Adapter(Activity context, List<int> items) : base(context, items) {
            mask = "000";
        }
    }
}
