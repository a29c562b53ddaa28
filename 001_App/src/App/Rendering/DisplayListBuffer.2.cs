/*
 * Draws the buffer from client-side arrays with its stored primitive type. Each optional normal,
 * texcoord and colour array is passed as null unless its index field is positive.
 */
namespace App.Rendering
{
    internal partial class DisplayListBuffer
    {
        /// <summary>
        /// Draws the arrays straight from client memory.
        /// </summary>
        private void RenderGL2DArrayBuffer()
        {
            Engine.Gl.ClientArrays.Draw(this._BuffType, this.VertexCount, this.Vertices, this.NormalIndex > 0 ? this.Normals : null, this.TexCoordIndex > 0 ? this.TexCoords : null, this.TexMapSizes, this.ColorIndex > 0 ? this.Colors : null, this.Indices, this.IndexCounter);
        }
    }
}
