/*
 * Builds a RenderBuffer from a reference, a primitive type and a count. One helper returns a
 * VboGeometry and the other an ArrayBufferGeometry.
 */
using App.Geometry;

namespace App.Rendering
{
    internal partial class GlEngine
    {
        private RenderBuffer CreateVboGeometry(object reference, PrimitiveType2 primitive, int count)
        {
            return new VboGeometry(reference, primitive, count);
        }

        private RenderBuffer CreateArrayGeometry(object reference, PrimitiveType2 primitive, int count)
        {
            return new ArrayBufferGeometry(reference, primitive, count);
        }
    }
}
