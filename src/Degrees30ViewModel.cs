using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;

namespace AstrologicalChartsFree
{
	public class Degrees30ViewModel
	{
		/// <summary>
		/// Sizes and DictList are static and cleared on each construction, so only the latest model
		/// is drawn and the view depends on a model being built first.
		/// </summary>
		public static List<int> Sizes = new List<int>();
		List<Degrees30Cell> list1 = new List<Degrees30Cell>(),
							list2 = new List<Degrees30Cell>(),
							list3 = new List<Degrees30Cell>(),
							list4 = new List<Degrees30Cell>(),
							list5 = new List<Degrees30Cell>(),
							list6 = new List<Degrees30Cell>(),
							list7 = new List<Degrees30Cell>(),
							list8 = new List<Degrees30Cell>(),
							list9 = new List<Degrees30Cell>(),
							list10 = new List<Degrees30Cell>(),
							list11 = new List<Degrees30Cell>(),
							list12 = new List<Degrees30Cell>();
		public Degrees30ViewModel()
		{
			Sizes.Clear();
			DictList.Clear();
			IEnumerable<SkyInstanceNameValue> skyObj = SkyInstanceNameValue.ListInstanceUse;
			IEnumerable<SkyInstanceNameValue> skyObj2 = null; 
			if (StaticAstroData.IsDualChart)
				skyObj2 = SkyInstanceNameValue2.ListInstanceUse2;

			// Signs must be filled in order 0 to 11 because each FillData appends to Sizes, whose
			// index is the sign number.
			FillData(list1, 0, skyObj, skyObj2);
			FillData(list2, 1, skyObj, skyObj2);
			FillData(list3, 2, skyObj, skyObj2);
			FillData(list4, 3, skyObj, skyObj2);
			FillData(list5, 4, skyObj, skyObj2);
			FillData(list6, 5, skyObj, skyObj2);
			FillData(list7, 6, skyObj, skyObj2);
			FillData(list8, 7, skyObj, skyObj2);
			FillData(list9, 8, skyObj, skyObj2);
			FillData(list10, 9, skyObj, skyObj2);
			FillData(list11, 10, skyObj, skyObj2);
			FillData(list12, 11, skyObj, skyObj2);
		}

		public List<Degrees30Cell> List1 { get { return list1; } }
		public List<Degrees30Cell> List2 { get { return list2; } }
		public List<Degrees30Cell> List3 { get { return list3; } }
		public List<Degrees30Cell> List4 { get { return list4; } }
		public List<Degrees30Cell> List5 { get { return list5; } }
		public List<Degrees30Cell> List6 { get { return list6; } }
		public List<Degrees30Cell> List7 { get { return list7; } }
		public List<Degrees30Cell> List8 { get { return list8; } }
		public List<Degrees30Cell> List9 { get { return list9; } }
		public List<Degrees30Cell> List10 { get { return list10; } }
		public List<Degrees30Cell> List11 { get { return list11; } }
		public List<Degrees30Cell> List12 { get { return list12; } }

		static Dictionary<Zodiac, List<Degrees30Cell>> dictList = new Dictionary<Zodiac, List<Degrees30Cell>> ();
		public static Dictionary<Zodiac, List<Degrees30Cell>> DictList { get { return dictList; } }

		public void FillData(List<Degrees30Cell> list, int z, IEnumerable<SkyInstanceNameValue> skyObj, IEnumerable<SkyInstanceNameValue> skyObj2)
		{
			// Sign z covers absolute degrees z*30 to z*30+29, e.g. sign 2 covers 60 to 89.
			int first = z * 30;
			// ChartTypes below 2 shows one chart only: the second chart's positions replace the
			// first when a dual chart exists.
			if (StaticAstroData.ChartTypes < 2)
				for (int j = 0; j < 30; j++)
				{
					Degrees30Cell item = new Degrees30Cell(z);

					int value = first + j;
					if (skyObj2 == null)
						foreach (SkyInstanceNameValue nv in skyObj)
						{
							// A planet belongs to the whole degree its longitude floors to, e.g.
							// 61.9 falls in cell 61.
							if (Math.Floor(nv.Value) == value)
								item.PlanetLines.Add(nv.Instance.GetBitmap());
						}
						else
							foreach (SkyInstanceNameValue nv in skyObj2)
							{
								if (Math.Floor(nv.Value) == value)
									item.PlanetLines.Add(nv.Instance.GetBitmap());
							}
					list.Add(item);
				}
				else
					for (int j = 0; j < 30; j++)
					{
						Degrees30Cell item = new Degrees30Cell(z);
						int value = first + j;
						foreach (SkyInstanceNameValue nv in skyObj)
						{
							if (Math.Floor(nv.Value) == value)
								item.PlanetLines.Add(nv.Instance.GetBitmap());
						}
						if (skyObj2 != null)
							foreach (SkyInstanceNameValue nv in skyObj2)
							{
								if (Math.Floor(nv.Value) == value)
									item.PlanetLines.Add(nv.Instance.GetBitmap2());
							}
						list.Add(item);
					}

			int v = list.Max(b => b.PlanetLines.Count);
			// Empty signs still get a row one cell high so the grid keeps all twelve rows.
			if (v == 0)
				v++;
			Sizes.Add(v);

			// Dictionary.Add throws on a duplicate sign, which is why the constructor clears
			// DictList first.
			DictList.Add(Zodiac.zodiacs[z], list);
		}

	}
	public class Degrees30Cell
	{
		int i;
		List<Bitmap> planetLines = new List<Bitmap>();
		public Degrees30Cell(int n) { i = n; }

		public List<Bitmap> PlanetLines { get { return planetLines; } }
		/// <summary>
		/// Reads the height of the row for sign i from the static Sizes list.
		/// </summary>
		public int Size { get { return Degrees30ViewModel.Sizes[i]; } }
	}
}
