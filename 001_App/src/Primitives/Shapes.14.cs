/*
 * A shape whose geometry is a RenderBuffer handed in by the caller; both build methods return that
 * stored buffer instead of generating any.
 */
using Engine.Resources;
using App.Geometry;


namespace Primitives
{
	public partial class Shapes
	{
		public class CustomShape : PrimitiveBase
		{
			
			/// <summary>
			/// This constructor leaves renderBuffer null, so builds return null until it is set.
			/// </summary>
			protected CustomShape()
			{
			}
			
			public CustomShape(RenderBuffer CustomRenderBuffer, CoordinatePrimitive2 CoordinatePrimitive = null, RenderMode Texture = null, Switch Style = Switch.On) : base(CoordinatePrimitive, Texture, Style)
			{
				renderBuffer = CustomRenderBuffer;
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				return renderBuffer;
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildLines()
			{
				return renderBuffer;
			}
		}
	}
}
