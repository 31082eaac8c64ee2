using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Java.Lang;
using Android.Net;
using Android.Util;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Second-person tab; the constructor runs the base lookup with CatalogId1 first, then replaces
	/// the catalog with the CatalogId2 match.
	/// </summary>
	public class NatalDataFragment2 : NatalDataFragment
	{
		public NatalDataFragment2 (Activity act) : base (act)
		{
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault (f => f.IdCatalog == StaticAstroData.CatalogId2);
		}

		/// <summary>
		/// Passed to EditNatalActivity so an edit or addition lands on the second person.
		/// </summary>
		public override int NatalNumber {
			get {
				return 2;
			}
		}

		public override Natal NatalObject {
			get { return Natal2; }
			set { Natal2 = value; }
		}

		public override string KeyNatal {
			get {
				return "Natal2";
			}
		}
	}
}
