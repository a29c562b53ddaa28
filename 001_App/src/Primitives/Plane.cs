/*
 * Sets up a plane on QualityShape2D from a size and width/height step values; quality is fixed at
 * 3 and style at On, and every build goes through BuildSurface.
 */
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Rectangle
		public partial class Plane : QualityShape2D
		{
			private float widthStep;
			
			private float heightStep;
			
			
			// Create an instance
			public Plane(ElementWrapper element) : base(1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Plane(float Width, float Height, float WidthStep = 1f, float HeightStep = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null) : base(Width, Height, Coordinates, Texture, 3, Switch.On)
			{
				// The base constructor already stored Width and Height; these lines set the same
				// fields again.
				this.width = Width;
				this.height = Height;
				this.widthStep = WidthStep;
				this.heightStep = HeightStep;
			}
		}
	}
}
