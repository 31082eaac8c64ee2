using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Tab that draws the ruler chain on a ChainPlanetView.
	/// </summary>
	public class ChainPlanetFragment : FragmentView
	{
		private Activity act;

		private List<ChainPlanetItem> chains;	

		public ChainPlanetFragment(Activity activity, List<ChainPlanetItem> items)
		{
			act = activity;
			chains = items;			
		}

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// The view is built once and reused, so later calls show the chain list given at
			// construction.
			if (view == null){								
				
				view = new ChainPlanetView(act, chains);
			}

			return view;         	
		}
	}	
}
