using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Select time range for loading data, e.g. last 1950 years
	/// </summary>
	public class SelectYearsRangeDialog : DialogFragment
	{
		#region FIELDS
		NumberPicker np1, np2;
		IndexFromTo instance;
		Spinner spinner;
		string[] from, to;
		#endregion

		/// <summary>
		/// Parameterless constructor for the platform's fragment recreation; such an instance has
		/// no spinner and dismisses itself.
		/// </summary>
		public SelectYearsRangeDialog() { }

		/// <param name="listFrom">Start years</param>
		/// <param name="listTo">End years</param>
		/// <param name="inst">Reference to save selected indexes</param>
		/// <param name="sp">Spinner showing the selected range</param>
		public SelectYearsRangeDialog(List<string> listFrom, List<string> listTo, IndexFromTo inst, Spinner sp)
		{
			from = listFrom.ToArray();
			to = listTo.ToArray();
			instance = inst;
			spinner = sp;
		}

		public bool WasShown { get; private set; }

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

			// After recreation the fields are empty, so the dialog closes instead of building
			// pickers over null arrays.
			if (spinner == null)
				Dismiss();
			else
			{
				LinearLayout layout = new LinearLayout(Activity);
				layout.FocusableInTouchMode = true;
				LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.WrapContent);
				layout.LayoutParameters = lp;
				layout.SetGravity(Android.Views.GravityFlags.CenterHorizontal);
				layout.Orientation = Orientation.Horizontal;

				np1 = new NumberPicker(Activity);
				np1.MinValue = 0;
				// Picker indexes run from 0 to one less than the list length; the stored indexes
				// must stay in that range.
				np1.MaxValue = from.Length - 1;
				np1.Value = instance.IndexFrom;
				// Displayed values must have exactly MaxValue - MinValue + 1 entries or the picker
				// throws.
				np1.SetDisplayedValues(from);

				np2 = new NumberPicker(Activity);
				np2.MinValue = 0;
				np2.MaxValue = to.Length - 1;
				np2.Value = instance.IndexTo;
				np2.SetDisplayedValues(to);

				TextView tv = new TextView(Activity);
				tv.SetTextAppearance(Activity, Android.Resource.Style.TextAppearanceMedium);
				tv.Text = " — ";
				tv.LayoutParameters = new LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.WrapContent, Android.Views.ViewGroup.LayoutParams.MatchParent);
				tv.Gravity = Android.Views.GravityFlags.CenterVertical;

				layout.AddView(np1);
				layout.AddView(tv);
				layout.AddView(np2);

				builder
				.SetView(layout)
				.SetTitle(Resource.String.dialogSelectYearsRange)
				.SetPositiveButton(Resource.String.dialogOk, new System.EventHandler<DialogClickEventArgs>(DoSave))
				.SetNegativeButton(Resource.String.dialogCancel, new System.EventHandler<DialogClickEventArgs>(DoCancel));
			}
			return builder.Create();
		}
		// Save selected years range
		void DoSave(object sender, DialogClickEventArgs e)
		{
			bool error = false;
			// Only indexes above 29 are accepted for the start and below 10 for the end; otherwise
			// the stored index is kept and the user is told it changed.
			if (np1.Value > 29)
				instance.IndexFrom = np1.Value;
			else
				error = true;
			if (np2.Value < 10)
				instance.IndexTo = np2.Value;
			else
				error = true;
			if (error)
				StaticAstroData.ShowMessage(Activity, GetString(Resource.String.dialogStartEndYearWasChanged), true);
			// The spinner shows one combined entry built from the saved indexes, so it reflects
			// the saved range rather than the raw picker values.
			spinner.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, new List<string>() { from[instance.IndexFrom] + " - " + to[instance.IndexTo] });
		}
		// Do nothing
		void DoCancel(object sender, DialogClickEventArgs e) { }

		/// <summary>
		/// WasShown lets callers avoid opening a second copy while one is visible; cancel and
		/// dismiss reset it.
		/// </summary>
		public override void Show(FragmentManager manager, string tag)
		{
			WasShown = true;
			base.Show(manager, tag);
		}
		public override void OnCancel(Android.Content.IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			WasShown = false;
		}
		public override void OnDismiss(Android.Content.IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
			WasShown = false;
		}
	}
}
