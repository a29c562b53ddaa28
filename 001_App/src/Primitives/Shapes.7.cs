/*
 * Sets up a frustum on QualityShape3D with a second width and height, optional caps and a quality
 * cap.
 */
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Frustum : QualityShape3D
		{
			public float Width2 {
				get {
					return width2;
				}
				// A changed value clears renderBuffer, while the Shape3D size setters call
				// InvalidateBuffer instead.
				set {
					if (value != width2) {
						renderBuffer = null;
					}
					width2 = value;
				}
			}
			
			public float Height2 {
				get {
					return height2;
				}
				set {
					if (value != height2) {
						renderBuffer = null;
					}
					height2 = value;
				}
			}
			
			bool endCap = true;
			
			bool startCap = true;
			
			float width2 = 1;
			
			float height2 = 1;
			
			// Create an instance
			public Frustum(ElementWrapper element) : base(1f, 1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Frustum(float Width = 1f, float Height = 1f, float Width2 = 1, float Height2 = 1, float Depth = 1f, bool StartCap = true, bool EndCap = true, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				endCap = EndCap;
				startCap = StartCap;
				this.width2 = Width2;
				this.height2 = Height2;
				// The cap is 30 × GlobalQuality, compared against the requested value.
				if (Quality > 30f * EngineBase.GlobalQuality) {
					this.Quality = (int)(30f * EngineBase.GlobalQuality);
				}
			}
		}
	}
}
