using System.Collections.Generic;
using Android.Content.Res;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Each sign is split into five degree spans, each ruled by one planet; the four boundaries
	/// must rise within 0 to 30.
	/// </summary>
	public class Term
	{
		static Dictionary<Zod, Term> terms;
		static Term()
		{
			terms = new Dictionary<Zod, Term>();
			terms.Add(Zod.Ari, new Term(Planet.Jupiter, 6, Planet.Venus, 12, Planet.Mercury, 20, Planet.Mars, 25, Planet.Saturn));
			terms.Add(Zod.Tau, new Term(Planet.Venus, 8, Planet.Mercury, 14, Planet.Jupiter, 22, Planet.Saturn, 27, Planet.Mars));
			terms.Add(Zod.Gem, new Term(Planet.Mercury, 6, Planet.Jupiter, 12, Planet.Venus, 17, Planet.Mars, 24, Planet.Saturn));
			terms.Add(Zod.Cnc, new Term(Planet.Mars, 7, Planet.Venus, 13, Planet.Mercury, 19, Planet.Jupiter, 26, Planet.Saturn));
			terms.Add(Zod.Leo, new Term(Planet.Jupiter, 6, Planet.Venus, 11, Planet.Saturn, 18, Planet.Mercury, 24, Planet.Mars));
			terms.Add(Zod.Vir, new Term(Planet.Mercury, 7, Planet.Venus, 17, Planet.Jupiter, 21, Planet.Mars, 28, Planet.Saturn));
			terms.Add(Zod.Lib, new Term(Planet.Saturn, 6, Planet.Mercury, 14, Planet.Jupiter, 21, Planet.Venus, 28, Planet.Mars));
			terms.Add(Zod.Sco, new Term(Planet.Mars, 7, Planet.Venus, 11, Planet.Mercury, 19, Planet.Jupiter, 24, Planet.Saturn));
			terms.Add(Zod.Sgr, new Term(Planet.Jupiter, 12, Planet.Venus, 17, Planet.Mercury, 21, Planet.Saturn, 26, Planet.Mars));
			terms.Add(Zod.Cap, new Term(Planet.Mercury, 7, Planet.Jupiter, 14, Planet.Venus, 22, Planet.Saturn, 26, Planet.Mars));
			terms.Add(Zod.Aqr, new Term(Planet.Mercury, 7, Planet.Venus, 13, Planet.Jupiter, 20, Planet.Mars, 25, Planet.Saturn));
			terms.Add(Zod.Psc, new Term(Planet.Venus, 12, Planet.Jupiter, 16, Planet.Mercury, 19, Planet.Mars, 28, Planet.Saturn));
		}
		public Term(Planet pl1, int dgr1, Planet pl2, int dgr2, Planet pl3, int dgr3, Planet pl4, int dgr4, Planet pl5)
		{
			Planet1 = pl1;
			Degree1 = dgr1;
			Planet2 = pl2;
			Degree2 = dgr2;
			Planet3 = pl3;
			Degree3 = dgr3;
			Planet4 = pl4;
			Degree4 = dgr4;
			Planet5 = pl5;

			// Midpoint of each span, e.g. Aries bounds 6 and 12 give 3 for the first planet and 9
			// for the second.
			DegreePlanet1 = (float)Degree1 / 2;
			DegreePlanet2 = Degree1 + (float)(Degree2 - Degree1) / 2;
			DegreePlanet3 = Degree2 + (float)(Degree3 - Degree2) / 2;
			DegreePlanet4 = Degree3 + (float)(Degree4 - Degree3) / 2;
			// The last span always ends at 30.
			DegreePlanet5 = Degree4 + (float)(30 - Degree4) / 2; 
		}

		/// <summary>
		/// Boundaries are exclusive upward: degree 6.0 in Aries falls to the second planet; degrees
		/// at or beyond the fourth bound all go to the fifth.
		/// </summary>
		public static Planet GetPlanet(Zodiac zod, double degree)
		{
			Term t = terms[zod.Zodiak];
			if (degree < t.Degree1)
				return t.Planet1;
			if (degree < t.Degree2)
				return t.Planet2;
			if (degree < t.Degree3)
				return t.Planet3;
			if (degree < t.Degree4)
				return t.Planet4;

			return t.Planet5;
		}

		public int Degree1 { get; private set; }
		public Planet Planet1 { get; private set; }
		public int Degree2 { get; private set; }
		public Planet Planet2 { get; private set; }
		public int Degree3 { get; private set; }
		public Planet Planet3 { get; private set; }
		public int Degree4 { get; private set; }
		public Planet Planet4 { get; private set; }
		public Planet Planet5 { get; private set; }
		public float DegreePlanet1 { get; private set; }
		public float DegreePlanet2 { get; private set; }
		public float DegreePlanet3 { get; private set; }
		public float DegreePlanet4 { get; private set; }
		public float DegreePlanet5 { get; private set; }
		public static Dictionary<Zod, Term> Terms { get { return terms; } }
	}
}
