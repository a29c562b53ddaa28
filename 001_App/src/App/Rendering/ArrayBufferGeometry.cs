/*
 * Draws the geometry from client-side arrays. Normals, texture coordinates and colours are passed
 * only when their index fields are positive; otherwise null is passed.
 */
namespace App.Rendering
{
    internal partial class ArrayBufferGeometry
    {
        /// <summary>
        /// Draws the arrays straight from client memory.
        /// </summary>
        private void DrawArrays()
        {
            Engine.Gl.ClientArrays.Draw(this.primitiveType, this.VertexCount, this.Vertices, this.NormalIndex > 0 ? this.Normals : null, this.TexCoordIndex > 0 ? this.TexCoords : null, this.TexMapSizes, this.ColorIndex > 0 ? this.Colors : null, this.Indices, this.IndexCounter);
        }
    }
}
