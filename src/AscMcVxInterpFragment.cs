using Android.Views;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Base for fragments that expose a house adapter, so the screenshot dialog can reach it
	/// whatever tab layout is in use.
	/// </summary>
	public class AscMcVxInterpFragment : FragmentView
	{
		public HouseLordInfoAdapter HouseAdapter { get; protected set; }
	}
}
