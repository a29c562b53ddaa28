using App.Geometry;

namespace Animation.Tweens
{
	public class VectorTween : Tween
	{
		public VectorTween(object Target, string Property, int Frames, double FramesPerSecond)
			: base(Target, Property, Frames, FramesPerSecond)
		{
		}

		protected override object Interpolate(object from, object to, double weight)
		{
			return Lerp((Vector3)from, (Vector3)to, weight);
		}

		/// <summary>
		/// The point weight of the way from a to b.
		/// </summary>
		internal static Vector3 Lerp(Vector3 a, Vector3 b, double weight)
		{
			return (1d - weight) * a + weight * b;
		}
	}
}
