using App.Geometry;

namespace Animation
{
	/// <summary>
	/// The projection of a camera, between its near and far planes.
	/// </summary>
	public abstract class Lens
	{
		private float zNear;

		private float zFar;

		protected Lens(float ZNear, float ZFar)
		{
			this.zNear = ZNear;
			this.zFar = ZFar;
		}

		public float ZNear
		{
			get
			{
				return this.zNear;
			}
			set
			{
				this.zNear = value;
			}
		}

		public float ZFar
		{
			get
			{
				return this.zFar;
			}
			set
			{
				this.zFar = value;
			}
		}

		/// <summary>
		/// The projection matrix for a view of the given rectangle: a camera passes its viewport
		/// in pixels, and (-1, -1, 1, 1) is a square view.
		/// </summary>
		public abstract Matrix4 GetProjection(double left, double bottom, double right, double top);
	}
}
