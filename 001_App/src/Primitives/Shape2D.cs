using Engine.Resources;
using App.Geometry;


namespace Primitives
{
	// Creates 2 dimensional planar shapes
	public abstract class Shape2D : PrimitiveBase
	{
		/// <summary>
		/// The apparent width of the shape
		/// </summary>
		public float Width {
			get {
				return this.width;
			}
			set {
				// Shape2D drops renderBuffer directly rather than calling InvalidateBuffer, and
				// only when the value differs.
				if (value != width) {
					this.renderBuffer = null;
				}
				this.width = value;
			}
		}
		
		/// <summary>
		/// The apparent height of the shape
		/// </summary>
		public float Height {
			get {
				return this.height;
			}
			set {
				if (value != this.height) {
					this.renderBuffer = null;
				}
				this.height = value;
			}
		}
		
		protected float width = 1f;
		
		protected float height = 1f;
		
		protected Shape2D()
		{
		}
		
		protected Shape2D(float Width, float Height, CoordinatePrimitive2 CoordinatePrimitive = null, RenderMode Texture = null, Switch Style = Switch.On) : base(CoordinatePrimitive, Texture, Style)
		{
			// The fields are written directly, so construction clears nothing.
			this.width = Width;
			this.height = Height;
		}
	}
}
