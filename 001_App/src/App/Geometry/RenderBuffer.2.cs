namespace App.Geometry
{
	public abstract partial class RenderBuffer
	{
		/// <summary>
		/// Adds a vertex position only.
		/// </summary>
		public void AddVertex(double x, double y, double z)
		{
			this.AddVertex((float)x, (float)y, (float)z);
		}

		public void AddVertex(Vector3 position)
		{
			this.AddVertex((float)position.X, (float)position.Y, (float)position.Z);
		}

		/// <summary>
		/// Adds a vertex with one texture coordinate and a normal.
		/// </summary>
		public void AddVertex(Vector3 position, double u, double v, Vector3 normal)
		{
			this.AddTexturedVertex(position, (float)u, (float)v, normal);
		}

		protected void AddTexturedVertex(Vector3 position, TexCoord texture, Vector3 normal)
		{
			this.AddTexturedVertex(position, (float)texture.U, (float)texture.V, normal);
		}

		protected void AddTexturedVertex(Vector3 position, float u, float v, Vector3 normal)
		{
			this.AddVertex(position);
			this.AddTexCoords(u, v);
			this.AddNormal((float)normal.X, (float)normal.Y, (float)normal.Z);
		}

		/// <summary>
		/// Draws this buffer, then every buffer chained after it.
		/// </summary>
		public void Draw()
		{
			this.Render();
			if (NextBuffer != null) NextBuffer.Draw();
		}
	}
}
