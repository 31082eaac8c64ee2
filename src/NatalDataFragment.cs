using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Fragment for the first person of a chart; NatalDataFragment2 reuses it and only redirects
	/// NatalObject, NatalNumber and KeyNatal to the second person.
	/// </summary>
	public class NatalDataFragment : NatalDataFragmentBase
	{		
		/// <summary>
		/// Static so the activity's OnStart can see them after EditNatalActivity returns;
		/// NatalTabs.OnStart clears both once it has acted on them.
		/// </summary>
		public static bool IsEdited{ get; set; }
		public static bool IsAddNew { get; set; }

		public NatalDataFragment (Activity act) : base (act)
		{		
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault (f => f.IdCatalog == StaticAstroData.CatalogId1);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The view is built once and kept, so replacing the fragment on tab switches keeps its
			// list, search box and handlers without subscribing twice.
			if (view == null) {
				view = inflater.Inflate (Resource.Layout.Natal_data_layout, null);				
				editTextSearch = view.FindViewById<EditText> (Resource.Id.textView5);
				editTextSearch.TextChanged += EditTextSearch_TextChanged;
				btnCatalog = view.FindViewById<Button> (Resource.Id.btnCatalog);
				lv = view.FindViewById<ListView> (Resource.Id.listGetChart);
				lv.ChoiceMode = ChoiceMode.Single;
				lv.ItemClick += OnItemClicked;												
				btnCatalog.Click += BtnCatalog_Click;

				LoadNatals ();
				SetSelected ();
			}
			return view;
		}

		public override Natal NatalObject {
			get { return Natal1; }
			set { Natal1 = value; }
		}

		public override int NatalNumber {
			get {
				return 1;
			}
		}

		public override string KeyNatal {
			get {
				return "Natal1";
			}
		}

		/// <summary>
		/// IdNatal 0 asks the editor for a new record; it files it in the selected catalog, or
		/// catalog 1 when none matched.
		/// </summary>
		public void AddNatal ()
		{
			Intent intent = new Intent (activity, typeof(EditNatalActivity));
			intent.PutExtra ("IdNatal", 0);

			if (SelectedCatalog != null) {
				intent.PutExtra ("IdCatalog", SelectedCatalog.IdCatalog);
			} else {
				intent.PutExtra ("IdCatalog", 1);
			}

			intent.PutExtra ("NatalNumber", NatalNumber);

			activity.StartActivity (intent);
		}

		/// <summary>
		/// Needs a chosen person; with none, only a message is shown and no editor opens.
		/// </summary>
		public void EditNatal ()
		{
			if (NatalObject != null) {
				Intent intent = new Intent (activity, typeof(EditNatalActivity));
				intent.PutExtra ("IdNatal", NatalObject.IdNatal);
				intent.PutExtra ("NatalNumber", NatalNumber);
				activity.StartActivity (intent);
			} else {
				StaticAstroData.ShowMessage (this.activity, this.activity.GetText (Resource.String.chooseNatal), false);
			}				
		}
	}	
}
