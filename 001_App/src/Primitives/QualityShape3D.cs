/*
 * Base for 3D shapes with a level-of-detail count. Every build entry point, whatever the style,
 * forwards to the subclass's BuildSolid.
 */
using Engine.Resources;
using App.Geometry;

namespace Primitives
{
	public abstract partial class QualityShape3D : Shape3D
	{
		protected int quality = 3;
		
		// Builds the solid mesh
		abstract internal RenderBuffer BuildSolid();
		
		protected QualityShape3D(float Width = 1f, float Height = 1f, float Depth = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Style)
		{
			this.quality = Quality;
		}
		
		/// <summary>
		/// This overrides PrimitiveBase.BuildGeometry, so the style test there and its clearing of
		/// renderHandle do not run for these shapes.
		/// </summary>
		internal override RenderBuffer BuildGeometry()
		{
			return (this.BuildSolid());
		}
		
		internal override RenderBuffer BuildTriangles()
		{
			return (this.BuildSolid());
		}
		
		internal override RenderBuffer BuildLines()
		{
			return (this.BuildSolid());
		}
	}
}
