// Stand-in for Android.Content.Context and ContextWrapper (Mono.Android): only the members the app calls.
using System;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";

        public Resources Resources => Resources.Instance;
        public AssetManager Assets { get; } = new AssetManager();
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Drawable GetDrawable(int id) { return Resources.GetDrawable(id); }
        public string GetString(int resId) { return Resources.GetString(resId); }
        public string GetText(int resId) { return Resources.GetText(resId); }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Open(name);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService: return ActivityThread.Current.Alarms;
                case ClipboardService: return ClipboardManager.Instance;
                // A new manager on every call, where Android hands back one shared service object.
                case InputMethodService: return new InputMethodManager();
                case NotificationService: return ActivityThread.Current.Notifications;
                default: return null;
            }
        }

        public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

        public virtual void StartActivity(Intent intent) { ActivityThread.Current.StartActivity(this, intent, -1); }
    }

    public class ContextWrapper : Context { }
}
