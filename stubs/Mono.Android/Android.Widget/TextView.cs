// Stand-in for Android.Widget text views and buttons (Mono.Android): text with TextChanged,
// buttons, and check boxes / radio buttons with CheckedChange (a RadioGroup keeps one checked).
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = "";

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get { return new Java.Lang.JavaString(text); }
            set { Text = value?.ToString(); }
        }

        public GravityFlags Gravity { get; set; }
        public Color TextColor { get; private set; } = Color.Black;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Single line, text appearance, text size and compound drawables are ignored here; Android
        /// applies them to the view.
        /// </summary>
        public void SetSingleLine() { }
        public void SetTextAppearance(Context context, int resId) { }
        public void SetTextColor(Color color) { TextColor = color; }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) { }

        internal override void Inflated(XmlAttributeSet attrs, Resources res)
        {
            base.Inflated(attrs, res);
            if (attrs["android:text"] != null) text = res.Text(attrs["android:text"]);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public override bool Clickable => true;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }

        public override bool Clickable => true;
    }

    public class CompoundButton : Button
    {
        private bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value && Parent is RadioGroup group && this is RadioButton radio) group.Checked(radio);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>A tap toggles (a radio button only checks), then the click listeners run.</summary>
        public override bool PerformClick()
        {
            Checked = this is RadioButton || !Checked;
            base.PerformClick();
            return true;
        }

        internal override void Inflated(XmlAttributeSet attrs, Resources res)
        {
            base.Inflated(attrs, res);
            isChecked = attrs["android:checked"] == "true";
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }

        /// <summary>The checked radio button's id, or -1.</summary>
        public int CheckedRadioButtonId { get; private set; } = -1;

        internal void Checked(RadioButton button)
        {
            CheckedRadioButtonId = button.Id;
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt(i) is RadioButton other && other != button) other.Checked = false;
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast is recorded for the device to print.</summary>
    public class Toast : Java.Lang.Object
    {
        private string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast { text = text }; }

        public void Show() { ActivityThread.Current.Report("toast: " + text); }
    }
}
