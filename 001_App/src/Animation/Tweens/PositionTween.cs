using App.Geometry;

namespace Animation.Tweens
{
	/// <summary>
	/// Moves a Trajectory: position, target and up each run in a straight line.
	/// </summary>
	public class PositionTween : Tween
	{
		public PositionTween(object Target, string Property, int Frames, double FramesPerSecond)
			: base(Target, Property, Frames, FramesPerSecond)
		{
		}

		protected override object Interpolate(object from, object to, double weight)
		{
			Trajectory a = (Trajectory)from;
			Trajectory b = (Trajectory)to;
			return new Trajectory(VectorTween.Lerp(a.Position, b.Position, weight), VectorTween.Lerp(a.Target, b.Target, weight), VectorTween.Lerp(a.Normal, b.Normal, weight));
		}
	}
}
