using Engine.Resources;
using App.Geometry;

namespace Primitives
{
	// Creates 3 dimensional extruded shapes
	public abstract class Shape3D : PrimitiveBase
	{
		/// <summary>
		/// The apparent width of the shape
		/// </summary>
		public float Width {
			get {
				return this.width;
			}
			set {
				// Only a real change invalidates the buffer, so setting the same size keeps the
				// built geometry.
				if (value != width) {
					this.InvalidateBuffer();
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
					this.InvalidateBuffer();
				}
				this.height = value;
			}
		}
		
		/// <summary>
		/// The apparent depth of the shape
		/// </summary>
		public float Depth {
			get {
				return this.depth;
			}
			set {
				if (value != depth) {
					this.InvalidateBuffer();
				}
				this.depth = value;
			}
		}
		
		// Width
		protected float width = 1f;
		
		// Height
		protected float height = 1f;
		
		// Depth
		protected float depth = 1f;
		
		protected Shape3D()
		{
		}
		
		protected Shape3D(float Width, float Height, float Depth, CoordinatePrimitive2 CoordinatePrimitive = null, RenderMode Texture = null, Switch Style = Switch.On) : base(CoordinatePrimitive, Texture, Style)
		{
			// The fields are written directly here, so construction triggers no invalidation.
			this.width = Width;
			this.height = Height;
			this.depth = Depth;
		}
	}
}
