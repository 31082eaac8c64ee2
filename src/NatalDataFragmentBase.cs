using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content;
using Android.Text;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Shared list logic for choosing natal charts by catalog, searching, cutting, pasting and
	/// deleting them; subclasses supply NatalObject, NatalNumber and KeyNatal.
	/// </summary>
	public class NatalDataFragmentBase : FragmentView
	{
		protected ListView lv;
		protected Button btnCatalog;
		protected EditText editTextSearch;
		protected List<Natal> natals;
		protected NatalAdapter adapter;
		protected NatalSearchAdapter searchAdapt;
		/// <summary>
		/// Static so a chart cut in one fragment can be pasted in another; 0 means nothing is cut.
		/// </summary>
		protected static int cutNatalId;
		protected Activity activity;

		public virtual Natal NatalObject
		{
			get
			{
				return null;
			}
			set
			{
				
			}
		}

		public virtual int NatalNumber
		{
			get
			{
				return 0;
			}
		}

		public CatalogNatal SelectedCatalog { get; protected set; }

		public bool IsSearchOpen { get; protected set; }

		// для сравнительных карт
		public static Natal Natal1 { get; set; }

		// для сравнительных карт
		public static Natal Natal2 { get; set; }

		public void LoadNatals()
		{
			if (this.lv != null)
			{
				// With no catalog selected, every chart is shown.
				if (this.SelectedCatalog == null)
				{
					btnCatalog.Text = activity.GetString(Resource.String.tvViewAsp);
					this.natals = StaticAstroData.Ndc.Natals;
				}
				else
				{
					btnCatalog.Text = this.SelectedCatalog.Name;
					this.natals = StaticAstroData.Ndc.Natals.Where(w => w.CatalogId == this.SelectedCatalog.IdCatalog).ToList();
				}
				if (this.adapter == null)
				{
					this.adapter = new NatalAdapter(this.activity, this.natals);
					this.lv.Adapter = adapter;
				}
				else
				{
					// The adapter is put back because a search may have replaced it on the list.
					this.lv.Adapter = adapter;
					this.adapter.ApplyDataSetChange(this.natals);
				}
				this.HideSearch();
			}
		}

		public NatalDataFragmentBase(Activity act)
		{
			this.activity = act;
		}

		public virtual string KeyNatal
		{
			get
			{
				return string.Empty;
			}
		}

		protected void LoadDataByCatalog(CatalogNatal cat)
		{
			this.SelectedCatalog = cat;
			this.LoadNatals();
			this.SetSelected();
		}

		public static void Save()
		{
			if (Natal1 != null)
				StaticAstroData.SetNatal1(Natal1);
			if (Natal2 != null)
				StaticAstroData.SetNatal2(Natal2);
		}

		/// <summary>
		/// When Natal2 is not loaded, the stored Natal2 id is looked up so the swap still takes
		/// place; each side is set only if its chart exists.
		/// </summary>
		public static void Swap()
		{
			if (Natal2 == null)
			{
				int ni = SettingsDataContext.Sdc["Natal2"].ObjToInt();
				Natal n2 = StaticAstroData.Ndc.GetNatalById(ni);
				Natal n1 = Natal1;
				if (n2 != null)
				{
					StaticAstroData.SetNatal1(n2);
					Natal1 = n2;
				}
				if (n1 != null)
				{
					StaticAstroData.SetNatal2(n1);
					Natal2 = n1;
				}
			}
			else
			{
				StaticAstroData.SetNatal1(Natal2);
				Natal v1 = Natal1;
				Natal1 = Natal2;
				if (v1 != null)
				{
					StaticAstroData.SetNatal2(v1);
					Natal2 = v1;
				}
			}
		}

		protected void EditTextSearch_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty(this.editTextSearch.Text))
			{
				this.lv.Adapter = this.adapter;
				return;
			}
			// A match is a name that starts with the text or has a word, after a space, that
			// starts with it.
			string _text = " " + this.editTextSearch.Text;
			var res = StaticAstroData.Ndc.Natals.Where(n => n.Name.IndexOf(this.editTextSearch.Text, StringComparison.CurrentCultureIgnoreCase) == 0 || n.Name.IndexOf(_text, StringComparison.CurrentCultureIgnoreCase) > 0);
			if (res.Any())
			{
				this.lv.Adapter = this.searchAdapt = new NatalSearchAdapter(this.activity, res.ToList());
			}
			else
				this.lv.Adapter = this.adapter;
		}

		protected void OnItemClicked(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Search results and the catalog list use different adapters, so the clicked position
			// is read from the one now shown.
			if (this.IsSearchOpen && !Equals(this.lv.Adapter, this.adapter))
			{
				if (this.searchAdapt != null)
				{
					Natal natal = this.searchAdapt.Natals[e.Position];
					this.HideSearch();
					this.SetSearchResult(natal);
				}
			}
			else
			{
				if (this.adapter != null)
				{
					this.NatalObject = this.natals[e.Position];
					this.adapter.SetSelection(e.Position);
					this.SetEditingData(NatalObject);
					this.HideSearch();
				}
			}
		}

		protected void BtnCatalog_Click(object sender, EventArgs e)
		{
			new SelectCatalogDialog(this.LoadDataByCatalog, this.SelectedCatalog).Show(this.activity.FragmentManager, "dialog_fragment");
		}

		public virtual void SetEditingData(Natal natal)
		{
		}

		public void SearchNatal()
		{
			if (this.IsSearchOpen)
				this.HideSearch();
			else
				this.ShowSearch();
		}

		public void ShowSearch()
		{
			if (!this.IsSearchOpen)
			{
				this.IsSearchOpen = true;
				this.btnCatalog.Visibility = ViewStates.Gone;
				this.editTextSearch.Visibility = ViewStates.Visible;
				this.editTextSearch.RequestFocus();

				InputMethodManager manager = (InputMethodManager)this.activity.GetSystemService(Context.InputMethodService);
				if (manager != null)
					manager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
			}
		}

		public void HideSearch()
		{
			if (this.IsSearchOpen)
			{
				this.IsSearchOpen = false;
				this.editTextSearch.ClearFocus();

                InputMethodManager manager = ((InputMethodManager)this.activity.GetSystemService(Context.InputMethodService));
				if (manager != null)
					manager.HideSoftInputFromWindow(this.view.WindowToken, HideSoftInputFlags.None);
				
				this.editTextSearch.Visibility = ViewStates.Gone;
				this.btnCatalog.Visibility = ViewStates.Visible;
				// When the list showed search results, the catalog adapter is restored and
				// scrolled back to the selected row.
				if (!Equals(lv.Adapter, adapter))
				{
					this.lv.Adapter = this.adapter;
					if (adapter != null && adapter.DictViews.Count > 0)
					{
						this.lv.SetSelection(adapter.SelectedIndex);
						this.lv.SmoothScrollToPosition(adapter.SelectedIndex);
					}
				}
				this.searchAdapt = null;
			}
		}

		public void SetReselected()
		{
			// A tab whose list was not built in this visit has nothing to select.
			if (NatalObject != null && this.lv != null)
				this.SetSelected(NatalObject.IdNatal);
		}

		protected void SetSelected(int idNatal)
		{
			Natal nat = natals.FirstOrDefault(n => n.IdNatal == idNatal);
			if (nat != null)
			{
				this.NatalObject = nat;
				int pos = natals.IndexOf(NatalObject);
				this.SetScrollSelect(pos);
			}
		}

		protected void SetScrollSelect(int n)
		{
			if (this.lv != null)
			{
				this.lv.SetSelection(n);
				if (adapter != null)
					this.adapter.SetSelection(n);
				this.lv.SmoothScrollToPosition(n);
			}
		}

		public void SetSearchResult(Natal nat)
		{
			if (nat != null)
			{
				this.NatalObject = nat;
				int pos = natals.IndexOf(NatalObject);
				// A search hit from another catalog switches to that catalog so the chart can be
				// selected in the list.
				if (pos < 0)
				{
					this.SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == nat.CatalogId);
					this.LoadNatals();
					pos = natals.IndexOf(NatalObject);
				}
				this.SetScrollSelect(pos);
				SetEditingData(NatalObject);
			}
		}

		protected void SetSelected(string key)
		{
			int id = SettingsDataContext.Sdc[key].ObjToInt();
			// An id of 0 means no chart has been stored, and then nothing is selected.
			if (id != 0 && this.lv != null)
			{	
				this.NatalObject = this.natals.FirstOrDefault(n => n.IdNatal == id);
				if (this.NatalObject != null)
				{		
					int pos = this.natals.IndexOf(this.NatalObject);
					this.SetScrollSelect(pos);				
				}
				else
				{
					// If the stored chart is not in this catalog, the first one is chosen instead.
					this.NatalObject = this.natals.FirstOrDefault();
					if (this.NatalObject != null)
						this.SetScrollSelect(0);
				}
				this.SetEditingData(NatalObject);
			}
		}

		public void DeleteNatal()
		{
			if (this.NatalObject == null)
				return;
			StaticAstroData.Ndc.DeleteNatal(this.NatalObject);
			this.LoadNatals();
			// NatalObject still holds the deleted chart here, so its id is compared with the
			// stored slots to move them onto a chart that still exists.
			if (NatalObject.IdNatal == SettingsDataContext.Sdc["Natal1"].ObjToInt())
			{
				Natal n = natals.FirstOrDefault();
				if (n != null)
					SettingsDataContext.SetInt("Natal1", n.IdNatal);
			}
			if (NatalObject.IdNatal == SettingsDataContext.Sdc["Natal2"].ObjToInt())
			{
				Natal n = natals.LastOrDefault();
				if (n != null)
					SettingsDataContext.SetInt("Natal2", n.IdNatal);
			}
			this.SetSelected();
			SetEditingData(NatalObject);
		}

		public void SetSelected()
		{
			this.SetSelected(this.KeyNatal);
		}

		public bool InsertNatal()
		{
			if (cutNatalId > 0)
			{
				var fNatal = StaticAstroData.Ndc.Natals.FirstOrDefault(f => f.IdNatal == cutNatalId);
                // Pasting only moves a chart into another catalog; pasting into its own catalog or
                // with no catalog selected does nothing and keeps the cut.
                if (fNatal != null && this.SelectedCatalog != null && fNatal.CatalogId != this.SelectedCatalog.IdCatalog)
                {
                    fNatal.CatalogId = this.SelectedCatalog.IdCatalog;
                    StaticAstroData.Ndc.UpdateNatal(fNatal, false);
                    if (this.NatalNumber == 1)
                        StaticAstroData.SetNatal1(fNatal);
                    else
                        StaticAstroData.SetNatal2(fNatal);
                    cutNatalId = 0;
                    return true;
                }
			}
			return false;
		}

		public void CutNatal()
		{
			if (this.NatalObject != null)
				cutNatalId = NatalObject.IdNatal;
		}
	}
}
