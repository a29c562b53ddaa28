/*
 * Sets up a torus on QualityShape3D with a tube-radius fraction and a second quality count, each
 * capped at 128 × GlobalQuality.
 */
using Engine.Resources;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Torus : QualityShape3D
		{
			private int quality2 = 5;
			
			private float tubeRadius = 0.2f;
			
			
			public Torus(ElementWrapper element) : base(1f, 1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}

			public int Quality2 {
				get {
					return quality2;
				}
				// A changed value clears renderBuffer; setting the same value leaves the built
				// buffer in place.
				set {
					if (quality2 != value) {
						renderBuffer = null;
					}
					quality2 = value;
				}
			}
			
			/// <summary>
			/// Both quality counts default to 12 here, not the base default of 3.
			/// </summary>
			public Torus(float Width = 1f, float Height = 1f, float Depth = 1f, float TubeRadiusPercentage = 0.2f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 12, int Quality2 = 12, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				// need to limit the quality since it'll get crazy
				if (Quality > 128f * EngineBase.GlobalQuality) {
					this.Quality = (int)(128f * EngineBase.GlobalQuality);
				}
				if (Quality2 > 128f * EngineBase.GlobalQuality) {
					// This assigns the parameter, which shadows the property, so the capped value
					// reaches the field on the next line.
					Quality2 = (int)(128f * EngineBase.GlobalQuality);
				}
				
				this.quality2 = Quality2;
				this.tubeRadius = TubeRadiusPercentage;
			}
		}
	}
}
