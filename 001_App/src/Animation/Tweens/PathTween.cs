/*
 * Tweens a Path2 property, blending the two keys with weights that sum to one.
 */
using App.Geometry;

namespace Animation.Tweens
{
	public class PathTween : Tween
	{
		public PathTween(object Target, string Property, int Frames, double FramesPerSecond)
			: base(Target, Property, Frames, FramesPerSecond)
		{
		}

		protected override object Interpolate(object from, object to, double weight)
		{
			// Weight 0.25 scales from by 0.75 and to by 0.25.
			return (1d - weight) * (Path2)from + weight * (Path2)to;
		}
	}
}
