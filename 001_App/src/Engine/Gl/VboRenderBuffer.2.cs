using OpenTK.Graphics.OpenGL;

namespace Engine.Gl
{
	partial class VboRenderBuffer
	{
		/// <summary>
		/// Draws count vertices, or the added indices, from the uploaded buffers.
		/// </summary>
		private void DrawBuffers(int count)
		{
			ClientArrays.DrawBuffers(this.glPrimitive, count, this.vertexBufferId, this.normalBufferId, this.texCoordBufferId, this.TexMapSizes, this.colorBufferId, this.indexBufferId, this.IndexCounter);
		}

		/// <summary>
		/// Compiles the arrays as they stand into a display list; later additions are not seen.
		/// </summary>
		private void BuildDisplayList()
		{
			this.DisplayList = GL.GenLists(1);
			GL.NewList(this.DisplayList, ListMode.Compile);
			ClientArrays.Draw(this.glPrimitive, this.VertexCount, this.Vertices, this.NormalIndex > 0 ? this.Normals : null, this.TexCoordIndex > 0 ? this.TexCoords : null, this.TexMapSizes, this.ColorIndex > 0 ? this.Colors : null, this.Indices, this.IndexCounter);
			GL.EndList();
		}

		private void DeleteDisplayList()
		{
			if (this.DisplayList > -1)
			{
				GL.DeleteLists(this.DisplayList, 1);
				this.DisplayList = -1;
			}
		}
	}
}
