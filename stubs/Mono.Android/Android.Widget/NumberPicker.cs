// Stand-in for Android.Widget pickers and bars (Mono.Android): they hold their values; the user's
// changes (from the device) raise ValueChanged, ProgressChanged or TimeChanged.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Widget
{
    public class NumberPicker : LinearLayout
    {
        private int value;

        public NumberPicker(Context context) : base(context) { }

        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public string[] DisplayedValues { get; private set; }

        public int Value
        {
            get { return value; }
            set { this.value = Math.Min(Math.Max(value, MinValue), MaxValue); }
        }

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        public void SetDisplayedValues(string[] displayedValues) { DisplayedValues = displayedValues; }

        /// <summary>The user turns the wheel to a value.</summary>
        public void Turn(int newValue)
        {
            int old = value;
            Value = newValue;
            if (old != value) ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, value));
        }

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int oldVal, int newVal) { OldVal = oldVal; NewVal = newVal; }
            public int OldVal { get; }
            public int NewVal { get; }
        }
    }

    public class ProgressBar : Views.View
    {
        private int progress;

        public ProgressBar(Context context) : base(context) { }

        public int Max { get; set; } = 100;

        public int Progress
        {
            get { return progress; }
            set { SetProgress(value, false); }
        }

        internal virtual void SetProgress(int value, bool fromUser) { progress = Math.Min(Math.Max(value, 0), Max); }

        internal override void Inflated(XmlAttributeSet attrs, Resources res)
        {
            base.Inflated(attrs, res);
            if (attrs["android:max"] != null) Max = int.Parse(attrs["android:max"]);
            // Taken as given here, not clamped to 0 to Max as Android's setProgress would.
            if (attrs["android:progress"] != null) progress = int.Parse(attrs["android:progress"]);
        }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void SetProgress(int value, bool fromUser)
        {
            int old = Progress;
            base.SetProgress(value, fromUser);
            if (old != Progress) ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        /// <summary>The user drags the bar to a value.</summary>
        public void Drag(int value) { SetProgress(value, true); }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        private int hour, minute;

        public TimePicker(Context context) : base(context) { }

        public Java.Lang.Integer CurrentHour
        {
            get { return Java.Lang.Integer.ValueOf(hour); }
            set { SetTime((int)value, minute); }
        }

        public Java.Lang.Integer CurrentMinute
        {
            get { return Java.Lang.Integer.ValueOf(minute); }
            set { SetTime(hour, (int)value); }
        }

        public bool Is24HourView { get; private set; }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) { Is24HourView = is24HourView.Value; }

        public void SetTime(int hourOfDay, int minuteOfHour)
        {
            if (hour == hourOfDay && minute == minuteOfHour) return;
            hour = hourOfDay;
            minute = minuteOfHour;
            TimeChanged?.Invoke(this, new TimeChangedEventArgs(this, hour, minute));
        }

        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(TimePicker view, int hourOfDay, int minute) { View = view; HourOfDay = hourOfDay; Minute = minute; }
            public TimePicker View { get; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }

        public int Year { get; private set; }
        /// <summary>From 0, as on Android.</summary>
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }

        /// <summary>
        /// Stored as given here; Android also checks the date and calls its date-changed listener.
        /// </summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }
}
