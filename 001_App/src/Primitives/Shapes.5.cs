/*
 * Sets up a ring on QualityShape2D with an inner-to-outer ratio, and scales quality by the global
 * factor.
 */
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Ring : QualityShape2D
		{
			double ringRatio = 0.3;
			
			
			// Create an instance
			public Ring(ElementWrapper element) : base(1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Ring(float Width = 1f, float Height = 1f, double RingRatio = 0.3, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Coordinates, Texture, Quality, Style)
			{
				ringRatio = RingRatio;
				// The quality is always scaled, not just capped; for example, Quality 3 with
				// GlobalQuality 0.5 gives (int)1.5 = 1.
				this.Quality = (int)(Quality * EngineBase.GlobalQuality);
			}
		}
	}
}
