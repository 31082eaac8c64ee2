using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Graphics;
using Android.Graphics.Drawables;

// The copies of Aspect0, Aspect180 and AspectAntis that stood in Aspect.cs. The build leaves this
// file out: Aspect0.cs, Aspect180.cs and AspectAntis.cs hold the fuller classes that are built.
namespace AstrologicalChartsFree
{
	/// <summary>
	/// Conjunction: only an upper bound is checked, because the folded separation can never be
	/// below 0.
	/// </summary>
	public class Aspect0 : Aspect
	{
		public Aspect0(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null, string symvol = null)
			: base(type, resName, angle, maxOrbis, dict, symvol)
		{

		}

		/// <summary>
		/// The difference of two longitudes is folded into 0..180: 350 and 10 give 340, which folds
		/// to 20. The fold holds only while the raw difference is below 360, so longitudes are
		/// expected in 0..360.
		/// </summary>
		public override AspectingParts IsAspecting(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180); //0...180

			double anglePlus = GetAnglePlus(pl1, pl2);

			// The test is strict: a separation exactly equal to anglePlus is out of orb.
			bool aspecting = (angle < anglePlus );
			if (simpl)
			{
				// && binds tighter than ||, so this reads (aspecting && InZnak > 0) || InZnak > 1.
				// With InZnak above 1 the sign test runs even after the orb test failed. Its
				// result then replaces the orb result, so a pair out of orb can still be reported.
				if(aspecting && InZnak > 0 || InZnak > 1)
				{
					// The sign index is floor(longitude / 30): 29.5 gives 0 and 31 gives 1. The
					// difference does not wrap round the circle, so 355 and 5 give 11, not 1.
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					// Only the two allowed sign differences pass. Any other difference turns the
					// aspect off, even inside orb.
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
		/// This is the same test as IsAspecting, with the orb from GetAnglePlus2. Keep the two in
		/// step when changing either.
		/// </summary>
		public override AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180); //0...180

			double anglePlus = GetAnglePlus2(pl1, pl2);

			bool aspecting = (angle < anglePlus);
			if (simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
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
		/// This is the two-position test plus timing: the start and end longitudes of both bodies
		/// decide whether the exact angle was passed or is still ahead.
		/// </summary>
		public override AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180);

			double anglePlus = GetAnglePlus(pl1, pl2);

			bool aspecting = (angle < anglePlus);
			if (simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			AspectTime asTime = AspectTime.Unknown;

			if (aspecting)
			{
				// Start and end separations are folded like the current one, so all three compare
				// within 0..180.
				double angleS = Math.Abs(start1 - start2);
				double angle180S = 360 - angleS;
				angleS = Math.Min(angleS, angle180S);

				double angleE = Math.Abs(end1 - end2);
				double angle180E = 360 - angleE;
				angleE = Math.Min(angleE, angle180E);

				// WasBefore is set when this.Angle lies between the start separation and the
				// current one, so it was crossed since the start. A current separation exactly on
				// this.Angle counts as passed.
				if ((angleS < this.Angle && this.Angle <= angle) || (angleS > this.Angle && this.Angle >= angle))
				{
					asTime = AspectTime.WasBefore;
				}
				// WillBe is set when this.Angle lies between the current separation and the end
				// one. This test runs after the WasBefore test and overwrites it when both
				// brackets hold.
				if ((angleE <= this.Angle && this.Angle < angle) || (angleE >= this.Angle && this.Angle > angle))
				{
					asTime = AspectTime.WillBe;
				}

				// When neither bracket matched, the nearer of start and end to this.Angle decides.
				// With this.Angle 60, start 55, end 58 and current 57, the distances are 5 and 2,
				// so the result is WillBe. A tie gives WasBefore.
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

				// A ShowAspects of 2 hides passed aspects and 3 hides coming ones. A value of 1 or
				// below, or any other value, keeps both.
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
		/// This is the timed test with the orb from GetAnglePlus2 and is otherwise identical to the
		/// overload above.
		/// </summary>
		public override AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180);

			double anglePlus = GetAnglePlus2(pl1, pl2);

			bool aspecting = (angle < anglePlus);
			if (simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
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
		/// The separations of two pairs are folded to 0..180. The result is true only when
		/// this.Angle lies strictly between them. Its value is how far along from the first
		/// separation to the second this.Angle falls, |Angle − angle1| / |angle1 − angle2|,
		/// strictly between 0 and 1.
		/// </summary>
		public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
		{
			double angle1 = Math.Abs(angle11 - angle12);
			double angle2 = Math.Abs(angle21 - angle22);
			double angle180 = 360 - angle1;
			double angle1801 = 360 - angle2;
			angle1 = Math.Min(angle1, angle180);
			angle2 = Math.Min(angle2, angle1801);

			// The comparisons here are strict, unlike the base class. A pair that sits exactly on
			// 0° at either end is not reported.
			if (angle1 > this.Angle && angle2 < this.Angle || angle1 < this.Angle && angle2 > this.Angle)
			{
				// Both comparisons are strict, so angle1 never equals angle2 here and the divisor
				// is never zero.
				return new AspectDelta(true, ((Math.Abs(this.Angle - angle1) / Math.Abs(angle1 - angle2))));
			}

			return Aspect.aspectDelta;
		}

		/// <summary>
		/// One fixed longitude angle1 is tested against another body at two moments, angle21 and
		/// angle22. The crossing rule and the fraction are the same as in the four-argument
		/// overload.
		/// </summary>
		public override AspectDelta IsAspectingExactly(double angle1, double angle21, double angle22)
		{
			double angle2 = Math.Abs(angle1 - angle21);
			double angle3 = Math.Abs(angle1 - angle22);
			double angle180 = 360 - angle2;
			double angle1801 = 360 - angle3;
			angle2 = Math.Min(angle2, angle180);
			angle3 = Math.Min(angle3, angle1801);

			if ((angle2 > this.Angle && angle3 < this.Angle) || (angle2 < this.Angle && angle3 > this.Angle))
			{
				return new AspectDelta(true, ((Math.Abs(this.Angle - angle2) / Math.Abs(angle2 - angle3))));
			}

			return Aspect.aspectDelta;
		}
	}

	/// <summary>
	/// Opposition: the raw difference is used without folding. 180 is symmetric, so a gap of 185
	/// and one of 175 both test against 180 ± orb.
	/// </summary>
	public class Aspect180 : Aspect
	{
		public Aspect180(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null, string symvol = null)
			: base(type, resName, angle, maxOrbis, dict, symvol)
		{
		}

		/// <summary>
		/// The raw difference lies in 0..360 for longitudes in 0..360. The window runs from 180 −
		/// orb inclusive to 180 + orb exclusive: with an orb of 5, 175 passes and 185 does not.
		/// </summary>
		public override AspectingParts IsAspecting(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);

			double ang180 = 180;
			// Here the orb comes from GetDelta rather than GetAnglePlus, and it is applied on both
			// sides of 180.
			double deltOrb = GetDelta(pl1, pl2);

			bool aspecting = angle < ang180 + deltOrb && angle >= ang180 - deltOrb;
			if (this.simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			if (aspecting)
			{
				// The reported limit is 180 + orb, matching what the base class reports as
				// anglePlus.
				return new AspectingParts(aspecting, angle, ang180 + deltOrb, this, AspectTime.Unknown);
			}

			return Aspect.aspectPart;
		}

		/// <summary>
		/// This is the same test as IsAspecting, with the orb from GetDelta2.
		/// </summary>
		public override AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);

			double ang180 = 180;
			double deltOrb = GetDelta2(pl1, pl2);

			bool aspecting = angle < ang180 + deltOrb && angle >= ang180 - deltOrb;
			if (this.simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			if (aspecting)
			{
				return new AspectingParts(aspecting, angle, ang180 + deltOrb, this, AspectTime.Unknown);
			}

			return Aspect.aspectPart;
		}
		public override AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);

			double ang180 = 180;
			double deltOrb = GetDelta(pl1, pl2);

			bool aspecting = angle < ang180 + deltOrb && angle >= ang180 - deltOrb;
			if (simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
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
				return new AspectingParts(aspecting, angle, ang180 + deltOrb, this, asTime);
			}

			return Aspect.aspectPart;
		}

