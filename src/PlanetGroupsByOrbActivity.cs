using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Linq;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Handling orientation and screen size changes itself keeps the activity and its adapter alive
	/// across rotation instead of recreating them.
	/// </summary>
	[Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class PlanetGroupsByOrbActivity : ThemeActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.PlanetGroupsByOrb);
			ListView lv = FindViewById<ListView>(Resource.Id.listView);
			lv.Adapter = new PlanetGroupsByOrbAdapter(this);
		}
	}

	public class PlanetGroupsByOrbAdapter : BaseAdapter<SkyInstance>
	{
		/// <summary>
		/// Static, so every adapter instance edits the same planet objects and the chosen groups
		/// persist while the process lives.
		/// </summary>
		private static List<SkyInstance> planets = SkyInstance.Planets11.ToList();
		/// <summary>
		/// Spinner position doubles as the group number: position 0 ("-") means no group, positions
		/// 1 to 4 map to groups 1 to 4.
		/// </summary>
		private static List<string> groups = new List<string>() { "-", "1", "2", "3", "4" };
		private Activity act;

		public PlanetGroupsByOrbAdapter(Activity context)
		{
			act = context;
		}
		public override long GetItemId(int position) { return position; }
		public override SkyInstance this[int position] { get { return planets[position]; } }
		public override int Count { get { return planets.Count; } }
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			SkyInstance planet = planets[position];
			// A new cell is inflated on every call and convertView is ignored, so each row gets
			// its own spinner and handler.
			View w = act.LayoutInflater.Inflate(Resource.Layout.PlanetGroupsByOrbCell, null);
			ImageView img = w.FindViewById<ImageView>(Resource.Id.imgPlanet);
			img.SetImageResource(planet.GetResourceId());

			Spinner spin = w.FindViewById<Spinner>(Resource.Id.spinner);
			spin.Adapter = new ArrayAdapter<string>(act, Android.Resource.Layout.SimpleSpinnerItem, groups);
			// AspGroupNumber must stay within 0 to 4, the index range of the groups list.
			spin.SetSelection(planet.AspGroupNumber);
			spin.ItemSelected += (sender, e) => 
			{
				// SetSelection can raise ItemSelected with the current position; the check skips
				// writing an unchanged value.
				if (planet.AspGroupNumber != e.Position)
					planet.AspGroupNumber = e.Position;
			};
			return w;
		}
	}
}
