using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// Default electional scores, built once on first access; the constructor also writes default
	/// scores onto the shared star list.
	/// </summary>
	public static class ApheticSettings
	{
		static ApheticSettings()
		{
			// A star that is missing from ListStars is skipped without error.
			var star = StaticAstroData.Fsdc.ListStars.FirstOrDefault(s => string.Equals("Algol", s.IdStar));
			if (star != null)
				star.Score = -5;
			star = StaticAstroData.Fsdc.ListStars.FirstOrDefault(s => string.Equals("Regulus", s.IdStar));
			if (star != null)
				star.Score = 6;
			star = StaticAstroData.Fsdc.ListStars.FirstOrDefault(s => string.Equals("Spica", s.IdStar));
			if (star != null)
				star.Score = 5;
			
			ListAspects = new List<ApheticAspectScore>();

			// ListAspect is indexed by position and indexes 3 and 2 are taken out of order, so
			// reordering ListAspect changes which aspect each score applies to.
			Aspect c = Aspect.ListAspect[0];
			Aspect sx = Aspect.ListAspect[1];
			Aspect t = Aspect.ListAspect[3];
			Aspect s3 = Aspect.ListAspect[2];
			Aspect s6 = Aspect.ListAspect[4];
			// These two use raw ListSkyInst positions 28 and 29 rather than DictInst keys and
			// depend on that list's order.
			ListAspects.Add(new ApheticAspectScore(4, SkyInstance.ListSkyInst[28], c));
			ListAspects.Add(new ApheticAspectScore(-4, SkyInstance.ListSkyInst[29], c));
			ListAspects.Add(new ApheticAspectScore(5, SkyInstance.DictInst[Planet.Venus], c));
			ListAspects.Add(new ApheticAspectScore(3, SkyInstance.DictInst[Planet.Venus], t));
			ListAspects.Add(new ApheticAspectScore(4, SkyInstance.DictInst[Planet.Venus], s6));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Venus], s3));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Venus], sx));
			ListAspects.Add(new ApheticAspectScore(5, SkyInstance.DictInst[Planet.Jupiter], c));
			ListAspects.Add(new ApheticAspectScore(3, SkyInstance.DictInst[Planet.Jupiter], t));
			ListAspects.Add(new ApheticAspectScore(4, SkyInstance.DictInst[Planet.Jupiter], s6));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Jupiter], s3));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Jupiter], sx));

			ListAspects.Add(new ApheticAspectScore(-5, SkyInstance.DictInst[Planet.Mars], c));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Mars], t));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Mars], s6));
			ListAspects.Add(new ApheticAspectScore(-3, SkyInstance.DictInst[Planet.Mars], s3));
			ListAspects.Add(new ApheticAspectScore(-4, SkyInstance.DictInst[Planet.Mars], sx));

			ListAspects.Add(new ApheticAspectScore(-5, SkyInstance.DictInst[Planet.Saturn], c));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Saturn], t));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Saturn], s6));
			ListAspects.Add(new ApheticAspectScore(-3, SkyInstance.DictInst[Planet.Saturn], s3));
			ListAspects.Add(new ApheticAspectScore(-4, SkyInstance.DictInst[Planet.Saturn], sx));

			// The Sun gets no entry for aspect c, unlike the Moon below.
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Sun], t));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Sun], s6));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Sun], s3));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Sun], sx));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Moon], c));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Moon], t));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Moon], s6));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Moon], s3));
			ListAspects.Add(new ApheticAspectScore(0, SkyInstance.DictInst[Planet.Moon], sx));

			ListSettings = new List<ApheticParameterScore>();
			// Entry order is display order; the isFirstGroup flag marks the first row of each
			// visual group.
			ListSettings.Add(new ApheticParameterScore(-5, Resource.String.str_ToApshetiSetting_IfPlanetDescend, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_IfPlanetCulminat, false));
			ListSettings.Add(new ApheticParameterScore(4, Resource.String.str_Apsheti_HinduCrossDstr, true));
			ListSettings.Add(new ApheticParameterScore(2, Resource.String.str_Apsheti_HinduYamaghanta, false));
			ListSettings.Add(new ApheticParameterScore(-2, Resource.String.str_ToApshetiSetting_PlanetGulif, false));
			ListSettings.Add(new ApheticParameterScore(-5, Resource.String.str_Apsheti_HinduKodandaDstr, true));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_Apsheti_HinduYamaghanta, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_PlanetGulif, false));
			ListSettings.Add(new ApheticParameterScore2(2, Resource.String.str_Apsheti_MMVMinDegree, false, true));
			ListSettings.Add(new ApheticParameterScore2(-2, Resource.String.str_Apsheti_MMVMinCombust, false, false));
			ListSettings.Add(new ApheticParameterScore2(-2, Resource.String.str_Apsheti_MMVMinDegree, true, false));
			ListSettings.Add(new ApheticParameterScore2(2, Resource.String.str_Apsheti_MMVMinCombust, true, false));
			// A value setting with picker range 1..9 and a default of 8.5.
			ListSettings.Add(new ApheticParameterValue(8.5f, Resource.String.str_ToApshetiSetting_PlButMinimumDecl, 1, 9, true));
			ListSettings.Add(new ApheticParameterValue(17f, Resource.String.str_ToApshetiSetting_PlMinimumDecl, 10, 18, false));
			ListSettings.Add(new ApheticParameterScore(5, Resource.String.str_Apsheti_CoutinMinLatitudeInMinutes, false));
			ListSettings.Add(new ApheticParameterScore(-5, Resource.String.str_ToApshetiSetting_JupSat, false));
			ListSettings.Add(new ApheticParameterScore(-5, Resource.String.str_ToApshetiSetting_SunMoon, false));
			ListSettings.Add(new ApheticParameterScore(-4, Resource.String.str_ToApshetiSetting_LightsOut, false));
			ListSettings.Add(new ApheticParameterScore(5, Resource.String.str_Apsheti_StarsDegree, false));
			ListSettings.Add(new ApheticParameterScore(-5, Resource.String.str_ToApshetiSetting_StarOut, true));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_StarOutOneDay, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_StarsDeclDegMax, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_StarsLatDegMax, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_LunarDazzleOnly, true));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_LunarOccultations, false));
			ListSettings.Add(new ApheticParameterCheck(Resource.String.str_PlaneInHouseXII, false));
			ListSettings.Add(new ApheticParameterCheck(Resource.String.str_PlaneInHouseVIII, false));
			ListSettings.Add(new ApheticParameterCheck(Resource.String.str_PlaneOutOfBounds, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_MoonCoutin, true));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_MoonOnApogee, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_EclPlClarVoidLightNegash, false));
			ListSettings.Add(new ApheticParameterScore(0, Resource.String.str_ToApshetiSetting_EclPlClarVoidLightPositiv, false));
			// Moon to Sun distance rows: the first three are "less than" 12, 60 and 90 degrees,
			// the last three are "more than" 90, 120 and 168 degrees.
			ListSettings.Add(new ApheticParameterMoonToSun(0, false, 12, true));
			ListSettings.Add(new ApheticParameterMoonToSun(0, false, 60, false));
			ListSettings.Add(new ApheticParameterMoonToSun(0, false, 90, false));
			ListSettings.Add(new ApheticParameterMoonToSun(0, true, 90, false));
			ListSettings.Add(new ApheticParameterMoonToSun(0, true, 120, false));
			ListSettings.Add(new ApheticParameterMoonToSun(0, true, 168, false));
			ListSettings.Add(new ApheticParameterNode(0, Planet.NodeUpTrue));
			ListSettings.Add(new ApheticParameterNode(0, Planet.NodeDownTrue));
		}

		public static List<ApheticAspectScore> ListAspects { get; private set; }

		public static List<ApheticParameterScore> ListSettings { get; private set; }
	}

	/// <summary>
	/// Base class holding the score and the text pieces shared by the generated titles.
	/// </summary>
	public class ApheticSettingScore
	{
		protected static string sp, sl, mor, les, degr, cto;
		public int Score { get; protected set; }

		static ApheticSettingScore()
		{
			sp = " ";
			sl = "/";
			mor = ">";
			les = "<";
			degr = "°";
			// The connector text depends on the language once, when the class is first used, and
			// does not follow later language changes.
			if (NamedInstance.IsRus)
				cto = " c ";
			else
				cto = " to ";
		}

		public static string Cto { get { return cto; } }
	}

	public class ApheticParameterScore : ApheticSettingScore
	{
		protected int txtId;
		protected string title;

		public ApheticParameterScore()
		{
		}

		public ApheticParameterScore(int score, int titleId, bool isFirstGroup)
		{
			Score = score;
			txtId = titleId;
			IsFirstInGroup = isFirstGroup;
		}

		/// <summary>
		/// The title is loaded lazily and cached; a txtId of 0 or less leaves it null.
		/// </summary>
		public virtual string Title
		{
			get
			{
				if ((string.IsNullOrEmpty(title)) && (txtId > 0))
					title = Application.Context.GetString(txtId);
				return title;
			}
		}

		public bool IsFirstInGroup { get; protected set; }
	}

	public class ApheticParameterMoonToSun : ApheticParameterScore
	{
		public int Degree { get; private set; }

		public bool IsMore { get; private set; }

		public ApheticParameterMoonToSun(int score, bool isMore, int degree, bool isFirstGroup)
		{
			Score = score;
			IsMore = isMore;
			Degree = degree;
			IsFirstInGroup = isFirstGroup;
		}

		public override string Title
		{
			get
			{
				if (string.IsNullOrEmpty(title))
				{
					var txtm = IsMore ? mor : les;
					// For example "Moon <12° " followed by the Sun caption, using local planet
					// names.
					title = SkyInstance.DictInst[Planet.Moon].SkyInstanceName + sp + txtm + Degree + degr + sp + Application.Context.GetString(Resource.String.str_LunarDecl_the_Sun);
				}
				return title;
			}
		}
	}

	public class ApheticParameterNode : ApheticParameterScore
	{
		Planet node;

		public ApheticParameterNode(int score, Planet pl)
		{
			Score = score;
			node = pl;
		}

		public override string Title
		{
			get
			{
				if (string.IsNullOrEmpty(title))
				{
					// Fixed 12° threshold; the node's name comes from ListSkyInst at the enum
					// value plus 11.
					title = les + 12 + degr + sp + Application.Context.GetString(Resource.String.str_LunarDecl_Node) + sp + SkyInstance.ListSkyInst[(int)node + 11].SkyInstanceName;
				}
				return title;
			}
		}
	}

	public class ApheticParameterScore2 : ApheticParameterScore
	{
		bool isMoonMercuryVenus;

		public ApheticParameterScore2(int score, int titleId, bool isMoonMerVen, bool isFirstGroup) : base(score, titleId, isFirstGroup)
		{
			isMoonMercuryVenus = isMoonMerVen;
		}

		public override string Title
		{
			get
			{
				if (string.IsNullOrEmpty(title))
				{
					// The flag picks the planet trio that is joined with "/" before the title
					// text.
					string planets = isMoonMercuryVenus ? SkyInstance.DictInst[Planet.Moon].SkyInstanceName + sl + 
					                 SkyInstance.DictInst[Planet.Mercury].SkyInstanceName + sl +
					                 SkyInstance.DictInst[Planet.Venus].SkyInstanceName :
									    SkyInstance.DictInst[Planet.Mars].SkyInstanceName + sl +
					                 SkyInstance.DictInst[Planet.Jupiter].SkyInstanceName + sl +
					                 SkyInstance.DictInst[Planet.Saturn].SkyInstanceName;
					title = planets + sp + Application.Context.GetString(txtId);
				}
				return title;
			}
		}
	}

	/// <summary>
	/// A numeric setting shown with a list of whole-number choices from Min to Max inclusive.
	/// </summary>
	public class ApheticParameterValue : ApheticParameterScore
	{
		List<int> listRange = new List<int>();

		public ApheticParameterValue(float val, int titleId, int min, int max, bool isFirstGroup)
		{
			txtId = titleId;
			Value = val;
			Min = min;
			Max = max;
			IsFirstInGroup = isFirstGroup;
		}

		public int Min { get; private set; }

		public int Max { get; private set; }

		public float Value { get; private set; }

		public List<int> GetListRange()
		{
			// The range is built once; Min and Max are set only by the constructor, so the cache
			// stays valid.
			if (listRange.Count == 0)
			{
				for (int t = Min; t <= Max; t++)
					listRange.Add(t);
			}
			return listRange;
		}
	}

	/// <summary>
	/// A checkbox setting with no score; Score stays 0.
	/// </summary>
	public class ApheticParameterCheck : ApheticParameterScore
	{
		public ApheticParameterCheck(int titleId, bool isFirstGroup)
		{
			txtId = titleId;
			IsFirstInGroup = isFirstGroup;
		}
	}

	public class ApheticAspectScore : ApheticSettingScore
	{
		public SkyInstance Planeta { get; private set; }

		public Aspect Aspekt { get; private set; }

		public ApheticAspectScore(int score, SkyInstance pl, Aspect asp)
		{
			Planeta = pl;
			Aspekt = asp;
			Score = score;
		}
	}
}
