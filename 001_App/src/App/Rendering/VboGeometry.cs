namespace App.Rendering
{
    internal partial class VboGeometry
    {
        /// <summary>
        /// Draws count vertices, or the added indices, from the uploaded buffers.
        /// </summary>
        private void DrawBuffers(int count)
        {
            Engine.Gl.ClientArrays.DrawBuffers(this.primitiveType, count, this.vertexBuffer, this.normalBuffer, this.texCoordBuffer, this.TexMapSizes, this.colorBuffer, this.indexBuffer, this.IndexCounter);
        }

        /// <summary>
        /// Draws the arrays straight from client memory, without buffer objects.
        /// </summary>
        private void DrawDirect()
        {
            Engine.Gl.ClientArrays.Draw(this.primitiveType, this.VertexCount, this.Vertices, this.NormalIndex > 0 ? this.Normals : null, this.TexCoordIndex > 0 ? this.TexCoords : null, this.TexMapSizes, this.ColorIndex > 0 ? this.Colors : null, this.Indices, this.IndexCounter);
        }
    }
}
