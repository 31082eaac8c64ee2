using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AstrologicalChartsFree
{
	/// <summary>
	/// One instance per aspect kind, built once in the static constructor and shared through
	/// ListAspect. Each instance reads its orb, colour and on/off state from SettingsDataContext
	/// and owns the Paint used to draw it.
	/// </summary>
	public class Aspect
	{
		public AspectType Type { get; private set; }
		public string TypeName { get; private set; }
		public int ResName { get; private set; }
		public int ZnakDelta { get; private set; }
		public double Angle { get; protected set; }
		public Paint PaintInst { get; private set; }
		public double MaxOrbis { get; private set; }
		public bool FullInterp { get; private set; }
		/// <summary>
		/// Degrees-to-radians factor, used by DrawAspect before calling Math.Cos and Math.Sin.
		/// </summary>
		public static readonly double toPi = Math.PI / 180;
		public static readonly double fromPi = 180 / Math.PI;

		public int ResourceId { get; private set; }

		/// <summary>
		/// Only indices 0 to 7 are accepted. Any other value is ignored without error, so the
		/// stored setting, paint colour and ResourceId stay as they were.
		/// </summary>
		public int IdColor
		{
			get { return idColor; }
			set
			{
				if (value >= 0 && value < 8)
				{
					idColor = value;
					// The new index is persisted under "Color" + TypeName before the paint and
					// icon change, so the choice survives a restart.
					SettingsDataContext.SetInt(color, idColor);
					colorSetting = ColorAspect.ListColorAspect[idColor];
					this.PaintInst.Color = colorSetting.ColorAsp;

					if (this.resDict != null)
					{
						// Changing ResourceId here makes GetBitmap decode the new icon on the next
						// draw.
						this.ResourceId = resDict[idColor];
					}
				}
			}
		}

		/// <summary>
		/// 0 turns the aspect off, because every lookup skips it. Any positive value turns it on.
		/// The setter dashes the line only for exactly 2, while the constructor and DrawAspect dash
		/// for any value above 1.
		/// </summary>
		public int Active
		{
			get { return active; }
			set
			{
				active = value;
				// The value is persisted under the bare TypeName key, which is the key the
				// constructor reads back.
				SettingsDataContext.SetInt(this.TypeName, active);

				if (active == 2)
				{
					this.PaintInst.SetPathEffect(dpef);
				}
				else
				{
					this.PaintInst.SetPathEffect(null);
				}
			}
		}

		public double Delta
		{
			get { return delt; }
		}
		public double Delta2
		{
			get { return delt2; }
		}

		public double DeltaSv
		{
			get
			{
				return deltSv;
			}
		}

		public double DeltaSv2
		{
 			get
			{
				return deltSv2;
			}
		}

		protected int active;
		protected bool simpl;
		protected ColorAspect colorSetting;
		protected int idColor;

		protected double angle180;
		protected double anglePlusAl;
		protected double angleMinusAl;
		protected double anglePlusAl2;
		protected double angleMinusAl2;

		protected double delt;
		protected double delt2;

		protected double anglePlusSv;
		protected double angleMinusSv;
		protected double anglePlusSv2;
		protected double angleMinusSv2;

		protected double deltSv;
		protected double deltSv2;

		protected int znakDelta2;
		protected Dictionary<int, int> resDict;

		/// <summary>
		/// Returns the orb value for a planet pair. Each planet whose AspGroupNumber is 1 gets the
		/// widened value (val2, the "Sv" variant); any other planet gets val. For upper bounds the
		/// larger of the two results is taken. With less set (lower bounds) the smaller is taken.
		/// Either way the pair gets the widest window either planet allows.
		/// </summary>
		private double GetMoreValue(Planet pl1, Planet pl2, double val, double val2, bool less = false)
		{
			SkyInstance inst1 = SkyInstance.DictInst[pl1];
			SkyInstance inst2 = SkyInstance.DictInst[pl2];
			double dlt1 = inst1.AspGroupNumber == 1 ? val2 : val;
			double dlt2 = inst2.AspGroupNumber == 1 ? val2 : val;
			if (less)
			{
				return dlt1 < dlt2 ? dlt1 : dlt2;
			}
			else
			{

				return dlt1 > dlt2 ? dlt1 : dlt2;
			}
		}

		/// <summary>
		/// Single-planet form: only this planet's group decides whether the widened value applies.
		/// </summary>
		private double GetMoreValue(Planet pl, double val, double val2)
		{
			SkyInstance instInn = SkyInstance.DictInst[pl];
			return instInn.AspGroupNumber == 1 ? val2 : val;
		}

		protected double GetDelta(Planet pl1, Planet pl2)
		{
			return GetMoreValue(pl1, pl2, delt, deltSv);
		}

		/// <summary>
		/// In chart type 2 both planets decide the orb. In every other chart type only pl2's group
		/// counts.
		/// </summary>
		protected double GetDelta2(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.ChartTypes == 2)
			{
				return GetMoreValue(pl1, pl2, delt2, deltSv2);
			}
			else
			{
				return GetMoreValue(pl2, delt2, deltSv2);
			}
		}

		protected double GetAngleMinus(Planet pl1, Planet pl2)
		{
			return GetMoreValue(pl1, pl2, angleMinusAl, angleMinusSv, true);
		}

		/// <summary>
		/// Lower bound: same chart-type rule as GetDelta2.
		/// </summary>
		protected double GetAngleMinus2(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.ChartTypes == 2)
			{
				return GetMoreValue(pl1, pl2, angleMinusAl2, angleMinusSv2, true);
			}
			else
			{
				return GetMoreValue(pl2, angleMinusAl2, angleMinusSv2);
			}
		}

		protected double GetAnglePlus(Planet pl1, Planet pl2)
		{
			return GetMoreValue(pl1, pl2, anglePlusAl, anglePlusSv);
		}

		protected double GetAnglePlus2(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.ChartTypes == 2)
			{
				return GetMoreValue(pl1, pl2, anglePlusAl2, anglePlusSv2);
			}
			else
			{
				return GetMoreValue(pl2, anglePlusAl2, anglePlusSv2);
			}
		}

		/// <summary>
		/// Parameterless constructor. It leaves the orbs, the paint and the settings keys unset.
		/// </summary>
		protected Aspect() { }

		/// <summary>
		/// Settings are read in a fixed order. Each key is built by appending TypeName to its
		/// prefix before the lookup, and resDict is assigned before ResourceId is read from it.
		/// Moving a lookup above its key or dictionary setup would read the wrong key or throw.
		/// </summary>
		protected Aspect(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null, string symvol = null)
		{
			this.Type = type;
			// Only conjunction, opposition, square, sextile and trine are marked for full
			// interpretation.
			this.FullInterp = type == AspectType.Asp0 || type == AspectType.Asp180 || type == AspectType.Asp90 || type == AspectType.Asp60 || type == AspectType.Asp120;
			this.TypeName = type.ToString();
			this.ResName = resName;
			this.Angle = angle;
			this.NameFull = Android.App.Application.Context.GetString(resName);
			this.NameAngle = this.NameFull + " - " + this.Angle.ToString();

			// Complement of the aspect angle on the 360° circle, e.g. 360 - 120 = 240.
			// IsAspectingBindhu uses it to match the far side.
			this.angle180 = 360 - angle;

			// Number of whole 30° signs the aspect spans. For example, 150 gives 5 and znakDelta2
			// gives 12 - 5 = 7. For 0, ZnakDelta is 0 and znakDelta2 is 12, so two planets in the
			// same sign still match.
			this.ZnakDelta = (int)Math.Floor(this.Angle / 30);
			this.znakDelta2 = 12 - ZnakDelta;
			// The sign check (see InZnak) applies only to enum members declared before Asp45, plus
			// Asp30 and Asp150.
			this.simpl = type < AspectType.Asp45 || type == AspectType.Asp30 || type == AspectType.Asp150;

			this.orbisKey += this.TypeName;
			// The orb is rounded to one decimal place, e.g. a stored 7.46 becomes 7.5. The window
			// is then Angle ± delt.
			delt = Math.Round((double)ExtensionsMethods.ObjToFloat(SettingsDataContext.Sdc[orbisKey]), 1);

			this.anglePlusAl = this.Angle + delt;
			this.angleMinusAl = this.Angle - delt;

			PaintInst = new Paint();
			PaintInst.SetStyle(Paint.Style.Stroke);
			this.resDict = dict;

			this.color += type.ToString();
			this.idColor = ExtensionsMethods.ObjToInt(SettingsDataContext.Sdc[color]);

			colorSetting = ColorAspect.ListColorAspect[idColor];
			PaintInst.Color = colorSetting.ColorAsp;

			if (this.resDict != null)
			{
				this.ResourceId = resDict[idColor];
			}

			this.active = ExtensionsMethods.ObjToInt(SettingsDataContext.Sdc[TypeName]);
			this.Symvol = symvol;
			this.MaxOrbis = maxOrbis;
			// Any value above 1 starts dashed. The Active setter dashes only exactly 2.
			if (this.active > 1)
			{
				this.PaintInst.SetPathEffect(dpef);
			}

			this.orbisKey2 += this.TypeName;
			// A second, independent orb read from "Orbis2" + TypeName. It feeds the "2" methods.
			delt2 = Math.Round((double)ExtensionsMethods.ObjToFloat(SettingsDataContext.Sdc[orbisKey2]), 1);

			this.anglePlusAl2 = this.Angle + delt2;
			this.angleMinusAl2 = this.Angle - delt2;

			// The widened orb is 1.2 × the base orb, rounded to one decimal place. For example,
			// delt 5 gives deltSv 6.0, so the window becomes Angle ± 6.
			this.deltSv = Math.Round(delt * 1.2, 1);

			this.anglePlusSv = this.Angle + deltSv;
			this.angleMinusSv = this.Angle - deltSv;

			this.deltSv2 = Math.Round(delt2 * 1.2, 1);

			this.anglePlusSv2 = this.Angle + deltSv2;
			this.angleMinusSv2 = this.Angle - deltSv2;
		}

		/// <summary>
		/// List order matters. ListAspectBindhu takes the first nine entries, from Asp0 to Asp135.
		/// Appending new aspects after them leaves that subset unchanged.
		/// </summary>
		static Aspect()
		{
			listAspect.Add(new Aspect0(AspectType.Asp0, 2131361824, 0, 15, ImgResWrap.Asp0));
			listAspect.Add(new Aspect180(AspectType.Asp180, 2131361833, 180, 15, ImgResWrap.Asp180));
			listAspect.Add(new Aspect(AspectType.Asp90, 2131361843, 90, 10, ImgResWrap.Asp90));
			listAspect.Add(new Aspect(AspectType.Asp60, 2131361840, 60, 9, ImgResWrap.Asp60));
			listAspect.Add(new Aspect(AspectType.Asp120, 2131361828, 120, 12, ImgResWrap.Asp120));
			listAspect.Add(new Aspect(AspectType.Asp30, 2131361835, 30, 6, ImgResWrap.Asp30));
			listAspect.Add(new Aspect(AspectType.Asp150, 2131361831, 150, 8, ImgResWrap.Asp150));
			listAspect.Add(new Aspect(AspectType.Asp45, 2131361838, 45, 6, ImgResWrap.Asp45));
			listAspect.Add(new Aspect(AspectType.Asp135, 2131361829, 135, 8, ImgResWrap.Asp135));
			// Aspects without an icon dictionary keep ResourceId 0. DrawAspect then draws no icon
			// for them, and they are shown through their text Symvol instead.
			listAspect.Add(new Aspect(AspectType.Asp72, 2131361841, 72, 4, null, "Q"));
			listAspect.Add(new Aspect(AspectType.Asp144, 2131361830, 144, 4, null, "BQ"));
			listAspect.Add(new Aspect(AspectType.Asp108, 2131361827, 108, 4, null, "TD"));
			listAspect.Add(new Aspect(AspectType.Asp36, 2131361836, 36, 4, null, "Q/2"));
			listAspect.Add(new Aspect(AspectType.Asp40, 2131361837, 40, 4, null, "N"));
			listAspect.Add(new Aspect(AspectType.Asp80, 2131361842, 80, 4, null, "BN"));
			listAspect.Add(new Aspect(AspectType.Asp100, 2131361825, 100, 4, null, "S"));
			listAspect.Add(new Aspect(AspectType.Asp160, 2131361832, 160, 4, null, "QN"));
			listAspect.Add(new Aspect(AspectType.Asp20, 2131361834, 20, 4, null, "N/2"));
			// 360/7 and 2·360/7, written as truncated decimals.
			listAspect.Add(new Aspect(AspectType.Asp51, 2131361839, 51.42857, 4, null, "Sp"));
			listAspect.Add(new Aspect(AspectType.Asp102, 2131361826, 102.857, 4, null, "BSp"));
			// Antiscia use the subclass that mirrors the second point before comparing.
			listAspect.Add(new AspectAntis(AspectType.Antis, 2131361812, 90, 4, null, "A"));
			listAspect.Add(new AspectAntis(AspectType.ContrAntis, 2131361919, 0, 4, null, "CA"));

			AspectsBetween = ExtensionsMethods.ObjToInt(SettingsDataContext.Sdc["AspectsBetween"]);
			// FatAspects must be read before SetFatAspects runs, because it derives fatAspValue
			// from it.
			FatAspects = ExtensionsMethods.ObjToInt(SettingsDataContext.Sdc["Minus"]);
			SetFatAspects();
			ShowAspects = ExtensionsMethods.ObjToInt(SettingsDataContext.Sdc["Plus"]);
			InZnak = ExtensionsMethods.ObjToInt(SettingsDataContext.Sdc["InZnak"]);
		}

		public string Symvol { get; private set; }
		public string NameAngle { get; private set; }
		public string NameFull { get; private set; }

		public static int AspectsBetween 
		{
			get;
			set; 
		}
		
		public static int ShowAspects 
		{
			get;
			set;
		}

		public static int FatAspects 
		{
			get;
			set;
		}

		/// <summary>
		/// Dash pattern of 20 px on and 14 px off. One instance is shared by every aspect paint.
		/// </summary>
		protected static DashPathEffect dpef = new DashPathEffect(new float[] { 20, 14 }, 0);

		protected static double fatAspValue;

		/// <summary>
		/// Converts the percentage setting to a fraction, e.g. 30 becomes 0.3. Call it again
		/// whenever FatAspects changes, or the thick-line rule keeps the old value.
		/// </summary>
		public static void SetFatAspects()
		{
			Aspect.fatAspValue = FatAspects * 0.01;
		}

		/// <summary>
		/// 0 ignores signs. 1 keeps an orb match only if the sign distance also matches. Above 1,
		/// the sign distance alone decides, even when the orb fails.
		/// </summary>
		public static int InZnak { get; set; }

		private static List<Aspect> listAspect = new List<Aspect>();
		public static List<Aspect> ListAspect
		{
			get { return listAspect; }
		}

		public static IEnumerable<Aspect> ListActiveAspects
		{
			get
			{
				return listAspect.Where<Aspect>((a) => a.Active > 0);
			}
		}

		/// <summary>
		/// Active aspects among the first nine in the list only.
		/// </summary>
		public static IEnumerable<Aspect> ListAspectBindhu
		{
			get
			{
				return listAspect.Take(9).Where<Aspect>((a) => a.Active > 0);
			}
		}

		/// <summary>
		/// Matches only on exact equality after flooring angle1, so with whole-degree inputs this
		/// compares whole degrees. A fractional angle2 never matches.
		/// </summary>
		public bool IsAspectingBindhu(double angle1, double angle2)
		{
			double angle = Math.Abs(Math.Floor(angle1) - angle2);
			return angle == this.Angle || angle == this.angle180;
		}

		/// <summary>
		/// Shared "no aspect" result returned by every failed test. Callers must not modify it.
		/// </summary>
		protected static AspectingParts aspectPart = new AspectingParts(false, 0d, 0d, null, AspectTime.Unknown);

		/// <summary>
		/// Lazy sequence of every active aspect that holds between the two longitudes, using the
		/// primary orbs.
		/// </summary>
		public static IEnumerable<AspectingParts> GetAspectWork(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			foreach (var aspect in listAspect)
			{
				if (aspect.Active > 0)
				{
					AspectingParts asingPrt = aspect.IsAspecting(angle1, angle2, pl1, pl2);
					if (asingPrt.IsAspecting)
					{
						yield return asingPrt;
					}
				}
			}
		}

		/// <summary>
		/// Same as above, but also classifies each aspect as past or coming from the start and end
		/// positions, and may drop it according to ShowAspects.
		/// </summary>
		public static IEnumerable<AspectingParts> GetAspectWork(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			foreach (var aspect in listAspect)
			{
				if (aspect.Active > 0)
				{
					AspectingParts asingPrt = aspect.IsAspecting(angle1, angle2, start1, start2, end1, end2, pl1, pl2);
					if (asingPrt.IsAspecting)
					{
						yield return asingPrt;
					}
				}
			}
		}

		/// <summary>
		/// Variant that uses the second orb set ("Orbis2").
		/// </summary>
		public static IEnumerable<AspectingParts> GetAspectWork2(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			foreach (var aspect in listAspect)
			{
				if (aspect.Active > 0)
				{
					AspectingParts asingPrt = aspect.IsAspecting2(angle1, angle2, pl1, pl2);
					if (asingPrt.IsAspecting)
					{
						yield return asingPrt;
					}
				}
			}
		}

		public static IEnumerable<AspectingParts> GetAspectWork2(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			foreach (var aspect in listAspect)
			{
				if (aspect.Active > 0)
				{
					AspectingParts asingPrt = aspect.IsAspecting2(angle1, angle2,  start1, start2, end1, end2, pl1, pl2);
					if (asingPrt.IsAspecting)
					{
						yield return asingPrt;
					}
				}
			}
		}

		/// <summary>
		/// The separation is folded into 0 to 180°, e.g. 350 and 10 give 340, then 20. The test
		/// window is half-open, [angleMinus, anglePlus).
		/// </summary>
		public virtual AspectingParts IsAspecting(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180); //0...180

			double anglePlus = GetAnglePlus(pl1, pl2);
			double angleMinus = GetAngleMinus(pl1, pl2);


			bool aspecting = angle < anglePlus && angle >= angleMinus;

            if (this.simpl)
			{
				// With InZnak 1 the sign check can only reject an orb match. With InZnak above 1
				// it also replaces the orb result. For example, 29° and 31° give a sign distance
				// of 1, which fails a conjunction even though the separation is 2°.
				if ((aspecting && InZnak > 0) || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

            if (aspecting)
			{
				return new AspectingParts(aspecting, angle, anglePlus, this, AspectTime.Unknown);
			}

			return Aspect.aspectPart;
		}

		public virtual AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180); //0...180

			double anglePlus = GetAnglePlus2(pl1, pl2);
			double angleMinus = GetAngleMinus2(pl1, pl2);


			bool aspecting = angle < anglePlus && angle >= angleMinus;

			if (this.simpl)
			{
				if ((aspecting && InZnak > 0) || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			if (aspecting)
			{
				return new AspectingParts(aspecting, angle, anglePlus, this, AspectTime.Unknown);
			}

			return Aspect.aspectPart;
		}

		/// <summary>
		/// Uses a caller-given orb instead of the settings, and skips the sign check.
		/// </summary>
		public virtual AspectingParts IsAspectingStar(double angle1, double angle2, double orb)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180); //0...180

			double anglePlus = Angle + orb;
			double angleMinus = Angle - orb;

			bool aspecting = angle < anglePlus && angle >= angleMinus;
			
			if (aspecting)
			{
				return new AspectingParts(aspecting, angle, anglePlus, this, AspectTime.Unknown);
			}

			return Aspect.aspectPart;
		}

		/// <summary>
		/// start and end are the two positions at earlier and later moments. They are used only to
		/// tell whether the exact angle was already passed or is still ahead.
		/// </summary>
		public virtual AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180);

			double anglePlus = GetAnglePlus(pl1, pl2);
			double angleMinus = GetAngleMinus(pl1, pl2);
 
			bool aspecting = angle < anglePlus && angle >= angleMinus;
            
			if (this.simpl)
			{
				if ((aspecting && InZnak > 0) || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			AspectTime asTime = AspectTime.Unknown;

			if (aspecting)
			{
				double angleS = Math.Abs(start1 - start2);
				double angle180S = 360 - angleS;
				angleS = Math.Min(angleS, angle180S);

				double angleE = Math.Abs(end1 - end2);
				double angle180E = 360 - angleE;
				angleE = Math.Min(angleE, angle180E);

				// The exact angle lies between the start separation and the current one, so it has
				// been passed: WasBefore.
				if ((angleS < this.Angle && this.Angle <= angle) || (angleS > this.Angle && this.Angle >= angle))
				{
					asTime = AspectTime.WasBefore;
				}
				// The exact angle lies between now and the end separation. This check runs second,
				// so it wins if both hold.
				if ((angleE <= this.Angle && this.Angle < angle) || (angleE >= this.Angle && this.Angle > angle))
				{
					asTime = AspectTime.WillBe;
				}

				// Neither interval contains the exact angle. The end nearer to the exact angle
				// decides. If the start is farther away, the aspect is treated as approaching.
				if (asTime == AspectTime.Unknown)
				{
					double delts = Math.Abs(this.Angle - angleS);
					double delte = Math.Abs(this.Angle - angleE);
					if (delts > delte)
					{
						asTime = AspectTime.WillBe;
					}
					else
					{
						asTime = AspectTime.WasBefore;
					}
				}

				// ShowAspects 2 hides past aspects and 3 hides coming ones. With 1 both are kept,
				// and DrawAspect dashes the past ones.
				if (Aspect.ShowAspects > 1)
				{
					if (Aspect.ShowAspects == 2 && asTime == AspectTime.WasBefore)
					{
						aspecting = false;
					}
					if (Aspect.ShowAspects == 3 && asTime == AspectTime.WillBe)
					{
						aspecting = false;
					}
				}
			}

			if (aspecting)
			{
				return new AspectingParts(aspecting, angle, anglePlus, this, asTime);
			}

			return Aspect.aspectPart;
		}

		public virtual AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180);

			double anglePlus = GetAnglePlus2(pl1, pl2);
			double angleMinus = GetAngleMinus2(pl1, pl2);

			bool aspecting = angle < anglePlus && angle >= angleMinus;

			if (this.simpl)
			{
				if ((aspecting && InZnak > 0) || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			AspectTime asTime = AspectTime.Unknown;

			if (aspecting)
			{
				double angleS = Math.Abs(start1 - start2);
				double angle180S = 360 - angleS;
				angleS = Math.Min(angleS, angle180S);

				double angleE = Math.Abs(end1 - end2);
				double angle180E = 360 - angleE;
				angleE = Math.Min(angleE, angle180E);

				if ((angleS < this.Angle && this.Angle <= angle) || (angleS > this.Angle && this.Angle >= angle))
				{
					asTime = AspectTime.WasBefore;
				}
				if ((angleE <= this.Angle && this.Angle < angle) || (angleE >= this.Angle && this.Angle > angle))
				{
					asTime = AspectTime.WillBe;
				}

				if (asTime == AspectTime.Unknown)
				{
					double delts = Math.Abs(this.Angle - angleS);
					double delte = Math.Abs(this.Angle - angleE);
					if (delts > delte)
					{
						asTime = AspectTime.WillBe;
					}
					else
					{
						asTime = AspectTime.WasBefore;
					}
				}

				if (Aspect.ShowAspects > 1)
				{
					if (Aspect.ShowAspects == 2 && asTime == AspectTime.WasBefore)
					{
						aspecting = false;
					}
					if (Aspect.ShowAspects == 3 && asTime == AspectTime.WillBe)
					{
						aspecting = false;
					}
				}
			}

			if (aspecting)
			{
				return new AspectingParts(aspecting, angle, anglePlus, this, asTime);
			}

			return Aspect.aspectPart;
		}

		/// <summary>
		/// The second body is fixed, so start1 and end1 are each compared against the same angle2.
		/// </summary>
		public virtual AspectingParts IsAspectingStar(double angle1, double start1, double end1, double angle2, double orb)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180); //0...180

			double anglePlus = Angle + orb;
			double angleMinus = Angle - orb;

			bool aspecting = angle < anglePlus && angle >= angleMinus;

			AspectTime asTime = AspectTime.Unknown;
			if (aspecting)
			{ 
 
				double angleS = Math.Abs(start1 - angle2);
				double angle180S = 360 - angleS;
				angleS = Math.Min(angleS, angle180S);

				double angleE = Math.Abs(end1 - angle2);
				double angle180E = 360 - angleE;
				angleE = Math.Min(angleE, angle180E);

				if ((angleS < this.Angle && this.Angle <= angle) || (angleS > this.Angle && this.Angle >= angle))
				{
					asTime = AspectTime.WasBefore;
				}
				if ((angleE <= this.Angle && this.Angle < angle) || (angleE >= this.Angle && this.Angle > angle))
				{
					asTime = AspectTime.WillBe;
				}

				if (asTime == AspectTime.Unknown)
				{
					double delts = Math.Abs(this.Angle - angleS);
					double delte = Math.Abs(this.Angle - angleE);
					if (delts > delte)
					{
						asTime = AspectTime.WillBe;
					}
					else
					{
						asTime = AspectTime.WasBefore;
					}
				}

				if (Aspect.ShowAspects > 1)
				{
					if (Aspect.ShowAspects == 2 && asTime == AspectTime.WasBefore)
					{
						aspecting = false;
					}
					if (Aspect.ShowAspects == 3 && asTime == AspectTime.WillBe)
					{
						aspecting = false;
					}
				}
			}
 
			if (aspecting)
			{
				return new AspectingParts(aspecting, angle, anglePlus, this, asTime);
			}

			return Aspect.aspectPart;
		}

		/// <summary>
		/// Returns the fraction of the step from the first pair to the second at which the exact
		/// angle is crossed, by linear interpolation. For example, 58° then 62° against 60° gives
		/// 2/4 = 0.5. The endpoint tests make the divisor non-zero whenever a crossing is reported.
		/// </summary>
		public virtual AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
		{
			double angle1 = Math.Abs(angle11 - angle12);
			double angle2 = Math.Abs(angle21 - angle22);
			double angle180 = 360 - angle1;
			double angle1801 = 360 - angle2;
			angle1 = Math.Min(angle1, angle180);
			angle2 = Math.Min(angle2, angle1801);
			if((angle1 >= this.Angle && angle2 < this.Angle) || (angle1 <= this.Angle && angle2 > this.Angle))
			{
				return new AspectDelta(true, ((Math.Abs(this.Angle - angle1)/Math.Abs(angle1-angle2))));
			}

			return aspectDelta;
		}

		/// <summary>
		/// Same interpolation for one fixed longitude against two positions of the other body.
		/// </summary>
		public virtual AspectDelta IsAspectingExactly(double angle1, double angle21, double angle22)
		{
			double angle2 = Math.Abs(angle1 - angle21);
			double angle3 = Math.Abs(angle1 - angle22);
			double angle180 = 360 - angle2;
			double angle1801 = 360 - angle3;
			angle2 = Math.Min(angle2, angle180);
			angle3 = Math.Min(angle3, angle1801);
			if ((angle2 >= this.Angle && angle3 < this.Angle) || (angle2 <= this.Angle && angle3 > this.Angle))
			{
				return new AspectDelta(true, ((Math.Abs(this.Angle - angle2) / Math.Abs(angle2 - angle3))));
			}

			return aspectDelta;
		}

		protected static AspectDeltaOrb aspectDeltaOrb = new AspectDeltaOrb(false);
		protected static AspectDelta aspectDelta = new AspectDelta(false, 0d);

		/// <summary>
		/// Walks consecutive ephemeris rows. On each step it looks for the moment the separation
		/// crosses the lower or upper orb bound. The interpolated fraction is scaled by 1440
		/// minutes, so rows are taken to be one day apart, and the sign follows the direction of
		/// the dates. The first crossing creates the result and later ones overwrite Date2. An
		/// empty or single-row list returns the shared "not found" value.
		/// </summary>
		public virtual AspectDeltaOrb IsAspectingByOrb(IEnumerable<Ephemerides> list, SkyInstance inst1, SkyInstance inst2)
		{
			AspectDeltaOrb asp = aspectDeltaOrb;
			Ephemerides item1 = list.FirstOrDefault();

			int count = 0;
			var rr = list.Skip(1);
			foreach (var item in rr)
			{
				count++;

				float val11 = inst1.PropertyFunc(item1);
				float val12 = inst2.PropertyFunc(item1);
				float val21 = inst1.PropertyFunc(item);
				float val22 = inst2.PropertyFunc(item);

				float anglee = Math.Abs(val11 - val12);
				float anglee2 = Math.Abs(val21 - val22);
				float angleLess1 = 360 - anglee;
				float angleLess2 = 360 - anglee2;
				anglee = Math.Min(anglee, angleLess1);
				anglee2 = Math.Min(anglee2, angleLess2);
				double angleDeltaOrb = GetAnglePlus(inst1.PlanetEnum, inst2.PlanetEnum);

				double angleOrbMinus = GetAngleMinus(inst1.PlanetEnum, inst2.PlanetEnum);
				if ((anglee > angleOrbMinus && anglee2 <= angleOrbMinus) || (anglee <= angleOrbMinus && anglee2 > angleOrbMinus))
				{
					double deltOrb = (Math.Abs(angleOrbMinus - anglee) / Math.Abs(anglee - anglee2));
					DateTime planetDate = item1.DateId < item.DateId ? item1.DateId.AddMinutes(1440 * deltOrb) : item1.DateId.AddMinutes(-1440 * deltOrb);
					if (asp.IsOk)
					{
						asp.Date2 = planetDate;
					}
					else
					{
						asp = new AspectDeltaOrb(planetDate);
					}
				}

				if ((anglee > angleDeltaOrb && anglee2 <= angleDeltaOrb) || (anglee <= angleDeltaOrb && anglee2 > angleDeltaOrb))
				{
					double deltOrb = (Math.Abs(angleDeltaOrb - anglee) / Math.Abs(anglee - anglee2));
					DateTime planetDate = item1.DateId < item.DateId ? item1.DateId.AddMinutes(1440 * deltOrb) : item1.DateId.AddMinutes(-1440 * deltOrb);
					if (asp.IsOk)
					{
						asp.Date2 = planetDate;
					}
					else
					{
						asp = new AspectDeltaOrb(planetDate);
					}
				}

				// Stop once a crossing is known and at least two steps have been examined. A
				// crossing found only on the first step keeps the scan going so a second one can
				// fill Date2.
				if (asp.IsOk && count > 1)
				{
					break;
				}
				item1 = item;
			}

			return asp;
		}

		/// <summary>
		/// Same scan against a fixed longitude, using the second orb set.
		/// </summary>
		public virtual AspectDeltaOrb IsAspectingByOrb2(IEnumerable<Ephemerides> list, SkyInstance inst, Planet pl, float value)
		{
			AspectDeltaOrb asp = aspectDeltaOrb;
			Ephemerides item1 = list.FirstOrDefault();

			int count = 0;
			var rr = list.Skip(1);
			foreach (var item in rr)
			{
				count++;

				float val11 = inst.PropertyFunc(item1);
				float val21 = inst.PropertyFunc(item);

				float anglee = Math.Abs(value - val11);
				float anglee2 = Math.Abs(value - val21); 
				float angleLess1 = 360 - anglee;
				float angleLess2 = 360 - anglee2;
				anglee = Math.Min(anglee, angleLess1);
				anglee2 = Math.Min(anglee2, angleLess2);
				double angleDeltaOrb = GetAnglePlus2(inst.PlanetEnum, pl);

				double angleOrbMinus = GetAngleMinus2(inst.PlanetEnum, pl);
				if ((anglee > angleOrbMinus && anglee2 <= angleOrbMinus) || (anglee <= angleOrbMinus && anglee2 > angleOrbMinus))
				{
					double deltOrb = (Math.Abs(angleOrbMinus - anglee) / Math.Abs(anglee - anglee2));
					DateTime planetDate = item1.DateId < item.DateId ? item1.DateId.AddMinutes(1440 * deltOrb) : item1.DateId.AddMinutes(-1440 * deltOrb);
					if (asp.IsOk)
					{
						asp.Date2 = planetDate;
					}
					else
					{
						asp = new AspectDeltaOrb(planetDate);
					}
				}

				if ((anglee > angleDeltaOrb && anglee2 <= angleDeltaOrb) || (anglee <= angleDeltaOrb && anglee2 > angleDeltaOrb))
				{
					double deltOrb = (Math.Abs(angleDeltaOrb - anglee) / Math.Abs(anglee - anglee2));
					DateTime planetDate = item1.DateId < item.DateId ? item1.DateId.AddMinutes(1440 * deltOrb) : item1.DateId.AddMinutes(-1440 * deltOrb);
					if (asp.IsOk)
					{
						asp.Date2 = planetDate;
					}
					else
					{
						asp = new AspectDeltaOrb(planetDate);
					}
				}

				if (asp.IsOk && count > 1)
				{
					break;
				}
				item1 = item;
			}

			return asp;
		}

		/// <summary>
		/// Draws the line between the two points on the wheel and records its end points in
		/// aspInfo. Longitudes are rotated by asc first, so the ascendant lies at angle 0.
		/// </summary>
		public virtual void DrawAspect(Canvas canvas, AspectInfo aspInfo, double asc, float centerX, float centerY, float aspectRadius, bool dash = false)
		{
			double value11 = aspInfo.ValueInstance1 - asc;

			double value21;
			// When the "dangerous" flag for the current mode is set, the second end is pinned to
			// angle 0, the ascendant position after rotation.
			if (StaticAstroData.ZodStartFrom > 0)
			{
				if (StaticAstroData.ZodStartFrom < 13)
				{
					value21 = aspInfo.ValueInstance2 - asc;
				}
				else
				{
					if (aspInfo.IsHouseDangerous)
					{
						value21 = 0;
					}
					else
					{
						value21 = aspInfo.ValueInstance2 - asc;
					}
				}
			}
			else
			{
				if (aspInfo.IsAscDangerous)
				{
					value21 = 0;
				}
				else
				{
					value21 = aspInfo.ValueInstance2 - asc;
				}
			}
		
			// ZodiacCircleView.zm multiplies both the angle and the radius.
			double angleRad2 = value11 * toPi * ZodiacCircleView.zm;
			double angleRad1 = value21 * toPi * ZodiacCircleView.zm;

			double val1 = Math.Cos(angleRad2);
			double val2 = Math.Sin(angleRad2);
			float stX1 = (centerX + ZodiacCircleView.zm * aspectRadius * (float)val1);
			float stY1 = (centerY + ZodiacCircleView.zm * aspectRadius * (float)val2);

			double val11 = Math.Cos(angleRad1);
			double val21 = Math.Sin(angleRad1); 
			float enX1 = (centerX + ZodiacCircleView.zm * aspectRadius * (float)val11);
			float enY1 = (centerY + ZodiacCircleView.zm * aspectRadius * (float)val21);

			// A thick line needs FatAspects above 1 and a result that passes IsPart with the
			// configured fraction.
			bool isFat = Aspect.FatAspects > 1 && aspInfo.AspectPart.IsPart(Aspect.fatAspValue);

			bool asD= (dash || (aspInfo.AspectPart.AspTime == AspectTime.WasBefore && Aspect.ShowAspects == 1));
			PaintInst.StrokeWidth = isFat ? 2 * StaticAstroData.Thickness : StaticAstroData.Thickness;
			// Dashing is applied only for this draw and removed afterwards, unless the aspect is
			// dashed permanently (active above 1). Otherwise the shared paint would stay dashed
			// for later draws.
			if (asD || active > 1)
			{
				if (active < 2)
				{
					this.PaintInst.SetPathEffect(dpef);
				}
				// Drawn as a Path, since DashPathEffect is applied to the path's stroke.
				Path tpath = new Path();
				tpath.MoveTo(stX1, stY1);
				tpath.LineTo(enX1, enY1);
				canvas.DrawPath(tpath, PaintInst);
				if (active < 2)
				{
					this.PaintInst.SetPathEffect(null);
				}
			}
			else
			{
				canvas.DrawLine(stX1, stY1, enX1, enY1, PaintInst);
			}

			// The icon is centred on the midpoint of the line. Conjunction and opposition never
			// get one.
			if (this.ResourceId > 0 && this.Type != AspectType.Asp0 && this.Type != AspectType.Asp180)
			{
				int sz = StaticAstroData.Size / 2;
				float sz2 = (float)sz / 2;
				// The scaled copy is created and disposed on every draw. The unscaled source stays
				// cached by GetBitmap.
				var bm = Bitmap.CreateScaledBitmap(GetBitmap(), sz, sz, false);
				canvas.DrawBitmap(bm, (stX1 + enX1) / 2 - sz2, (stY1 + enY1) / 2 - sz2, null);
				bm.Dispose();
			}

			if (aspInfo != null)
			{
				aspInfo.X1 = stX1;
				aspInfo.Y1 = stY1;
				aspInfo.X2 = enX1;
				aspInfo.Y2 = enY1;
			}
		}

		private int curResId;
		private Bitmap bm; 
		/// <summary>
		/// Decodes the icon once and decodes it again only when ResourceId has changed, e.g. after
		/// IdColor picked another colour. The old bitmap is disposed first.
		/// </summary>
		public Bitmap GetBitmap()
		{
			if (bm == null || this.ResourceId != curResId)
			{
				curResId = this.ResourceId;
				if (bm != null)
				{
					bm.Dispose();
				}
				bm = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, ResourceId);
			}
			return bm;
		}

		private string orbisKey = "Orbis";
		private string orbisKey2 = "Orbis2";
		private string color = "Color";
	}
}
