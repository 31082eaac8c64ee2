using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Tabs for rulers, exile, exaltation and fall, triplicities and faces.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class TabLordAndStateActivity : ThemeActBarActivity
    {
        private List<Fragment> _fragments = new List<Fragment>();
        private List<ActionBar.Tab> _tabs = new List<ActionBar.Tab>();
        Fragment selectedFragment;
        Spinner spin;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            SetContentView(Resource.Layout.TabView);

            spin = new Spinner(this);

            spin.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, new List<string>()
            {
                GetString(Resource.String.modernDasha),
                GetString(Resource.String.classicalDasha),
                "1 - D,R, 2 - R"
            });
            // The spinner picks the ruler type and starts at the stored value.
            spin.SetSelection(Zodiac.DualRulerType);

            ActionBar.Title = GetText(Resource.String.predMainTxt);

            ActionBar.SetDisplayOptions(ActionBarDisplayOptions.ShowCustom, ActionBarDisplayOptions.ShowCustom);
            ActionBar.SetCustomView(spin, new ActionBar.LayoutParams(GravityFlags.Left));

            // Hidden until one of the first two tabs, rulers or exile, is selected.
            spin.Visibility = ViewStates.Gone;

            CreateTab(new Obitel12Fragment(), GetString(Resource.String.obitel12Card) + " (" + GetString(Resource.String.yogDictHoth) + ")");
            CreateTab(new Izgnan12Fragment(), GetString(Resource.String.izgnan12Card));
            CreateTab(new ExaltPadenFragment(), GetString(Resource.String.exaltFullTxt) + ". & " + GetString(Resource.String.padenTabTitle));
            CreateTab(new TriplicFragment(), GetString(Resource.String.triplicTabTitle));
            CreateTab(new FacesFragment(), GetString(Resource.String.planetOfFaces));
        }

        private void CreateTab(global::Android.App.Fragment fragment, string labelText, int iconResourceId = 0)
        {
            _fragments.Add(fragment);
            var tab = ActionBar.NewTab().SetText(labelText);
            if (iconResourceId > 0)
            {
                tab.SetIcon(iconResourceId);
            }
            tab.TabSelected += TabOnTabSelected;
            ActionBar.AddTab(tab);
            _tabs.Add(tab);
        }

        private void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
        {
            var tab = (ActionBar.Tab)sender;
            // Tab positions match fragment order because both lists are filled together in
            // CreateTab.
            this.selectedFragment = _fragments[tab.Position];
            tabEventArgs.FragmentTransaction.Replace(Resource.Id.mainLayoutTab, selectedFragment);

            // Only the first two tabs depend on the ruler type, so only they show the spinner in
            // place of the title.
            if (tab.Position < 2)
            {
                ActionBar.Title = string.Empty;
                spin.Visibility = ViewStates.Visible;
            }
            else
            {
                spin.Visibility = ViewStates.Gone;
                ActionBar.Title = GetText(Resource.String.predMainTxt);
            }
        }

        public override void OnBackPressed()
        {
            // The ruler type is saved and applied only when leaving by back.
            SettingsDataContext.SetInt("PredToBirthday", spin.SelectedItemPosition);
            Zodiac.DualRulerType = spin.SelectedItemPosition;

            base.OnBackPressed();
        }
    }
}
