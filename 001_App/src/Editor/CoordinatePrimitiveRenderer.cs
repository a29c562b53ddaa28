/*
 * Presents a coordinate primitive as a custom shape drawn into the given buffer, with no render
 * mode and switched on.
 */
namespace Editor {
    internal class CoordinatePrimitiveRenderer : Primitives.Shapes.CustomShape {
        internal CoordinatePrimitiveRenderer(App.Geometry.RenderBuffer CustomRenderBuffer, App.Geometry.CoordinatePrimitive2 CoordinatePrimitive)
            : base(CustomRenderBuffer, CoordinatePrimitive, (Primitives.RenderMode)null, Primitives.Switch.On)
        {
        }
    }
}
