using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Sphere : QualityShape2D
		{
			// Create an instance
			public Sphere(ElementWrapper element) : base(1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Sphere(float Width = 1f, float Height = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Coordinates, Texture, Quality, Style)
			{
				// need to limit the quality since it'll get crazy
				if (Quality > 48f * EngineBase.GlobalQuality) {
					// Sphere detail is capped at 48 × GlobalQuality, higher than the 30 used by
					// the round 3D shapes; at GlobalQuality 0.5 the cap is 24.
					this.Quality = (int)(48f * EngineBase.GlobalQuality);
				}
			}
		}
	}
}
