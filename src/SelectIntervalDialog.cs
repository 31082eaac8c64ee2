using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AstrologicalChartsFree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Dialog that picks the first chart-step interval. A subclass reuses it for the second one.
    /// </summary>
    public class SelectIntervalDialog1 : DialogFragment
    {
        private ListView lv;
        private int selectedIndex;
        protected Button btn1, btn2;
        /// <summary>
        /// Labels are loaded once and shared by every dialog instance. Their order must match the
        /// Interval enum values, because the list position is cast to Interval.
        /// </summary>
        public static List<string> Intervals { get; private set; } = new List<string>();
        public SelectIntervalDialog1()
        {

        }
        /// <summary>
        /// The selected index comes from the enum value, so the enum order must match the label
        /// order.
        /// </summary>
        public SelectIntervalDialog1(Button button1, Button button2, Interval interval)
        {
            btn1 = button1;
            btn2 = button2;
            selectedIndex = (int)interval;
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            if (Intervals.Count == 0)
            {
                Intervals.Add(Activity.GetString(Resource.String.txtDay));
                Intervals.Add(Activity.GetString(Resource.String.txtMonth));
                Intervals.Add(Activity.GetString(Resource.String.txtYear));
                Intervals.Add(Activity.GetString(Resource.String.txtRefresh));
                Intervals.Add(Activity.GetString(Resource.String.txtMinute));
                Intervals.Add(Activity.GetString(Resource.String.txtRef_Now));
            }
            
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            // The parameterless constructor leaves btn1 null, for example when Android recreates
            // the fragment, so that instance is dismissed instead of shown.
            if (btn1 == null)
                Dismiss();
            else
            {
                lv = new ListView(Activity);

                lv.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItemChecked, Intervals);
                lv.ChoiceMode = ChoiceMode.Single;
                lv.SetSelection(selectedIndex);
                lv.SetItemChecked(selectedIndex, true);
                lv.ItemClick += (sender, e) =>
                {
                    SetSelected(e.Position);
                    // Positions 0 and 1 open a second dialog to choose a multiplier: minutes for 0
                    // and hours for 1. The other intervals need no multiplier.
                    if (e.Position < 2)
                    {
                        // SelectIntervHourDialog derives from SelectIntervMinuteDialog, so either
                        // can be held in this variable.
                        SelectIntervMinuteDialog dialog = e.Position == 0 ?
                        new SelectIntervMinuteDialog(btn1, btn2, StaticAstroData.MinutesCount, AstroChartActivity.MinutesCount) :
                        new SelectIntervHourDialog(btn1, btn2, StaticAstroData.HoursCount, AstroChartActivity.HoursCount);
                        dialog.Show(FragmentManager, "dialog_fragment");
                    }
                    Dismiss();
                    Dispose();
                };
                builder.SetView(lv)
                  .SetNegativeButton(Resource.String.txtCancel, new EventHandler<DialogClickEventArgs>(DoCancel));
            }
            return builder.Create();
        }

        private void DoCancel(object sender, DialogClickEventArgs e)
        {
           Dismiss();
            Dispose();
        }

        protected virtual void SetSelected(int position)
        {
            AstroChartActivity.Interval1 = (Interval)position;
            AstroChartActivity.SetBtnIntrv1(btn1);
        }
    }
    /// <summary>
    /// Same list, but the choice is stored as the second interval and written to the second button.
    /// </summary>
    public class SelectIntervalDialog2 : SelectIntervalDialog1
    {
        public SelectIntervalDialog2()
        {
        }
        public SelectIntervalDialog2(Button button1, Button button2, Interval interval) :
             base(button1, button2, interval)
        {
        }
        protected override void SetSelected(int position)
        {
            AstroChartActivity.Interval2 = (Interval)position;
            AstroChartActivity.SetBtnIntrv2(btn2);
        }
    }
    /// <summary>
    /// Lists the multiplier values from the given dictionary. Position is the stored count index,
    /// and position 0 shows the plain interval name with no multiplier.
    /// </summary>
    public class SelectIntervMinuteDialog : DialogFragment
    {
        protected static string sp_mn = " ✕";
        protected static string mn = "✕";
        private ListView lv;
        private int selectedIndex;
        protected Button btn1, btn2;

        private List<int> intervals;
        public SelectIntervMinuteDialog()
        {

        }
        public SelectIntervMinuteDialog(Button button1, Button button2, Dictionary<int,int> dict, int n)
        {
            btn1 = button1;
            btn2 = button2;
            selectedIndex = n;
            // Uses the dictionary's value order as the list order. The positions are later used as
            // keys into StaticAstroData.MinutesCount/HoursCount, so the keys are expected to run
            // 0, 1, 2….
            intervals = dict.Values.ToList();
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            if (btn1 == null)
                Dismiss();
            else
            {
                SetTitle(builder);
                lv = new ListView(Activity);

                lv.Adapter = new ArrayAdapter<int>(Activity, Android.Resource.Layout.SimpleListItemChecked, intervals);
                lv.ChoiceMode = ChoiceMode.Single;
                lv.SetSelection(selectedIndex);
                lv.SetItemChecked(selectedIndex, true);
                lv.ItemClick += (sender, e) =>
                {
                    SetSelected(e.Position);
                    Dismiss();
                    Dispose();
                };
                builder.SetView(lv)
                  .SetNegativeButton(Resource.String.txtCancel, new EventHandler<DialogClickEventArgs>(DoCancel));
            }
            return builder.Create();
        }

        private void DoCancel(object sender, DialogClickEventArgs e)
        {
            Dismiss();
            Dispose();
        }
        protected virtual void SetSelected(int position)
        {
            AstroChartActivity.MinutesCount = position;
            // Updates each button whose interval is minutes (enum value 0), so both buttons stay
            // in step with the shared count.
            if (AstroChartActivity.Interval1 == 0)
            {
                if (position > 0)
                    btn1.Text = AstroChartActivity.ListIntervals[0] + mn + StaticAstroData.MinutesCount[position];
                else
                    btn1.Text = AstroChartActivity.ListIntervals[0];
            }
            if (AstroChartActivity.Interval2 == 0)
            {
                if (position > 0)
                    btn2.Text = AstroChartActivity.ListIntervals[0] + mn + StaticAstroData.MinutesCount[position];
                else
                    btn2.Text = AstroChartActivity.ListIntervals[0];
            }

        }
        protected virtual void SetTitle(AlertDialog.Builder builder)
        {
            // The title reuses the interval label, which requires SelectIntervalDialog1.Intervals
            // to be loaded first.
            builder.SetTitle(SelectIntervalDialog1.Intervals[0] + sp_mn);
        }
    }
    /// <summary>
    /// Same as the minute dialog but for hours. It stores HoursCount and updates buttons set to
    /// Interval.Hour.
    /// </summary>
    public class SelectIntervHourDialog : SelectIntervMinuteDialog
    {
        public SelectIntervHourDialog()
        {
        }
        public SelectIntervHourDialog(Button button1, Button button2, Dictionary<int,int> dict, int n) :
            base(button1, button2, dict, n)
        {

        }
        protected override void SetSelected(int position)
        {
            AstroChartActivity.HoursCount = position;
            if (AstroChartActivity.Interval1 == Interval.Hour)
            {
                if (position > 0)
                    btn1.Text = AstroChartActivity.ListIntervals[1] + SelectIntervMinuteDialog.mn + StaticAstroData.HoursCount[position];
                else
                    btn1.Text = AstroChartActivity.ListIntervals[1];
            }
            if (AstroChartActivity.Interval2 == Interval.Hour)
            {
                if (position > 0)
                    btn2.Text = AstroChartActivity.ListIntervals[1] + SelectIntervMinuteDialog.mn + StaticAstroData.HoursCount[position];
                else
                    btn2.Text = AstroChartActivity.ListIntervals[1];
            }

        }
        protected override void SetTitle(AlertDialog.Builder builder)
        {
            builder.SetTitle(SelectIntervalDialog1.Intervals[1] + SelectIntervMinuteDialog.sp_mn);
        }
    }
}
