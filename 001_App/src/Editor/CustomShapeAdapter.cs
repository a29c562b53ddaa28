/*
 * Internal subclass of Shapes.CustomShape that wraps a prebuilt buffer, passing a null texture and
 * Switch.On.
 */
using App.Geometry;
using Primitives;


namespace Editor
{
	internal class CustomShapeAdapter : Shapes.CustomShape
	{
		internal CustomShapeAdapter(RenderBuffer CustomRenderBuffer, CoordinatePrimitive2 CoordinatePrimitive) : base(CustomRenderBuffer, CoordinatePrimitive, (Primitives.RenderMode)null, Switch.On)
		{
		}
	}
}
