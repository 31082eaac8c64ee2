using System;
using System.Collections.Generic;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// The parameterless constructor lets Android recreate the fragment. A fragment made that way
    /// has no activity or callback, so OnCreateDialog dismisses it.
    /// </summary>
    public class TimePickerDialogFragment : DialogFragment
    {
        NumberPicker npHour, npMinute, npSecond, npDayPart;
        static List<string> minuteList = new List<string> ();
        /// <summary>
        /// Format string that pads to two digits, so 5 shows as "05".
        /// </summary>
        static string nulNul = "00";
        static string[] minutes;
        static string[] dayParts;
        static string[] array12hours;
        static bool is24h;
        Activity act;
        ISetTime inst;
        TimeSpan time;
        public  TimePickerDialogFragment() {}
        public TimePickerDialogFragment(Activity activity, DateTime dt, ISetTime instance)
        {
            act = activity ;
            time = dt.TimeOfDay;
            inst = instance;
        }

        /// <summary>
        /// The 12- or 24-hour mode is decided once per process by checking whether the culture's
        /// short time string contains a space. "14:05" is 24-hour, while "2:05 PM" splits into two
        /// parts and switches on AM/PM mode.
        /// </summary>
        static TimePickerDialogFragment(){
            for (int i = 0; i < 60; i++) {
                minuteList.Add (i.ToString (nulNul));
            }
            minutes = minuteList.ToArray ();
            is24h = StaticAstroData.CurrentDateTime.ToShortTimeString ().Split (new char[]{' '}, StringSplitOptions.None).Length == 1;
            if (!is24h) {
                dayParts = new string[] { CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator,
                    CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator };
                // Index 0 is shown as "12", so hour value 0 reads as 12 in both halves of the day.
                array12hours = new string[]{ "12", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" };
            }
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {

            var alertBuilder =  new AlertDialog.Builder (Activity);
            if (act == null) { 
                Dismiss ();
            } else {

                var mainLayout = new LinearLayout(Activity);
                mainLayout.FocusableInTouchMode = true;
                var lp = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                mainLayout.LayoutParameters = lp;
                mainLayout.SetGravity(GravityFlags.CenterHorizontal);
                mainLayout.Orientation = Orientation.Horizontal;

                npHour = new NumberPicker(Activity);
                npMinute = new NumberPicker(Activity);
           
                npMinute.MinValue = 0;
                npMinute.MaxValue = 59;
                npMinute.Value = time.Minutes;
                // Displayed values need exactly MaxValue-MinValue+1 entries, here 60.
                npMinute.SetDisplayedValues (minutes);

                npSecond = new NumberPicker(Activity);
                npSecond.MinValue = 0;
                npSecond.MaxValue = 59;
                npSecond.Value = time.Seconds;

                npSecond.SetDisplayedValues (minutes);
            
                mainLayout.AddView(npHour);
                mainLayout.AddView(GetTextView(":"));
                mainLayout.AddView(npMinute);
                mainLayout.AddView(GetTextView(":"));
                mainLayout.AddView(npSecond);
                if (is24h) {
                    npHour.MinValue = 0;
                    npHour.MaxValue = 23;
                    npHour.Value = time.Hours;
                } else {
                    npHour.MinValue = 0;
                    npHour.MaxValue = 11;
                    int hour = time.Hours;
                    // Converts to the 12-hour form, for example 15:00 becomes value 3 with PM
                    // (index 1), and 00:30 becomes value 0, shown as 12 AM.
                    var dayPart = hour < 12 ? 0 : 1;
                    if (hour >= 12) {
                        hour -= 12;
                    }

                    npHour.Value = hour;
                    npHour.SetDisplayedValues (array12hours);
                    npDayPart = new NumberPicker(Activity);
                    npDayPart.MinValue = 0;
                    npDayPart.MaxValue = 1;
                    npDayPart.Value = dayPart;
                    npDayPart.SetDisplayedValues (dayParts);
                    mainLayout.AddView (GetTextView (" "));
                    mainLayout.AddView (npDayPart);
                    // When the hour wheel wraps between 11 and 12 (values 11 and 0) in either
                    // direction, AM and PM are flipped, just as a clock crosses noon or midnight.
                    npHour.ValueChanged += (sender, e) => {
                        if ((e.NewVal == 0 && e.OldVal == 11) || (e.NewVal == 11 && e.OldVal == 0)){
                            var b = !Convert.ToBoolean (npDayPart.Value);
                            npDayPart.Value = Convert.ToInt32 (b);
                        }
                    };

                }
                    
                alertBuilder.SetView(mainLayout)
                    .SetTitle(Resource.String.select_time )
                    .SetPositiveButton(Resource.String.setit, DoSave)
                    .SetNegativeButton(Resource.String.cancelit, DoCancel);
            }
            return alertBuilder.Create();
        }

        /// <summary>
        /// Reverses the 12-hour mapping. Value 0 with PM gives 12 and value 11 with PM gives 23, so
        /// the result always stays within 0 to 23.
        /// </summary>
        void DoSave(object sender, DialogClickEventArgs e)
        {
            int h = npHour.Value;
            if (!is24h) {
                if (npDayPart.Value > 0)
                    h = npHour.Value + 12;
            }
            time = new TimeSpan (h, npMinute.Value, npSecond.Value);
            inst.SetTime (time);
        }

        void DoCancel(object sender, DialogClickEventArgs e)
        {
        }

        TextView GetTextView (string text)
        {
            var tvSep = new TextView (Activity);
            tvSep.SetTextAppearance (Activity, Android.Resource.Style.TextAppearanceMedium);
            tvSep.Text = text;
            tvSep.LayoutParameters = new LinearLayout.LayoutParams 
                (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
            tvSep.Gravity = GravityFlags.CenterVertical;
            return tvSep;
        }
    }
}
