using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// One square of the chain grid, in grid coordinates, that can hold at most one planet and
	/// knows its pixel position on the canvas.
	/// </summary>
	public class CellCanvas
	{
		public int X { get; private set; }

		public int Y { get; private set; }			

		public CellCanvas(int x, int y)
		{
			X = x; Y = y;
			// Pixel origin of the cell: columns are shifted by Sdvig0 and rows by OtstSize, both
			// scaled by CellSize.
			Position = new OnePoint(x * ChainPlanetView.CellSize + ChainPlanetView.Sdvig0, y * ChainPlanetView.CellSize + ChainPlanetView.OtstSize);
		}

		public OnePoint Position { get; private set; }

		public SkyInstanceCell Planeta { get; private set; }

		public void SetPlanet(SkyInstanceCell planet)
		{
			// A planet is placed only once; later calls for an already placed planet are ignored,
			// so the first cell to claim it keeps it.
			if(!planet.WasSetted){
				
				planet.WasSetted = true;

				Planeta = planet;

				Planeta.Cell = this;
			}
		}

		/// <summary>
		/// Moves the planet out of cc into this cell and empties cc, so a planet never sits in two
		/// cells. Nothing changes when cc is empty.
		/// </summary>
		public void SetPlanet(CellCanvas cc)
		{
			if(cc.Planeta != null){
			
				Planeta = cc.Planeta;

				Planeta.Cell = this;

				cc.Planeta = null;
			}
		}

		/// <summary>
		/// Returns the endpoints of the line between the two cell centres, each pulled in by Sdvig
		/// toward the other cell so the line starts and ends outside the planet glyphs.
		/// </summary>
		public DualPoint GetNearestPoints(CellCanvas cc)
		{
			int x0 = Position.X + ChainPlanetView.OtstSize;
			int x1 = cc.Position.X + ChainPlanetView.OtstSize;

			int y0 = Position.Y + ChainPlanetView.OtstSize;
			int y1 = cc.Position.Y + ChainPlanetView.OtstSize;				

			int X1; int X2;
			if(x0 > x1){
				X1 = x0 - ChainPlanetView.Sdvig;
				X2 = x1 + ChainPlanetView.Sdvig;
			}
			else if(x0 < x1){
				X1 = x0 + ChainPlanetView.Sdvig;
				X2 = x1 - ChainPlanetView.Sdvig;
			}
			else{
				X1 = x0;
				X2 = x1;
			}

			int Y1; int Y2;
			if(y0 > y1){
				Y1 = y0 - ChainPlanetView.Sdvig;
				Y2 = y1 + ChainPlanetView.Sdvig;
			}
			else if(y0 < y1){
				Y1 = y0 + ChainPlanetView.Sdvig;
				Y2 = y1 - ChainPlanetView.Sdvig;
			}
			else{
				Y1 = y0;
				Y2 = y1;
			}				

			// Straight lines longer than one cell would pass through cells in between, so they are
			// shifted by half of OtstSize off the centre line.
			if(X1 == X2 && Math.Abs(Y2 - Y1) > ChainPlanetView.CellSize){
				X1 = X1 - ChainPlanetView.OtstSize / 2;
				X2 = X2 - ChainPlanetView.OtstSize / 2;
			}
			else if(Y1 == Y2 && Math.Abs(X2 - X1) > ChainPlanetView.CellSize){
				Y1 = Y1 - ChainPlanetView.OtstSize / 2;
				Y2 = Y2 - ChainPlanetView.OtstSize / 2;
			}		

			return new DualPoint(X1, Y1, X2, Y2);
		}

		/// <summary>
		/// Computes the two ends of the arrowhead at dp's second point; both returned points pair
		/// with dp.X2, dp.Y2 to form the two barbs.
		/// </summary>
		public DualPoint GetArrowPoints(CellCanvas cc, DualPoint dp)
		{
			int x_1; int x_2; int y_1; int y_2;
			// Diagonal lines take this branch; horizontal, vertical or zero-length lines fall
			// through to the fixed Sdvig3 offsets below.
			if(dp.X1 != dp.X2 && dp.Y1 != dp.Y2){
				int v1 = Math.Abs(X - cc.X);
				int v2 = Math.Abs(Y - cc.Y);

				// Only steep or long diagonals, spanning more than two cells in total, scale the
				// barb by the slope ratio; a one-by-one diagonal uses a fixed Mnogetel offset.
				if(v1 + v2 > 2 && v1 >= 1 && v2 >= 1){
					int v3;
					double x_3 = Math.Abs(dp.X1 - dp.X2);
					double y_3 = Math.Abs(dp.Y1 - dp.Y2);						

					if(x_3 > y_3){
					
						// With x_3 = 200 and y_3 = 100 the ratio rounds to 2, so v3 is 2 *
						// Mnogetel. y_3 is nonzero here because the diagonal branch excludes equal
						// Y.
						v3 = ChainPlanetView.Mnogetel * (int)Math.Round(x_3 / y_3, 0);

						if(dp.X1 > dp.X2){

							x_1 = dp.X2 + v3;
							x_2 = dp.X2 + ChainPlanetView.Sdvig2;
							if(dp.Y1 > dp.Y2){
								y_1 = dp.Y2 + ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 - v3;
							}
							else{
								y_1 = dp.Y2 - ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 + v3;
							}
						}
						else{
							x_1 = dp.X2 - v3;
							x_2 = dp.X2 - ChainPlanetView.Sdvig2;

							if(dp.Y1 > dp.Y2){
								y_1 = dp.Y2 + ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 - v3;
							}
							else{
								y_1 = dp.Y2 - ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 + v3;
							}
						}
					}
					else{
						v3 = ChainPlanetView.Mnogetel * (int)Math.Round(y_3 / x_3, 0);
						if(dp.X1 > dp.X2){
							x_1 = dp.X2 - v3;
							x_2 = dp.X2 + ChainPlanetView.Sdvig2;

							if(dp.Y1 > dp.Y2){
								y_1 = dp.Y2 + ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 + v3;
							}
							else{
								y_1 = dp.Y2 - ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 - v3;
							}
						}
						else{
							x_1 = dp.X2 + v3;
							x_2 = dp.X2 - ChainPlanetView.Sdvig2;

							if(dp.Y1 > dp.Y2){
								y_1 = dp.Y2 + ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 + v3;
							}
							else{
								y_1 = dp.Y2 - ChainPlanetView.Sdvig2;
								y_2 = dp.Y2 - v3;
							}
						}
					}
				}
				else{
					if(dp.X1 > dp.X2){
						x_1 = dp.X2 + ChainPlanetView.Mnogetel;
						x_2 = dp.X2 + ChainPlanetView.Sdvig2;

						if(dp.Y1 > dp.Y2){
							y_1 = dp.Y2 + ChainPlanetView.Sdvig2;
							y_2 = dp.Y2 + ChainPlanetView.Mnogetel;
						}
						else{
							y_1 = dp.Y2 - ChainPlanetView.Sdvig2;
							y_2 = dp.Y2 - ChainPlanetView.Mnogetel;
						}
					}
					else{
						x_1 = dp.X2 - ChainPlanetView.Mnogetel;
						x_2 = dp.X2 - ChainPlanetView.Sdvig2;

						if(dp.Y1 > dp.Y2){
							y_1 = dp.Y2 + ChainPlanetView.Sdvig2;
							y_2 = dp.Y2 + ChainPlanetView.Mnogetel;
						}
						else{
							y_1 = dp.Y2 - ChainPlanetView.Sdvig2;
							y_2 = dp.Y2 - ChainPlanetView.Mnogetel;
						}
					}					
				}
			}
			else{
				if(dp.X1 > dp.X2){
					x_1 = x_2 = dp.X2 + ChainPlanetView.Sdvig3;
				}
				else if(dp.X1 < dp.X2){
					x_1 = x_2 = dp.X2 - ChainPlanetView.Sdvig3;
				}
				else{
					x_1 = dp.X2 - ChainPlanetView.Sdvig3;
					x_2 = dp.X2 + ChainPlanetView.Sdvig3;
				}

				if(dp.Y1 > dp.Y2){					
					y_1 = y_2 = dp.Y2 + ChainPlanetView.Sdvig3;
				}
				else if(dp.Y1 < dp.Y2){					
					y_1 = y_2 = dp.Y2 - ChainPlanetView.Sdvig3;
				}
				else{
					y_1 = dp.Y2 - ChainPlanetView.Sdvig3;
					y_2 = dp.Y2 + ChainPlanetView.Sdvig3;
				}
			}

			return new DualPoint(x_1, y_1, x_2, y_2);
		}
	}
		
	[Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class ChainPlanetActivity : ThemeActBarActivity
	{
		/// <summary>
		/// Static so the chosen chain type survives the activity being recreated and is restored in
		/// the spinner.
		/// </summary>
		static int selectedChainType = 0;

		private List<Android.App.Fragment> _fragments = new List<Android.App.Fragment>();
		private List<Android.App.ActionBar.Tab> _tabs = new List<Android.App.ActionBar.Tab>();

		private Android.App.Fragment selectedFragment;

		private Android.Widget.Spinner spin;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
			SetContentView(Resource.Layout.MasterTabLayout);

			//------------dropdown spinner--------------
			spin = new Spinner(this);

			spin.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
				new List<string>()
				{
					GetString(Resource.String.ChainBySign),
					GetString(Resource.String.ChainByHouse),
					GetString(Resource.String.ChainBySignOfHouse)
				});

			// Set before the ItemSelected handler is attached, so this call does not run that
			// handler.
			spin.SetSelection(selectedChainType);


			//explicit action bar
			ActionBar.Title = string.Empty;  
			ActionBar.SetDisplayOptions(ActionBarDisplayOptions.ShowCustom, ActionBarDisplayOptions.ShowCustom);  
			ActionBar.SetCustomView(spin, new ActionBar.LayoutParams(GravityFlags.Left));


			// Each pick rebuilds every tab and rebuilds the chain list from scratch.
			spin.ItemSelected += (sender, e) =>
			{
				if(e.Position == 0){
					InitTabsFragmBySign();
				}else if(e.Position == 1){
					InitTabsFragmByHouse();
				}else{
					InitTabsFragmBySignOfHouse();
				}
			};	

			// Initial build follows the stored type, because the handler is attached after
			// SetSelection.
			if(selectedChainType == 0){
				InitTabsFragmBySign();
			}else if(selectedChainType == 1){
				InitTabsFragmByHouse();
			}else{
				InitTabsFragmBySignOfHouse();
			}
		}

		private void InitTabsFragmBySign()
		{
			var chainsObit = GetChainsObit();
			InitTabsFragms(chainsObit, 0);
		}

		private void InitTabsFragmByHouse()
		{
			var chainsObit = GetChainsObit2();
			InitTabsFragms(chainsObit, 1);
		}

		private void InitTabsFragmBySignOfHouse()
		{
			var chainsObit = GetChainsObit3();
			InitTabsFragms(chainsObit, 2);
		}

		/// <summary>
		/// Lists are cleared before tabs are added again, because tab positions index into
		/// _fragments; only the first tab shows the chain, the others are InFullProFragment pages.
		/// </summary>
		private void InitTabsFragms(List<ChainPlanetItem> chainsObit, int n)
		{			
			selectedChainType = n;

			_fragments.Clear();	
			ActionBar.RemoveAllTabs();
			_tabs.Clear();

			CreateTab(new ChainPlanetFragment(this, chainsObit), GetString(Resource.String.ChainOfPlanets));
			CreateTab(new InFullProFragment(), GetString(Resource.String.SignRuledPlanets));
			CreateTab(new InFullProFragment(), GetString(Resource.String.PlanetsIn_House_));
			CreateTab(new InFullProFragment(), GetString(Resource.String.SignOfPlanets));
		}

        /// <summary>
        /// Pairs each lord with the ruler of the sign it sits in. The night-birth branch with
        /// DualRulerType 1 uses the second ruler, or the first where the second is Earth.
        /// </summary>
        private List<ChainPlanetItem> GetChainsObit()
        {
			bool dualTypeDayBirth = StaticAstroData.Eph.DayBirth();

			List<ChainPlanetItem> chainsObit = new List<ChainPlanetItem>();
			foreach(var inst in SkyInstance.ListLords){

				if(Zodiac.DualRulerType == 1 && !dualTypeDayBirth)
				{
					// Planets that rule no sign under the active rule are left out of the chain.
					if(Zodiac.zodiacs.Any(z => z.Obitel2 == inst.PlanetEnum || z.Obitel2 == Planet.Earth && z.Obitel == inst.PlanetEnum))
					{
						Zodiac returnZodiac = StaticAstroData.GetZodiac(inst.PropertyFuncDegree(StaticAstroData.Eph));

						if(returnZodiac.Obitel2 == Planet.Earth){

							chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel));							
						}
						else{

							chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel2));							
						}
					}
				}
				else
				{
					if(Zodiac.zodiacs.Any(z => z.Obitel == inst.PlanetEnum))
					{
						Zodiac returnZodiac = StaticAstroData.GetZodiac(inst.PropertyFuncDegree(StaticAstroData.Eph));

						chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel));						
					}
				}
			}

			return chainsObit;
        }

		/// <summary>
		/// Same pairing as GetChainsObit, but the sign is the one at the same index as the planet's
		/// house number.
		/// </summary>
		private List<ChainPlanetItem> GetChainsObit2()
		{
			bool dualTypeDayBirth = StaticAstroData.Eph.DayBirth();

			List<ChainPlanetItem> chainsObit = new List<ChainPlanetItem>();			

			// Must run before GetHouseSetting1 so the house data is current.
			StaticAstroData.Hb.SetHouseSetting();	

			foreach(var inst in SkyInstance.ListLords){
				if(Zodiac.DualRulerType == 1 && !dualTypeDayBirth)
				{
					if(Zodiac.zodiacs.Any(z => z.Obitel2 == inst.PlanetEnum || z.Obitel2 == Planet.Earth && z.Obitel == inst.PlanetEnum))
					{
						float planetVal = inst.PropertyFuncDegree(StaticAstroData.Eph);

						HouseSetting setting = StaticAstroData.Hb.GetHouseSetting1(planetVal);
						
						// Home is 1-based, so house 1 maps to the first entry of zodiacs.
						Zodiac returnZodiac = Zodiac.zodiacs[(int)setting.Home - 1];

						if(returnZodiac.Obitel2 == Planet.Earth){

							chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel));							
						}
						else{

							chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel2));							
						}
					}
				}
				else
				{
					if(Zodiac.zodiacs.Any(z => z.Obitel == inst.PlanetEnum))
					{						
						float planetVal = inst.PropertyFuncDegree(StaticAstroData.Eph);

						HouseSetting setting = StaticAstroData.Hb.GetHouseSetting1(planetVal);

						Zodiac returnZodiac = Zodiac.zodiacs[(int)setting.Home - 1];

						chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel));						
					}
				}
			}				

			return chainsObit;
		}

		/// <summary>
		/// Same as GetChainsObit2, but uses the sign on that house's cusp.
		/// </summary>
		private List<ChainPlanetItem> GetChainsObit3()
		{			
			bool dualTypeDayBirth = StaticAstroData.Eph.DayBirth();

			List<ChainPlanetItem> chainsObit = new List<ChainPlanetItem>();

			StaticAstroData.Hb.SetHouseSetting();

			foreach (var inst in SkyInstance.ListLords)
			{
				if (Zodiac.DualRulerType == 1 && !dualTypeDayBirth)
				{
					if (Zodiac.zodiacs.Any(z => z.Obitel2 == inst.PlanetEnum || z.Obitel2 == Planet.Earth && z.Obitel == inst.PlanetEnum))
					{
						float planetVal = inst.PropertyFuncDegree(StaticAstroData.Eph);

						HouseSetting setting = StaticAstroData.Hb.GetHouseSetting1(planetVal);

						// Home is 1-based, so subtract 1 to index AllHoses.
						Zodiac returnZodiac = StaticAstroData.GetZodiac(StaticAstroData.Hb.AllHoses[(int)setting.Home - 1]);

						if (returnZodiac.Obitel2 == Planet.Earth)
						{
							chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel));
						}
						else
						{
							chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel2));
						}
					}
				}
				else
				{
					if (Zodiac.zodiacs.Any(z => z.Obitel == inst.PlanetEnum))
					{
						float planetVal = inst.PropertyFuncDegree(StaticAstroData.Eph);

						HouseSetting setting = StaticAstroData.Hb.GetHouseSetting1(planetVal);

						Zodiac returnZodiac = StaticAstroData.GetZodiac(StaticAstroData.Hb.AllHoses[(int)setting.Home - 1]);

						chainsObit.Add(new ChainPlanetItem(inst.PlanetEnum, returnZodiac.Obitel));
					}
				}
			}

			return chainsObit;
		}

		private void CreateTab(Fragment fragment, string labelText, int iconResourceId = 0)
		{
			_fragments.Add(fragment);
			var tab = ActionBar.NewTab().SetText(labelText);
			if (iconResourceId > 0)
				tab.SetIcon(iconResourceId);

			tab.TabSelected += TabOnTabSelected;
			ActionBar.AddTab(tab);
			_tabs.Add(tab);
		}

		private void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
		{
			var tab = (Android.App.ActionBar.Tab) sender;
			// Tab position matches the order CreateTab added the fragments.
			selectedFragment = _fragments[tab.Position];

			tabEventArgs.FragmentTransaction.Replace(Resource.Id.maintab, selectedFragment);
		}

	}
}
