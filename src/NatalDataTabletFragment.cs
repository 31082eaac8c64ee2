using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.View;
using System.IO;
using Android.Support.Design.Widget;
using Android.Graphics;
using Android.Net;
using Java.IO;
using Object = Java.Lang.Object;
using Path = System.IO.Path;
using Math = System.Math;
using Toolbar = Android.Widget.Toolbar;
using Java.Util;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Edits one of the two birth records on the tablet screen. This class handles the first record
	/// and NatalDataTabletFragment2 handles the second. dt holds local birth time, and gmt holds
	/// the offset in hours shown by the spinners.
	/// </summary>
	public class NatalDataTabletFragment : NatalDataFragmentBase,
		DatePickerDialog.IOnDateSetListener,
		ISetTime
	{
		private TextView tvDate, tvTime;
		private EditText txtName, txtNotes;
		private Button buttonSelectPhoto;
		private ImageView imgNatalPhoto;
		private ImageButton buttonDate, buttonTime;
		private Spinner spHours, spMinutes;
		private Spinner spCountry, spCity;
		private RadioButton rbPlus, rbMinus;

		private Countries country;
		private IEnumerable<Cities> cities;
		private Cities city;
		private TimeZones timeZone;
		private DateTime dt;
		private string photoName;

		private bool placeChanged;
		private float gmt;
		private float startGmt;

		private static List<int> list60;
		private static List<int> list15;
		private SelectCityDialog dialogSelectCity;

		public NatalDataTabletFragment(Activity act) : base(act)
		{
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == StaticAstroData.CatalogId1);
		}

		/// <summary>
		/// Shared value lists for the spinners: 0..14 hours and 0..59 minutes.
		/// </summary>
		static NatalDataTabletFragment()
		{
			list60 = new List<int>();
			list15 = new List<int>();

			for (int i = 0; i < 60; i++)
				list60.Add(i);
			for (int i = 0; i < 15; i++)
				list15.Add(i);
		}

		public Cities City
		{
			get { return city; }
			set { city = value; }
		}

		public bool PlaceChanged
		{
			get { return placeChanged; }
			set { placeChanged = value; }
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The view is built once and reused on later calls, so handlers are attached only
			// once.
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.natal_place_tablet, null);
				// Natals list
				btnCatalog = view.FindViewById<Button> (Resource.Id.buttonSelectCatalog);
				editTextSearch = view.FindViewById <EditText> (Resource.Id.textViewSearch);
				editTextSearch.TextChanged += EditTextSearch_TextChanged;
				lv = view.FindViewById<ListView>(Resource.Id.natalsList);
				lv.ChoiceMode = ChoiceMode.Single;
				lv.ItemClick += OnItemClicked;
				btnCatalog.Click += BtnCatalog_Click;

				tvDate = view.FindViewById<EditText>(Resource.Id.textViewCurrentDate);
				tvTime = view.FindViewById<EditText>(Resource.Id.textViewCurrentTime);
				txtName = view.FindViewById<EditText>(Resource.Id.textViewName);
				txtNotes = view.FindViewById<EditText>(Resource.Id.textViewNotes);
				spHours = view.FindViewById<Spinner>(Resource.Id.spinnerHours);
				spMinutes = view.FindViewById<Spinner>(Resource.Id.spinnerMinutes);
				spCountry = view.FindViewById<Spinner>(Resource.Id.spinnerCountry);
				spCity = view.FindViewById<Spinner>(Resource.Id.spinnerCity);
				rbPlus = view.FindViewById<RadioButton>(Resource.Id.radioButtonPlus);
				rbMinus = view.FindViewById<RadioButton>(Resource.Id.radioButtonMinus);
				imgNatalPhoto = view.FindViewById<ImageView>(Resource.Id.imageViewNatalPhoto);
				buttonSelectPhoto = view.FindViewById<Button>(Resource.Id.buttonSelectPhotoNatal);
				// The same button picks a photo when none is set and removes it otherwise.
				buttonSelectPhoto.Click += (a, b) =>
				{
					if (String.IsNullOrEmpty(photoName))
					{
						activity.Intent = new Intent();
						activity.Intent.SetType("image/*");
						activity.Intent.SetAction(Intent.ActionGetContent);
						activity.StartActivityForResult(
							Intent.CreateChooser(activity.Intent, activity.GetString(Resource.String.select_photo)), 0);
					}
					else
					{
						photoName = string.Empty;
						buttonSelectPhoto.Text = activity.GetString(Resource.String.select_photo);
						imgNatalPhoto.Visibility = ViewStates.Gone;
						imgNatalPhoto.SetImageResource(Resource.Drawable.ic_action_man);
					}
				};

				spHours.Adapter = new NumericAdapter(activity, list15);
				spMinutes.Adapter = new Numeric00Adapter(activity, list60);
				spCountry.Adapter = new ArrayAdapter<Countries>(
					activity, Android.Resource.Layout.SimpleSpinnerItem, StaticAstroData.Gdc.ListCountries);
				// change event
				tvDate.TextChanged += tvDate_TextChanged;
				tvTime.TextChanged += tvTime_TextChanged;
				// select country
				spCountry.ItemSelected += spCountry_ItemSelected;
				spCity.Touch += spCity_Touch;

				LoadNatals();
				SetSelected();
				SetEditingData(NatalObject);

				buttonDate = view.FindViewById<ImageButton>(Resource.Id.imageButtonSelectDate);
				buttonDate.Click += (a, b) =>
				{
					DatePickerDialogFragment df = new DatePickerDialogFragment(activity, dt, this);
					df.Show(activity.FragmentManager, "dialog_fragment");
				};
				buttonTime = view.FindViewById<ImageButton>(Resource.Id.imageButtonSelectTime);
				buttonTime.Click += (a, b) =>
				{
					var timeDlg = new TimePickerDialogFragment(activity, dt, this);
					timeDlg.Show(activity.FragmentManager, "dialog_fragment");
				};

				if (StaticAstroData.IsDarkMode)
				{
					buttonDate.SetImageResource(Resource.Drawable.ic_action_event2);
					buttonTime.SetImageResource(Resource.Drawable.ic_clock2);
				}
			}
			return view;
		}

		/// <summary>
		/// Moves dt from the offset it was entered with (startGmt) to the offset of the new place.
		/// For example, startGmt 3 and gmt 1 shift dt by -2 hours. startGmt is then reset to gmt,
		/// so a second call with no new place change does not shift the time again.
		/// </summary>
		public void DoRelocation()
		{
			if (placeChanged)
			{
				dt = dt.AddHours(-startGmt);
				dt = dt.AddHours(gmt);
				tvDate.Text = dt.ToShortDateString();
				tvTime.Text = StaticAstroData.ToTimeString(dt);
				startGmt = gmt;
				placeChanged = false;
			}
			else
			{
				Toast.MakeText(activity, activity.GetString(Resource.String.no_place_change), ToastLength.Short).Show();
			}
		}

		public int ImageViewRealsSize
		{
			get
			{
				if (imgNatalPhoto == null)
				{
					return 0;
				}
				return imgNatalPhoto.LayoutParameters.Height;
			}
		}

		public void ShowNatalPhoto(Java.IO.File javaFile, string fileNamePng)
		{
			if (this.imgNatalPhoto != null && javaFile.Exists())
			{
				imgNatalPhoto.SetImageURI(Android.Net.Uri.FromFile(javaFile));
				imgNatalPhoto.Visibility = ViewStates.Visible;
				photoName = fileNamePng;
				buttonSelectPhoto.Text = activity.GetString(Resource.String.change_photo);
			}
		}

		/// <summary>
		/// Only a finger-up counts as a tap. The city list is shown in a dialog instead. The
		/// spinner is reset to position 0 because its adapter holds only the current city.
		/// </summary>
		private void spCity_Touch(object sender, View.TouchEventArgs e)
		{
			if (e.Event.ActionMasked == MotionEventActions.Up) // правильное нажатие
			{
				spCity.SetSelection(0);
				// The dialog is built lazily for the current country and reused.
				// SelectSpinersItems clears it so the next tap rebuilds it.
				if (dialogSelectCity == null && country != null)
				{
					cities = StaticAstroData.Gdc.GetCities(country.IdCountry);
					dialogSelectCity = new SelectCityDialog(activity, cities.ToList(), SetCity, city, true);
				}
				// WasShown stops the same dialog from being opened twice by repeated taps.
				if (dialogSelectCity != null && !dialogSelectCity.WasShown)
				{
					dialogSelectCity.Show(activity.FragmentManager, "dialog_fragment");
				}
			}
		}

		/// <summary>
		/// Aligns both spinners with city without raising placeChanged. country is assigned before
		/// SetSelection. That way the ItemSelected event it triggers sees the same id and does not
		/// pick a new city.
		/// </summary>
		public void SelectSpinersItems()
		{
			if (city != null)
			{
				country = StaticAstroData.Gdc.ListCountries.FirstOrDefault(c => c.IdCountry == city.CountryId);
				if (country != null)
				{
					spCountry.SetSelection(StaticAstroData.Gdc.ListCountries.IndexOf(country));
					spCity.Adapter = new CityAdapterOne(activity, city);
				}
				cities = null;
				dialogSelectCity = null;
				timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == city.TimeZoneId);
			}
		}

		
		/// <summary>
		/// monthOfYear is zero-based, hence the +1. Years from 2100 on are dropped without a
		/// message.
		/// </summary>
		public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			if (year >= 1900 && year < 2100)
			{
				dt = new DateTime(year, monthOfYear + 1, dayOfMonth) + dt.TimeOfDay;
				tvDate.Text = dt.ToShortDateString();
				UpdateGmt();
			}
			else
			{
				if (year < 1900)
				{
					Toast.MakeText(activity, activity.GetString(Resource.String.less_then_1900), ToastLength.Long).Show();
				}
			}
		}

		public void SetTime(TimeSpan ts)
		{
			dt = dt.Date + ts;
			tvTime.Text = StaticAstroData.ToTimeString(dt);
			UpdateGmt();
		}

		/// <summary>
		/// The text comparison skips the event when the code itself just set tvDate from dt, which
		/// prevents feedback loops. Typed years 1800..1899 show a warning. Earlier or later years
		/// are ignored without a message.
		/// </summary>
		private void tvDate_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			if (tvDate.Text != dt.ToShortDateString())
			{
				DateTime tempDt;
				if(DateTime.TryParse(tvDate.Text, out tempDt))
				{
					if (tempDt.Year >= 1900 && tempDt.Year < 2100)
					{
						dt = tempDt.Date + dt.TimeOfDay;
						UpdateGmt();
					}
					else
					{
						if (tempDt.Year >= 1800)
						{
							Toast.MakeText(activity, activity.GetString(Resource.String.less_then_1900), ToastLength.Long).Show();
						}
					}
				}
			}
		}
		private void tvTime_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			// Only the time part is taken from the typed text. The date stays as it was.
			if (tvTime.Text != StaticAstroData.ToTimeString(dt))
			{
				DateTime tempDt;
				if(DateTime.TryParse(tvTime.Text, out tempDt))
				{
					dt = dt.Date + tempDt.TimeOfDay;
					UpdateGmt();
				}
			}
		}

		/// <summary>
		/// Picking the country that is already current does nothing, so the chosen city is kept.
		/// When no country is set yet, position 0 is ignored. Setting the adapter fires a selection
		/// at 0 by itself.
		/// </summary>
		private void spCountry_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			var selectedCountry = StaticAstroData.Gdc.ListCountries.ElementAt(e.Position);
			if (country != null)
			{
				if (selectedCountry != null && selectedCountry.IdCountry != country.IdCountry)
				{
					SetCountry(selectedCountry);
				}
			}
			else
			{
				if (e.Position > 0)
				{
					SetCountry(selectedCountry);
				}
			}
		}

		/// <summary>
		/// Switching country selects that country's first city, and through SetCity marks the place
		/// as changed.
		/// </summary>
		private void SetCountry(Countries instance)
		{
			if (instance != null)
			{
				country = instance;
				cities = StaticAstroData.Gdc.GetCities(country.IdCountry);
				SetCity(cities.FirstOrDefault());
				dialogSelectCity = new SelectCityDialog(activity, cities.ToList(), SetCity, null, true);
			}
		}

		/// <summary>
		/// Every real city choice recomputes the offset for dt and raises placeChanged, so
		/// DoRelocation has something to apply.
		/// </summary>
		private void SetCity(Cities ct)
		{
			if (ct != null)
			{
				city = ct;
				spCity.Adapter = new CityAdapterOne(activity, city);
				timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == city.TimeZoneId);
				UpdateGmt();
				placeChanged = true;
			}
		}

		/// <summary>
		/// The offset depends on the date as well as the zone, which is why date and time edits
		/// call this too. It does nothing while no time zone is known.
		/// </summary>
		public void UpdateGmt()
		{
			if(timeZone != null)
			{
				gmt = (float)StaticAstroData.Gdc.GetTimeZoneGmt(timeZone.IdTimeZone, dt);
				SetGmtControls(gmt);
			}
		}

		/// <summary>
		/// Splits a fractional offset into hour and minute spinner positions. For example, 5.75
		/// gives h=5 and m=45. 3.9999 rounds to m=60, which becomes h=4 and m=0. The hours spinner
		/// only holds 0..14, so h must stay within that range. A zero offset leaves the plus/minus
		/// radio buttons as they were.
		/// </summary>
		private void SetGmtControls(double gmt)
		{
			if (gmt > 0)
			{
				rbPlus.Checked = true;
			}
			if (gmt < 0)
			{
				rbMinus.Checked = true;
			}
			int h = (int)Math.Floor(Math.Abs(gmt));
			int m = (int)Math.Round((Math.Abs(gmt) - (double)h) * 60);
			if (m > 59)
			{
				h++;
				m = 0;
			}
			spHours.SetSelection(h);
			spMinutes.SetSelection(m);
		}

		/// <summary>
		/// Reads the offset back from the spinners and also stores it in gmt. Spinner position
		/// equals the value because list15 and list60 start at 0. For example, positions 5 and 30
		/// with minus checked give -5.5.
		/// </summary>
		private float GetGmtValue()
		{
			gmt = spHours.SelectedItemPosition + spMinutes.SelectedItemPosition / 60f;
			if (rbMinus.Checked)
			{
				gmt = -gmt;
			}
			return gmt;
		}

		public override Natal NatalObject
		{
			get { return Natal1; }
			set { Natal1 = value; }
		}

		public override int NatalNumber
		{
			get { return 1; }
		}

		public override string KeyNatal
		{
			get
			{
				return "Natal1";
			}
		}

		//Data
		public override void SetEditingData(Natal natal)
		{
			if (natal == null)
			{
				dt = StaticAstroData.CurrentDateTime;
				gmt = (float)StaticAstroData.CurrentGmt;
				city = StaticAstroData.CurrentCity;
				SelectSpinersItems();
				txtName.Text = txtNotes.Text = this.photoName = String.Empty;
			}
			else
			{
				dt = natal.DateTimeValue;
				txtName.Text = natal.Name;
				txtNotes.Text = natal.Notes;
				city = StaticAstroData.Gdc.ListCities.FirstOrDefault(c => c.IdCity == natal.CityId);
				SelectSpinersItems();
				// Runs after SelectSpinersItems so the stored offset wins over any offset the zone
				// would give.
				gmt = natal.GmtValue;
				photoName = natal.PhotoPath;
			}
			startGmt = gmt;
			placeChanged = false;

			//Dt
			SetGmtControls(gmt);
			tvDate.Text = dt.ToShortDateString();
			tvTime.Text = StaticAstroData.ToTimeString(dt);

			//PhotoBox
			if (String.IsNullOrEmpty(photoName))
			{
				buttonSelectPhoto.Text = activity.GetString(Resource.String.select_photo);
				imgNatalPhoto.Visibility = ViewStates.Gone;
				return;
			}
			var file = new Java.IO.File(Path.Combine(NatalAdapter.PhotoFolder, photoName));
			if (file.Exists()) // file exist
			{
				buttonSelectPhoto.Text = activity.GetString(Resource.String.change_photo);
				imgNatalPhoto.SetImageURI(Android.Net.Uri.FromFile(file));
				imgNatalPhoto.Visibility = ViewStates.Visible;
				file.Dispose();
			}
			else
			{
				// A photo name whose file is gone is dropped, so saving will not keep a dead path.
				buttonSelectPhoto.Text = activity.GetString(Resource.String.select_photo);
				imgNatalPhoto.Visibility = ViewStates.Gone;
				photoName = string.Empty;
			}
		}

		public void AddNatal()
		{
			if (String.IsNullOrEmpty(txtName.Text))
			{
				Toast.MakeText(activity, activity.GetString(Resource.String.name_not_set), ToastLength.Short).Show();
				return;
			}
			// Without a city, id 1 is used, as the comment says. Catalog id 1 is the fallback in
			// the same way.
			var cityId = city != null ? city.IdCity : 1; // Гринвич
			var catalogId = SelectedCatalog != null ? SelectedCatalog.IdCatalog : 1;
			var natal = new Natal()
			{
				Name = txtName.Text,
				DateTimeValue = dt,
				GmtValue = GetGmtValue(),
				CityId = cityId,
				Notes = txtNotes.Text,
				CatalogId = catalogId,
				PhotoPath = this.photoName
			};
			StaticAstroData.Ndc.InsertNatal(natal);
			LoadNatals();
			// The list is reloaded before selecting, so the new record is present in it.
			SetSelected(natal.IdNatal);
		}

		public void SaveNatal()
		{
			if (String.IsNullOrEmpty(txtName.Text))
			{
				Toast.MakeText(activity, activity.GetString(Resource.String.name_not_set), ToastLength.Short).Show();
				return;
			}
			if (NatalObject != null)
			{
				SaveNatalChanges();
				LoadNatals();
				SetSelected(NatalObject.IdNatal);
			}
			else
			{
				StaticAstroData.ShowMessage(activity,
								   activity.GetText(Resource.String.no_selection), false);
			}
		}

		/// <summary>
		/// Assumes NatalObject is not null. SaveNatal checks this before calling. An empty name
		/// keeps the old one. nameChanged is still computed against the raw text.
		/// </summary>
		public void SaveNatalChanges()
		{
			var cityId = city != null ? city.IdCity : 1; // Гринвич
			var nameChanged = !string.Equals(NatalObject.Name, txtName.Text);
			if (!String.IsNullOrEmpty(txtName.Text))
			{
				NatalObject.Name = txtName.Text;
			}
			NatalObject.DateTimeValue = dt;
			NatalObject.GmtValue = GetGmtValue();
			NatalObject.CityId = cityId;
			NatalObject.Notes = txtNotes.Text;
			NatalObject.PhotoPath = photoName;
			StaticAstroData.Ndc.UpdateNatal(NatalObject, nameChanged);
		}

		public void TransitToNatal()
		{
			SetEditingData(null);
		}

		/// <summary>
		/// Counts as saved when no record is selected. Otherwise it compares name, date-time, city
		/// and the whole-hour offset only.
		/// </summary>
		public bool IsDataSaved()
		{
			if (NatalObject == null)
			{
				return true;
			}

			// The offset is compared after truncation to int. So 5.5 against a stored 5.0 counts
			// as unchanged, and so does -0.5 against 0.
			if ((!String.IsNullOrEmpty(txtName.Text) && !string.Equals(txtName.Text, NatalObject.Name))
				|| dt != NatalObject.DateTimeValue
				|| (city != null && city.IdCity != NatalObject.CityId)
				|| (int)GetGmtValue() != (int)NatalObject.GmtValue)
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Second record: its own catalog, Natal2 storage and key.
	/// </summary>
	public class NatalDataTabletFragment2 : NatalDataTabletFragment
	{
		public NatalDataTabletFragment2(Activity act) : base(act)
		{
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == StaticAstroData.CatalogId2);
		}

		public override int NatalNumber
		{
			get { return 2; }
		}

		public override Natal NatalObject
		{
			get { return Natal2; }
			set { Natal2 = value; }
		}

		public override string KeyNatal
		{
			get
			{
				return "Natal2";
			}
		}
	}

	[Activity(Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
	public class NatalTabsTabletLight : NatalTabsTablet
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			ActionBar.SetIcon(Resource.Drawable.tablethead512);
			SetTheme(Resource.Style.dialog);
			SetContentView(Resource.Layout.natal_content_tablet);
			fragm1 = new NatalDataTabletFragment(this);
			fragm2 = new NatalDataTabletFragment2(this);
			CreateTab(fragm1, GetString(Resource.String.natal_text), Resource.Drawable.ic_action_man);
			CreateTab(fragm2, GetString(Resource.String.notal_text), Resource.Drawable.ic_action_female);
			// The first tab is selected initially.
			selectedFragment = _fragments[0];
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.natal_place_tablet_menu_light, menu);
			return base.OnCreateOptionsMenu(menu);
		}
	}

	[Activity(Theme = "@style/ThemeDark2", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
	public class NatalTabsTabletDark : NatalTabsTablet
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			ActionBar.SetIcon(Resource.Drawable.tablethead_512_dark);
			SetTheme(Resource.Style.dialogDark);
			SetContentView(Resource.Layout.natal_content_tablet);
			fragm1 = new NatalDataTabletFragment(this);
			fragm2 = new NatalDataTabletFragment2(this);
			CreateTab(fragm1, GetString(Resource.String.natal_text), Resource.Drawable.ic_action_man_dark);
			CreateTab(fragm2, GetString(Resource.String.notal_text), Resource.Drawable.ic_action_female);
			selectedFragment = _fragments[0];
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.natal_place_tablet_menu_dark, menu);
			return base.OnCreateOptionsMenu(menu);
		}
	}

}