		/// <summary>
		/// This is the timed test with the orb from GetDelta2 and is otherwise identical to the
		/// overload above.
		/// </summary>
		public override AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double angle = Math.Abs(angle1 - angle2);

			double ang180 = 180;
			double deltOrb = GetDelta2(pl1, pl2);

			bool aspecting = angle < ang180 + deltOrb && angle >= ang180 - deltOrb;
			if (simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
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
				return new AspectingParts(aspecting, angle, ang180 + deltOrb, this, asTime);
			}

			return Aspect.aspectPart;
		}

		public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
		{
			double angle1 = Math.Abs(angle11 - angle12);
			double angle2 = Math.Abs(angle21 - angle22);
			double angle180 = 360 - angle1;
			double angle1801 = 360 - angle2;
			angle1 = Math.Min(angle1, angle180);
			angle2 = Math.Min(angle2, angle1801);

			if (angle1 > this.Angle && angle2 < this.Angle || angle1 < this.Angle && angle2 > this.Angle)
			{
				// As in Aspect0, both comparisons are strict, so the divisor is never zero.
				return new AspectDelta(true, ((Math.Abs(this.Angle - angle1) / Math.Abs(angle1 - angle2))));
			}

			return Aspect.aspectDelta;
		}

		public override AspectDelta IsAspectingExactly(double angle1, double angle21, double angle22)
		{
			double angle2 = Math.Abs(angle1 - angle21);
			double angle3 = Math.Abs(angle1 - angle22);
			double angle180 = 360 - angle2;
			double angle1801 = 360 - angle3;
			angle2 = Math.Min(angle2, angle180);
			angle3 = Math.Min(angle3, angle1801);

			if ((angle2 > this.Angle && angle3 < this.Angle) || (angle2 < this.Angle && angle3 > this.Angle))
			{
				return new AspectDelta(true, ((Math.Abs(this.Angle - angle2) / Math.Abs(angle2 - angle3))));
			}

			return Aspect.aspectDelta;
		}
	}

	/// <summary>
	/// Antiscia compare the first longitude with the mirror point of the second. The overloads
	/// without start and end positions never report an aspect, and exact and by-orb timing are
	/// never reported either.
	/// </summary>
	public class AspectAntis : Aspect
	{
		public AspectAntis(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null, string symvol = null)
			: base(type, resName, angle, maxOrbis, dict, symvol)
		{
		}

		public override AspectingParts IsAspecting(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			return Aspect.aspectPart;
		}

		public override AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			return Aspect.aspectPart;
		}

		public override AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			// Only angle2 is replaced by its AntisAngle before folding; angle1 stays as given.
			double angleA = SunUsing.AntisAngle(angle2);

			double angle = Math.Abs(angle1 - angleA);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180);

			double anglePlus = GetAnglePlus(pl1, pl2);
			double angleMinus = GetAngleMinus(pl1, pl2);

			// Unlike Aspect0, both bounds are tested: angleMinus is inclusive and anglePlus
			// exclusive.
			bool aspecting = angle < anglePlus && angle >= angleMinus;

			if (simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
				{
					// The sign check uses the unmirrored angle2, not its mirror point.
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			AspectTime asTime = AspectTime.Unknown;

			if (aspecting)
			{
				#region start end  line
				// Start and end positions are mirrored the same way, so past and coming are judged
				// against the mirror point.
				double startA = SunUsing.AntisAngle(start2);

				double angleS = Math.Abs(start1 - startA);
				double angle180S = 360 - angleS;
				angleS = Math.Min(angleS, angle180S);

				double endA = SunUsing.AntisAngle(end2);

				double angleE = Math.Abs(end1 - endA);
				double angle180E = 360 - angleE;
				angleE = Math.Min(angleE, angle180E);
				#endregion

				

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
				// The reported limit is anglePlus; angleMinus is not passed on.
				return new AspectingParts(aspecting, angle, anglePlus, this, asTime);
			}
			return Aspect.aspectPart;
		}

		/// <summary>
		/// This is the same as the overload above, with GetAnglePlus2 and GetAngleMinus2.
		/// </summary>
		public override AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double angleA = SunUsing.AntisAngle(angle2);

			double angle = Math.Abs(angle1 - angleA);
			double angle180 = 360 - angle;
			angle = Math.Min(angle, angle180);

			double anglePlus = GetAnglePlus2(pl1, pl2);
			double angleMinus = GetAngleMinus2(pl1, pl2);

			bool aspecting = angle < anglePlus && angle >= angleMinus;

			if (simpl)
			{
				if (aspecting && InZnak > 0 || InZnak > 1)
				{
					int znakDelt = (int)Math.Abs((Math.Floor(angle1 / 30) - Math.Floor(angle2 / 30)));

					aspecting = znakDelt == ZnakDelta || znakDelt == znakDelta2;
				}
			}

			AspectTime asTime = AspectTime.Unknown;

			if (aspecting)
			{
				#region start end  line
				double startA = SunUsing.AntisAngle(start2);

				double angleS = Math.Abs(start1 - startA);
				double angle180S = 360 - angleS;
				angleS = Math.Min(angleS, angle180S);

				double endA = SunUsing.AntisAngle(end2);

				double angleE = Math.Abs(end1 - endA);
				double angle180E = 360 - angleE;
				angleE = Math.Min(angleE, angle180E);
				#endregion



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

		public override AspectDeltaOrb IsAspectingByOrb(IEnumerable<Ephemerides> list, SkyInstance inst1, SkyInstance inst2)
		{
			return Aspect.aspectDeltaOrb;
		}

		public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
		{
			return Aspect.aspectDelta;
		}

		public override AspectDelta IsAspectingExactly(double angle1, double angle21, double angle22)
		{
			return Aspect.aspectDelta;
		}

		/// <summary>
		/// The line ends at the mirror point of the second body. No icon or thick stroke is drawn,
		/// and aspInfo end points are not updated.
		/// </summary>
		public override void DrawAspect(Android.Graphics.Canvas canvas, AspectInfo aspInfo, double asc, float centerX, float centerY, float aspectRadius, bool dash = false)
		{
			double value1 = aspInfo.ValueInstance1 - asc;
			// The second end uses the AntisAngle of ValueInstance2, not the body's own position.
			// Both ends are taken relative to asc.
			double value2 = SunUsing.AntisAngle(aspInfo.ValueInstance2) - asc;
			// angleRad2 comes from the first body and becomes the start point. angleRad1 comes
			// from the mirror point and becomes the end point.
			double angleRad2 = value1 * toPi * ZodiacCircleView.zm;
			double angleRad1 = value2 * toPi * ZodiacCircleView.zm;

			double val1 = Math.Cos(angleRad2);
			double val2 = Math.Sin(angleRad2);
			float stX1 = (centerX + ZodiacCircleView.zm * aspectRadius * (float)val1);
			float stY1 = (centerY + ZodiacCircleView.zm * aspectRadius * (float)val2);

			double val11 = Math.Cos(angleRad1);
			double val21 = Math.Sin(angleRad1);
			float enX1 = (centerX + ZodiacCircleView.zm * aspectRadius * (float)val11);
			float enY1 = (centerY + ZodiacCircleView.zm * aspectRadius * (float)val21);

			// The permanent dash is removed after drawing, so afterwards the paint is left
			// undashed even for a dashed aspect.
			if (active > 1)
			{
				this.PaintInst.SetPathEffect(dpef);
				Path tpath = new Path();
				tpath.MoveTo(stX1, stY1);
				tpath.LineTo(enX1, enY1);
				canvas.DrawPath(tpath, PaintInst);
				this.PaintInst.SetPathEffect(null);
			}
			else
			{
				// This branch leaves the path effect of PaintInst as it already is.
				canvas.DrawLine(stX1, stY1, enX1, enY1, PaintInst);
			}
		}
	}
}
