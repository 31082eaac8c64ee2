using System;
using Android.App;
using Android.OS;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Date picker shown as a fragment, twin of TimePickerDialogFragment. The chosen date goes to
    /// the listener's OnDateSet with a zero-based month. A fragment made by the parameterless
    /// constructor (Android recreating it) has no listener and closes.
    /// </summary>
    public class DatePickerDialogFragment : DialogFragment
    {
        Activity act;
        DateTime date;
        DatePickerDialog.IOnDateSetListener listener;

        public DatePickerDialogFragment() { }

        public DatePickerDialogFragment(Activity activity, DateTime dt, DatePickerDialog.IOnDateSetListener instance)
        {
            act = activity;
            date = dt;
            listener = instance;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            if (act == null)
            {
                Dismiss();
                return new AlertDialog.Builder(Activity).Create();
            }
            return new DatePickerDialog(act, listener, date.Year, date.Month - 1, date.Day);
        }
    }
}
