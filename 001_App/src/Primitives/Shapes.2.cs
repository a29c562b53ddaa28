/*
 * Sets up a tube on QualityShape3D with three part flags, start cap, body and end cap, and caps
 * the requested quality.
 */
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Tube : QualityShape3D
		{
			private bool endCap = true;
			
			private bool body = true;
			
			private bool startCap = true;
			
			
			// Create an instance
			public Tube(ElementWrapper element) : base(1f, 1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Tube(float Width = 1f, float Height = 1f, float Depth = 1f, bool StartCap = true, bool Body = true, bool EndCap = true, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				// All three flags default to true.
				endCap = EndCap;
				startCap = StartCap;
				body = Body;
				// The limit is 30 × GlobalQuality, compared against the requested value.
				if (Quality > 30f * EngineBase.GlobalQuality) {
					this.Quality = (int)(30f * EngineBase.GlobalQuality);
				}
			}
		}
	}
}
