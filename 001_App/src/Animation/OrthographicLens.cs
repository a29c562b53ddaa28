using App.Geometry;

namespace Animation
{
	/// <summary>
	/// A parallel projection of a Width by Height area centred on the view axis, whatever the
	/// size of the view.
	/// </summary>
	public class OrthographicLens : Lens
	{
		private float width;

		private float height;

		public OrthographicLens(float Width, float Height, float ZNear, float ZFar)
			: base(ZNear, ZFar)
		{
			this.width = Width;
			this.height = Height;
		}

		public float Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		public float Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		public override Matrix4 GetProjection(double left, double bottom, double right, double top)
		{
			return TransformBase.CreateOrtho(-this.width / 2f, this.width / 2f, -this.height / 2f, this.height / 2f, ZNear, ZFar);
		}
	}
}
