using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Cylinder
		public partial class Cylinder : QualityShape3D
		{
			// Whether the cylinder is capped at each end or is open on both ends
			private bool capped = true;
			
			// Create an instance
			public Cylinder(ElementWrapper element) : base(1f, 1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Cylinder(float Width = 1f, float Height = 1f, float Depth = 1f, bool Capped = true, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				capped = Capped;
				// Detail is capped at 30 × GlobalQuality, the same as the tube and frustum; at
				// GlobalQuality 1 a Quality of 40 is stored as 30.
				if (Quality > 30f * EngineBase.GlobalQuality) {
					this.Quality = (int)(30f * EngineBase.GlobalQuality);
				}
			}
		}
	}
}
