/*
 * Sets up a dome on QualityShape3D by storing a radial fraction and capping the requested quality,
 * so every build goes through the BuildSolid path.
 */
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Dome : QualityShape3D
		{
			private float radialPercentage = 0.3f;
			
			// Create an instance
			public Dome(ElementWrapper element) : base(1f, 1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Dome(float Width = 1f, float Height = 1f, float Depth = 1f, float RadialPercentage = 0.3f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				radialPercentage = RadialPercentage;
				// The cap is 30 × GlobalQuality; for example, with GlobalQuality 0.5 a Quality of
				// 20 exceeds 15 and becomes 15.
				if (Quality > 30f * EngineBase.GlobalQuality) {
					this.Quality = (int)(30f * EngineBase.GlobalQuality);
				}
			}
		}
	}
}
