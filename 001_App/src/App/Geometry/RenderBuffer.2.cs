namespace App.Geometry
{
	public abstract partial class RenderBuffer
	{
		/// <summary>
		/// Adds a vertex position only.
		/// </summary>
		public void AddVertex(double x, double y, double z)
		{
			this.Measure(x, y, z);
			this.AddVertex((float)x, (float)y, (float)z);
		}

		public void AddVertex(Vector3 position)
		{
			this.AddVertex(position.X, position.Y, position.Z);
		}

		/// <summary>
		/// Grows Dimensions to hold the vertex; the first vertex sets both corners.
		/// </summary>
		private void Measure(double x, double y, double z)
		{
			if (this.dimensions.BottomLeft == null)
			{
				this.dimensions.BottomLeft = new Vector3(x, y, z);
				this.dimensions.TopRight = new Vector3(x, y, z);
				return;
			}
			Vector3 min = this.dimensions.BottomLeft;
			Vector3 max = this.dimensions.TopRight;
			this.dimensions.BottomLeft = new Vector3(System.Math.Min(min.X, x), System.Math.Min(min.Y, y), System.Math.Min(min.Z, z));
			this.dimensions.TopRight = new Vector3(System.Math.Max(max.X, x), System.Math.Max(max.Y, y), System.Math.Max(max.Z, z));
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
