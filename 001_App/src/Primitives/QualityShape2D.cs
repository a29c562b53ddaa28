using Engine.Resources;
using Editor;
using App.Geometry;

namespace Primitives
{
	// Holds a base polygon to enable instant creation of various configurations
	public abstract partial class QualityShape2D : Shape2D
	{
		/// <summary>
		/// The level of detail.
		/// </summary>
		internal int quality = 3;
		
		/// <summary>
		/// Quality is stored as given here; any GlobalQuality cap is applied by the subclasses.
		/// </summary>
		protected QualityShape2D(float Width = 1f, float Height = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Coordinates, Texture, Style)
		{
			this.quality = Quality;
		}
		
		// Returns a new plane buffer
		abstract internal RenderBuffer BuildSurface();
		
		/// <summary>
		/// All three build paths return BuildSurface, so the style does not choose between lines
		/// and triangles at this level.
		/// </summary>
		internal override RenderBuffer BuildGeometry()
		{
			return (this.BuildSurface());
		}
		
		internal override RenderBuffer BuildTriangles()
		{
			return (this.BuildSurface());
		}
		
		internal override RenderBuffer BuildLines()
		{
			return (this.BuildSurface());
		}
	}
}
