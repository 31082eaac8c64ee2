// Stand-in for Android.App.ActionBar (Mono.Android): title, tabs (selecting one raises TabSelected
// with a fragment transaction, committed after the handler, as on Android), a custom view and the
// home button. Icons and display options are inert.
using System;
using System.Collections.Generic;
using Android.Views;

namespace Android.App
{
    public enum ActionBarNavigationMode { Standard = 0, List = 1, Tabs = 2 }

    [Flags]
    public enum ActionBarDisplayOptions { UseLogo = 1, ShowHome = 2, HomeAsUp = 4, ShowTitle = 8, ShowCustom = 16 }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Activity activity;
        private readonly List<Tab> tabs = new List<Tab>();
        private Tab saved;
        private ActionBarNavigationMode mode;

        internal ActionBar(Activity activity) { this.activity = activity; }

        public string Title { get; set; }
        public bool IsShowing { get; private set; } = true;
        /// <summary>Whether the home button answers (Android.Resource.Id.Home).</summary>
        public bool HomeEnabled { get; private set; }
        public IReadOnlyList<Tab> Tabs => tabs;
        public Tab SelectedTab { get; private set; }

        public ActionBarNavigationMode NavigationMode
        {
            get { return mode; }
            set
            {
                mode = value;
                if (mode == ActionBarNavigationMode.Tabs && saved != null) SelectTab(saved);
            }
        }

        public Tab NewTab() { return new Tab(); }

        public void AddTab(Tab tab)
        {
            tab.Position = tabs.Count;
            tabs.Add(tab);
            if (tabs.Count == 1) SelectTab(tab);
        }

        public void RemoveAllTabs()
        {
            tabs.Clear();
            SelectedTab = saved = null;
        }

        public void SelectTab(Tab tab)
        {
            if (mode != ActionBarNavigationMode.Tabs) { saved = tab; return; }
            saved = null;
            if (tab == SelectedTab) return;
            SelectedTab = tab;
            var transaction = activity.FragmentManager.BeginTransaction();
            tab.Select(transaction);
            transaction.Commit();
        }

        public void SetCustomView(View view, LayoutParams layoutParams)
        {
            activity.CustomBar.RemoveAllViews();
            activity.CustomBar.AddView(view);
        }

        /// <summary>
        /// Ignored in this stub. On Android the options choose which of the home icon, title and
        /// custom view the bar shows.
        /// </summary>
        public void SetDisplayOptions(ActionBarDisplayOptions options, ActionBarDisplayOptions mask) { }
        /// <summary>
        /// Passing false never clears HomeEnabled here. On Android it turns the up affordance off.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { HomeEnabled |= showHomeAsUp; }
        public void SetHomeButtonEnabled(bool enabled) { HomeEnabled |= enabled; }
        public void SetIcon(int resId) { }
        public void Hide() { IsShowing = false; }
        public void Show() { IsShowing = true; }

        public class Tab : Java.Lang.Object
        {
            public int Position { get; internal set; }
            public string Text { get; private set; }
            public event EventHandler<TabEventArgs> TabSelected;

            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetIcon(int resId) { return this; }

            internal void Select(FragmentTransaction transaction) { TabSelected?.Invoke(this, new TabEventArgs(transaction)); }
        }

        public class TabEventArgs : EventArgs
        {
            public TabEventArgs(FragmentTransaction fragmentTransaction) { FragmentTransaction = fragmentTransaction; }
            public FragmentTransaction FragmentTransaction { get; }
        }

        public class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(GravityFlags gravity) : base(WrapContent, WrapContent) { }
        }
    }
}
