using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Content;
using Android.Text.Method;
using Android.Text;
using Android.Locations;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Android.Util;
using Android.Views;
using Android.Widget;
using Uri = Android.Net.Uri;
using SQLite;

namespace AstrologicalChartsFree
{
    /// <summary>
    /// Orientation and screen size changes are handled here instead of recreating the activity, so
    /// the fragments and selection survive rotation.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class NatalTabsLight : NatalTabs
    {       
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			ActionBar.SetIcon (Resource.Drawable.profileblack);
			// Set after base.OnCreate, so it applies to the action bar configured there.
			SetTheme(Resource.Style.MyThemeActionBar);

			SetContentView (Resource.Layout.TabLayout);
			fragm1 = new NatalDataFragment (this);
			fragm2 = new NatalDataFragment2 (this);
			CreateTab (fragm1, GetString (Resource.String.tab_text_1), Resource.Drawable.manblack);
			CreateTab (fragm2, GetString (Resource.String.tab_text_2), Resource.Drawable.womenblack);
		}		

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_natal, menu);
            return base.OnCreateOptionsMenu(menu);
        }        
    }

    [Activity(Theme = "@style/ThemeDark2", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class NatalTabsDark : NatalTabs
    {            
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			ActionBar.SetIcon (Resource.Drawable.lupadark);
			SetTheme(Resource.Style.MyThemeActionBarDark);

			SetContentView (Resource.Layout.TabLayout);
			fragm1 = new NatalDataFragment (this);
			fragm2 = new NatalDataFragment2 (this);
			CreateTab (fragm1, GetString (Resource.String.tab_text_1), Resource.Drawable.man);
			CreateTab (fragm2, GetString (Resource.String.tab_text_2), Resource.Drawable.womenblack);
		}        

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_natal_dark, menu);
            return base.OnCreateOptionsMenu(menu);
        }
    }

    /// <summary>
    /// Hosts one tab per person; the subclasses choose theme, icons and menu and create both
    /// fragments before adding tabs.
    /// </summary>
    [Activity]
	public class NatalTabs : ActivityLang
	{
		/// <summary>
		/// Null until the first OnStart, which picks the first tab; OnBackPressed and menu handlers
		/// assume it is set.
		/// </summary>
		protected NatalDataFragment selectedFragment;
		protected NatalDataFragment fragm1;          
		protected NatalDataFragment fragm2;

		protected List<NatalDataFragment> _fragments = new List<NatalDataFragment>();        

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			StaticAstroData.IsNatal = true;
			ActionBar.SetDisplayHomeAsUpEnabled (true);
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.Title = GetText (Resource.String.choiche_people);
			ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			if (selectedFragment != null) {
				// Both lists reload after any add or edit because the same person can appear in
				// either tab.
				if (NatalDataFragment.IsAddNew || NatalDataFragment.IsEdited) {
					this.fragm1.LoadNatals ();
					this.fragm2.LoadNatals ();
				}

				// After adding, the tab that added selects its new entry and the other tab
				// restores its own earlier choice.
				if (NatalDataFragment.IsAddNew) {
					if (selectedFragment.Equals (fragm1)) {
						fragm1.SetSelected ();
						fragm2.SetReselected ();
					}
					if (selectedFragment.Equals (fragm2)) {
						fragm2.SetSelected ();
						fragm1.SetReselected ();
					}
				}


				if (NatalDataFragment.IsEdited) {
					fragm1.SetReselected ();
					fragm2.SetReselected ();
				}
			} else {
				// First start: tab 0 is current even if TabSelected has not fired yet.
				selectedFragment = _fragments [0];
			}

			// Flags are cleared every start so a later return without changes does not reload
			// again.
			NatalDataFragment.IsEdited = NatalDataFragment.IsAddNew = false;
		}

		protected void CreateTab (NatalDataFragment fragment,
		    string labelText, int iconResourceId)
		{
			// Added before AddTab, because adding a tab can fire TabSelected, which indexes
			// _fragments by the tab's position.
			this._fragments.Add (fragment);
			var tab = this.ActionBar.NewTab ()
		                  .SetText (labelText)
		                  .SetIcon (iconResourceId);

			tab.TabSelected += this.TabOnTabSelected;
			this.ActionBar.AddTab (tab);
		}

		protected void TabOnTabSelected (object sender, ActionBar.TabEventArgs tabEventArgs)
		{
			var tab = (ActionBar.Tab)sender;
			this.selectedFragment = this._fragments [tab.Position];
			tabEventArgs.FragmentTransaction.Replace (Resource.Id.container, (Fragment)this.selectedFragment);
		}

		void Save ()
		{
			NatalDataFragment.Save ();
			// Chart type 9 needs dates recomputed off the UI thread under a spinner; the activity
			// closes only when that finishes.
			if (StaticAstroData.ChartTypes == 9) {
				bw = new System.ComponentModel.BackgroundWorker();
				bw.DoWork += bw_DoWork;
				bw.RunWorkerCompleted += bw_RunWorkerCompleted;
				dialog = ProgressDialog.Show(this, GetString(Resource.String.int_data), GetString(Resource.String.cal_sky), true);
				dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
				dialog.Show();
				bw.RunWorkerAsync();
			} else {
				base.OnBackPressed ();
			}
		}

		void Swap ()
		{
			NatalDataFragment.Swap ();
			if (StaticAstroData.ChartTypes == 9) {
				bw = new System.ComponentModel.BackgroundWorker();
				bw.DoWork += bw_DoWork;
				bw.RunWorkerCompleted += bw_RunWorkerCompleted;
				dialog = ProgressDialog.Show(this, GetString(Resource.String.int_data), GetString(Resource.String.cal_sky), true);
				dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
				dialog.Show();
				bw.RunWorkerAsync();
			} else {
				base.OnBackPressed ();
			}
		}

        private System.ComponentModel.BackgroundWorker bw;
        private ProgressDialog dialog;

        /// <summary>
        /// Runs on the UI thread after bw_DoWork, so the dialog can be closed and the activity left
        /// here.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            dialog.Cancel();
            dialog.Dismiss();
            base.OnBackPressed();
        }

        public override void OnBackPressed ()
		{
			// Back first closes an open search and only then leaves the screen.
			if (selectedFragment.IsSearchOpen) {
				selectedFragment.HideSearch ();
			} else {
				base.OnBackPressed ();	
			}			
		}

        void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            StaticAstroData.SetCicleDates (StaticAstroData.ChartTypes);
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
				case Resource.Id.item_natal_add: selectedFragment.AddNatal (); break;
				case Resource.Id.item_natal_edit: selectedFragment.EditNatal (); break;
				case Resource.Id.item_natal_delete: 
					// The last saved person cannot be deleted; a toast says so instead.
					if (StaticAstroData.Ndc.Natals.Count > 1) {
						new AlertDialog.Builder (this).
									SetPositiveButton (GetString (Resource.String.ok), 
								(sender, args) => { 
									// The other tab reloads after a delete because it may have
									// shown the removed person.
									selectedFragment.DeleteNatal(); 
									if (selectedFragment.Equals (fragm1)) {
										fragm2.LoadNatals ();
										fragm2.SetSelected ();
									}
									if (selectedFragment.Equals (fragm2)) {
										fragm1.LoadNatals ();
										fragm1.SetSelected ();
									}
							}).
							SetNegativeButton (GetString (Resource.String.cancel), 
								(sender, args) => {}).
							SetMessage (GetString (Resource.String.msg_deleteNatal)).
							SetTitle (GetString (Resource.String.confirm_delete	)).Show ();	
					} else {                       
						Toast.MakeText (this, GetString (Resource.String.last_natal), ToastLength.Short).Show();
					}
					break;
				case Resource.Id.item_natal_search: selectedFragment.SearchNatal(); break;                                  
				case Resource.Id.item_natal_cut: selectedFragment.CutNatal();break;                
				case Resource.Id.item_natal_paste: 
					// Both tabs reload only when the paste went in; the active tab goes first.
					if (selectedFragment.InsertNatal ()) {
						if (selectedFragment.Equals (fragm1)) {
							fragm1.LoadNatals ();
							fragm1.SetSelected ();
							fragm2.LoadNatals ();
							fragm2.SetSelected ();
						} else {
							fragm2.LoadNatals ();
							fragm2.SetSelected ();
							fragm1.LoadNatals ();
							fragm1.SetSelected ();
						}                            
					}                        
					break;
                case Resource.Id.item_natals_swap: 
                    Swap();
                    
                    break;                                
				// Any other item, such as home, saves both choices and leaves.
				default: 
                    Save();                     
                    break;
			}
			return base.OnOptionsItemSelected (item);           
		}     
	}
}
