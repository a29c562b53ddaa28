/*
 * Angle-conversion constants plus static helpers that wrap a value into the unit range and snap
 * values to multiples of a step. The SnapToStep overloads that take a soft flag, in double and
 * float, round to the nearest multiple. In soft mode they move a value only when it lies within a
 * quarter step of a multiple. SnapToCandidates builds on the double overload and lets nearby
 * candidate values override the grid result.
 */
using System;

namespace App.Geometry
{

	class MathHelpers
	{
		public const double QuarterPi = Math.PI / 4.0;
		public const double HalfPi = Math.PI / 2.0;
		public const double Pi = Math.PI;
		public const double DegreeToRadian = Math.PI / 180.0;
		public const float DegreeToRadianSingle = (float)MathHelpers.DegreeToRadian;
		public const double RadianToDegree = 180.0 / Math.PI;
		public const float RadianToDegreeSingle = (float)MathHelpers.RadianToDegree;
		public static Vector3 UnitX = new Vector3(1.0, 0.0, 0.0);
		public static Vector3 UnitY = new Vector3(0.0, 1.0, 0.0);
		public static Vector3 UnitZ = new Vector3(0.0, 0.0, 1.0);
		public static double ToDegrees(double radians ) { return radians * MathHelpers.RadianToDegree; }
		public static float ToDegrees(float radians ) { return radians * MathHelpers.RadianToDegreeSingle; }
		public static float DegreesToRadians(float degrees ) { return degrees * MathHelpers.DegreeToRadianSingle; }
		/// <summary>
		/// Shifts by one at most once, so -0.25 gives 0.75 and 1.5 gives 0.5, but -1.5 gives -0.5.
		/// </summary>
		public static float WrapToUnit(float value ) {
			if (value >= 0.0F & value <= 1.0F) return value;
			if (value < 0.0F) return 1.0F + value;
			if (value > 1.0F) return value - 1.0F;
			return value;
		} 
		public static double SnapToStep(double value , double step, bool soft) { return MathHelpers.SnapToStep(value, step, soft, (double[]) null); }
		public static double SnapToStep(double value , double step, bool soft, double[] candidates)
		{
			double ratio = value / step;
			// Soft mode leaves the middle half of each step untouched: with step 1, 2.6 stays 2.6,
			// 2.9 becomes 3, and 2.1 becomes 2.
			if (soft) {
				double whole = Math.Floor(ratio);
				double fraction = ratio - whole;
				if (fraction < 0.25) return whole * step;
				if (fraction > 0.75) return (whole + 1) * step;
				return value;
			}
			else return (double)Math.Round(ratio) * step;
		}
		public static float SnapToStep(float value , float step, bool soft, float[] candidates)
		{
			float ratio = value / step;
			if (soft) {
				float whole = (float) Math.Floor((double) ratio);
				float fraction = ratio - whole;
				if (fraction < 0.25F) return whole * step;
				if (fraction > 0.75F) return (whole + 1.0F) * step;
				return value;
			}
			else return (float)Math.Round((double)ratio) * step;
		}
		/// <summary>
		/// Snaps both edges of the span from value-lowOffset to value+highOffset and keeps the
		/// closer one, shifted back. With value 5, offsets 1.2 and 0.3, step 1, hard: the low edge
		/// 3.8 snaps to 4 (distance 0.2), beating 0.3 for the high edge, so the result is 5.2.
		/// </summary>
		public static double SnapToCandidates(double value , double lowOffset, double highOffset, double step, bool soft, double[] candidates)
		{
			double result = value;
			double lowSnap = MathHelpers.SnapToStep(value - lowOffset, step, soft, (double[]) null);
			double highSnap = MathHelpers.SnapToStep(value + highOffset, step, soft, (double[]) null);
			double halfStep = step / 2.0;
			double lowDistance = Math.Abs(value - lowOffset - lowSnap);
			double highDistance = Math.Abs(value + highOffset - highSnap);
			double gridSnap = 0;
			double gridDistance = 0;
			if (highDistance < lowDistance) {
				gridSnap = highSnap - highOffset;
				gridDistance = highDistance;
			}
			else {
				gridSnap = lowSnap + lowOffset;
				gridDistance = lowDistance;
			}
			// The grid snap stands unless a candidate within half a step is nearer. Candidates must
			// be non-null, or the loop throws.
			result = gridSnap;
			foreach (double candidate in candidates) {
				double distance = Math.Abs(candidate - value);
				if (distance < halfStep) {
					// Each candidate is tested against the grid distance, not the best candidate
					// so far, so the last qualifying candidate wins.
					if (gridDistance != 0) {
						if (distance < gridDistance) 
							result = candidate;
					} else {
						result = candidate;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Unlike the other overloads, hard mode here snaps the middle band to the half step: with
		/// step 1, 2.3 gives 2.5.
		/// </summary>
		public static float SnapToStep(float value , float step, bool soft)
		{
			float whole = (float) Math.Floor((double) (value / step));
			float fraction = value / step - whole;
			if (fraction < 0.25F) return whole * step;
			if (fraction > 0.75F) return (whole + 1.0F) * step;
			if (soft) return value;
			return (whole + 0.5F) * step;
		}
	}
}
