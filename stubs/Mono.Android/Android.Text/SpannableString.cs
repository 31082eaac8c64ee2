// Stand-in for Android.Text (Mono.Android): spans are kept but only the text is shown.
using System;

namespace Android.Text
{
    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33 }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly string text;
        public SpannableString(string source) { text = source; }
        /// <summary>
        /// The span is discarded; Android stores it.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() { return text; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) { Text = text; }
        public string Text { get; }
    }
}

namespace Android.Text.Style
{
    public class UnderlineSpan : Java.Lang.Object { }
}
