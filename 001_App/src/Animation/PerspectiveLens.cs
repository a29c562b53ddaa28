using App.Geometry;

namespace Animation
{
	public class PerspectiveLens : Lens
	{
		private float fieldOfView;

		private float aspect;

		/// <summary>
		/// FieldOfView is the vertical angle in degrees. An Aspect of 0 or less takes the aspect
		/// ratio of the view.
		/// </summary>
		public PerspectiveLens(float FieldOfView, float Aspect, float ZNear, float ZFar)
			: base(ZNear, ZFar)
		{
			this.fieldOfView = FieldOfView;
			this.aspect = Aspect;
		}

		public float FieldOfView
		{
			get
			{
				return this.fieldOfView;
			}
			set
			{
				this.fieldOfView = value;
			}
		}

		public float Aspect
		{
			get
			{
				return this.aspect;
			}
			set
			{
				this.aspect = value;
			}
		}

		public override Matrix4 GetProjection(double left, double bottom, double right, double top)
		{
			float ratio = this.aspect > 0f ? this.aspect : (float)((right - left) / (top - bottom));
			return SharedResources.Scene.Perspective(this.fieldOfView, ratio, ZNear, ZFar);
		}
	}
}
