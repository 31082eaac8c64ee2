// Stand-in for Android.App.Activity (Mono.Android): only the members the app calls.
// ActivityThread runs its lifecycle in Android's order; its screen is a tree of views.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public enum ActivityState { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

    public class Activity : ContextThemeWrapper
    {
        /// <summary>The window's views: the action bar's custom view, then the content.</summary>
        internal readonly ViewGroup Decor, Content, CustomBar;
        internal (Activity Caller, int Request) ResultTo;
        internal readonly List<(int Request, Result Code, Intent Data)> Results = new List<(int, Result, Intent)>();

        public Activity()
        {
            ActionBar = new ActionBar(this);
            FragmentManager = new FragmentManager(this);
            LayoutInflater = new LayoutInflater(this);
            MenuInflater = new MenuInflater(this);
            Decor = new FrameLayout(this);
            CustomBar = new FrameLayout(this);
            Content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            Decor.AddView(CustomBar);
            Decor.AddView(Content);
        }

        public ActivityState State { get; private set; }
        public bool IsFinishing { get; internal set; }
        public Intent Intent { get; set; }
        public ActionBar ActionBar { get; }
        public FragmentManager FragmentManager { get; }
        public LayoutInflater LayoutInflater { get; }
        public MenuInflater MenuInflater { get; }
        public Window Window { get; } = new Window();
        /// <summary>The options menu, once the activity has made it.</summary>
        public IMenu OptionsMenu { get; private set; }
        /// <summary>The whole screen of the activity (for the device).</summary>
        public View DecorView => Decor;

        public T FindViewById<T>(int id) where T : View { return Decor.FindViewById<T>(id); }

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content);
        }

        public void SetContentView(View view)
        {
            Content.RemoveAllViews();
            Content.AddView(view);
        }

        /// <summary>
        /// Ignored in this stub. On Android it sets the activity's theme.
        /// </summary>
        public void SetTheme(int resid) { }

        public void StartActivityForResult(Intent intent, int requestCode) { ActivityThread.Current.StartActivity(this, intent, requestCode); }

        public void RunOnUiThread(Action action)
        {
            if (ActivityThread.Current.Loop.OnLoopThread) action();
            else ActivityThread.Current.Loop.Post(_ => action(), null);
        }

        public virtual void Finish()
        {
            IsFinishing = true;
            ActivityThread.Current.RequestSettle();
        }

        public void FinishAffinity() { ActivityThread.Current.FinishAffinity(this); }

        /// <summary>
        /// Nothing here checks that overrides call these. Android throws SuperNotCalledException
        /// when an override skips the base call.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        public virtual void OnBackPressed() { Finish(); }

        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) { return OnOptionsItemSelected(item); }

        /// <summary>
        /// OnCreate always gets null here, unlike Android, which passes the saved state when the
        /// activity is recreated.
        /// </summary>
        internal void Create() { State = ActivityState.Created; OnCreate(null); }
        internal void Start() { State = ActivityState.Started; OnStart(); }
        internal void Restart() { OnRestart(); }
        internal void Resume() { State = ActivityState.Resumed; OnResume(); }
        internal void Pause() { State = ActivityState.Paused; OnPause(); }
        internal void Stop() { State = ActivityState.Stopped; OnStop(); }
        internal void Destroy() { State = ActivityState.Destroyed; OnDestroy(); }
        internal void ActivityResult(int request, Result code, Intent data) { OnActivityResult(request, code, data); }

        internal void CreateOptionsMenu()
        {
            if (OptionsMenu != null) return;
            var menu = new Menu();
            OptionsMenu = menu;
            if (!OnCreateOptionsMenu(menu)) menu.Clear();
        }

        /// <summary>Chooses an options-menu item (Android.Resource.Id.Home for the action bar's home button).</summary>
        public bool SelectMenuItem(IMenuItem item) { return OnMenuItemSelected(0, item); }
    }

    public class Application : ContextWrapper
    {
        private static Android.Content.Context context;
        /// <summary>The app's context; it exists before any activity.</summary>
        public static Android.Content.Context Context => context ??= new Application();
    }
}
