// Stand-in for Android.Content's receiver, clipboard and dialog types (Mono.Android). A new clip
// is reported to the device, as the phone shows what was copied.
using System;

namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public class ClipData : Java.Lang.Object
    {
        internal string Label, Text;
        public static ClipData NewPlainText(string label, string text) { return new ClipData { Label = label, Text = text }; }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        internal static readonly ClipboardManager Instance = new ClipboardManager();
        private ClipData clip;

        /// <summary>Setting it is reported, as the phone confirms a copy on screen.</summary>
        public ClipData PrimaryClip
        {
            get { return clip; }
            set { clip = value; Android.App.ActivityThread.Current.Report("clipboard: " + value?.Text); }
        }
    }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}
