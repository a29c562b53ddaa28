/*
 * Gives the Tween base a straight weighted blend between two Angles2 keys; the base picks the keys
 * and the weight each frame.
 */
using App.Geometry;

namespace Animation.Tweens
{
	/// <summary>
	/// Turns Angles2 angle by angle.
	/// </summary>
	public class AngleTween : Tween
	{
		public AngleTween(object Target, string Property, int Frames, double FramesPerSecond)
			: base(Target, Property, Frames, FramesPerSecond)
		{
		}

		protected override object Interpolate(object from, object to, double weight)
		{
			// At weight 0.25 the result is three quarters of from plus a quarter of to.
			return (1d - weight) * (Angles2)from + weight * (Angles2)to;
		}
	}
}
