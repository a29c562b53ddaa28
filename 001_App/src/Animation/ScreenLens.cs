using App.Geometry;

namespace Animation
{
	/// <summary>
	/// The 2D camera of an overlay: one unit is one pixel of the view, with the origin at its
	/// bottom left corner.
	/// </summary>
	public class ScreenLens : Lens
	{
		public ScreenLens(float ZNear, float ZFar)
			: base(ZNear, ZFar)
		{
		}

		public override Matrix4 GetProjection(double left, double bottom, double right, double top)
		{
			return TransformBase.CreateOrtho((float)left, (float)right, (float)bottom, (float)top, ZNear, ZFar);
		}
	}
}
