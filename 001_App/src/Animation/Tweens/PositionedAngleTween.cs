using App.Geometry;

namespace Animation.Tweens
{
	/// <summary>
	/// Moves and turns a Pose; the result keeps the rotation order of the first key.
	/// </summary>
	public class PositionedAngleTween : Tween
	{
		public PositionedAngleTween(object Target, string Property, int Frames, double FramesPerSecond)
			: base(Target, Property, Frames, FramesPerSecond)
		{
		}

		protected override object Interpolate(object from, object to, double weight)
		{
			Pose a = (Pose)from;
			Pose b = (Pose)to;
			Pose pose = new Pose(VectorTween.Lerp(a.Position, b.Position, weight), (1d - weight) * a.Angles + weight * b.Angles);
			pose.RotateFirst = a.RotateFirst;
			return pose;
		}
	}
}
