using System;

namespace App.Geometry
{
	/// <summary>
	/// Manages a simple set of vertices
	/// </summary>
	abstract class BufferedRenderBuffer:RenderBuffer
	{
		/// <summary>
		/// Verices
		/// </summary>
		protected float[] Vertices = null;
		protected int ColorIndex = 0;
		/// <summary>
		/// Colors
		/// </summary>
		protected float[] Colors = null;
		protected int VertexIndex = 0;
		/// <summary>
		/// Normals
		/// </summary>
		protected float[] Normals = null;
		protected int NormalIndex = 0;
		/// <summary>
		/// Texture Coordinates
		/// </summary>
		protected float[] TexCoords = null;
		/// <summary>
		/// Texture Sizes (one for each Tex Map)
		/// </summary>
		protected int[] TexMapSizes = null;
		/// <summary>
		/// Tex Coordinate Offsets
		/// </summary>
		protected int[] TexMapOffsets = null;
		/// <summary>
		/// The Size of Each Texture Coordinates (sum of Tex Sizes)
		/// </summary>
		protected int TexCoordComponents = 0;
		protected int TexCoordIndex = 0;
		/// <summary>
		/// Indices
		/// </summary>
		protected int IndexCounter = 0;
		protected int[] Indices = null;
		protected int VertexCount = 0;
		/// <summary>
		/// Color Array Length
		/// </summary>
		private int colorArrayLength = 0;
		/// <summary>
		/// Vertex Array Length
		/// </summary>
		private int vertexArrayLength = 0;
		/// <summary>
		/// Texture Coordinate Array Length
		/// </summary>
		private int texCoordArrayLength = 0;

		public override int GetVertexCount()
		{
			// The vertices added so far, then the counts of every buffer chained through NextBuffer.
			int total = VertexCount;
			if (NextBuffer != null) total += NextBuffer.GetVertexCount();
			return total;
		}

		/// <summary>
		/// Modifies a render buffer to have multiple Texture Coordinates. Do this before any other activity.
		/// </summary>
		public BufferedRenderBuffer(object Reference, PrimitiveType2 Primitive, int Count, int TexMaps = 1, params int[] TexMapSize)
			: base(Reference, Primitive, Count)
		{
			// A single texture map given no sizes defaults to two components per coordinate.
			if (TexMaps == 1 && TexMapSize.Length == 0)
				TexMapSize = new int[] { 2 };
			// There must be exactly one size per texture map, or construction fails before any
			// array is allocated.
			if (TexMapSize.Length != TexMaps)
				throw new Exception("Invalid Texture Map Settings. " + TexMaps + " required, but " + TexMapSize.Length + " provided");

			TexCoordComponents = 0;
			TexMapOffsets = new int[TexMaps];
			// Components per vertex are the sum of all map sizes, e.g. sizes {2, 3} give 5 floats
			// per vertex.
			foreach (int i in TexMapSize) TexCoordComponents += i;
			// Each map's block starts after the previous map's Count coordinates, e.g. sizes {2,
			// 3} with Count 10 give offsets {0, 20}.
			TexMapOffsets[0] = 0;
			for (int t = 1; t < TexMaps; t++)
				TexMapOffsets[t] = TexMapSize[t - 1] * Count + TexMapOffsets[t - 1];
			TexMapSizes = TexMapSize;
			int vcount = 0;
			// Vertices reserved per primitive. Count means quads for Triangles, as AddQuad writes
			// six vertices each. An unlisted primitive leaves vcount at 0 and every array empty.
			switch (Primitive)
			{
				case PrimitiveType2.Lines: vcount = Count * 2; break;
				case PrimitiveType2.LineStrip: vcount = Count + 1; break;
				case PrimitiveType2.Points: vcount = Count; break;
				case PrimitiveType2.TriangleFan: vcount = Count + 1; break;
				case PrimitiveType2.TriangleMesh: vcount = 3 * Count; break;
				case PrimitiveType2.TriangleStrip: vcount = 2 * Count; break;
				case PrimitiveType2.Triangles: vcount = 6 * Count; break;
			}

			// Colours take four floats per vertex and positions three, e.g. vcount 6 gives 24
			// colour floats and 18 position floats.
			colorArrayLength = vcount * 4;
			vertexArrayLength = vcount * 3;			
			texCoordArrayLength = vcount * TexCoordComponents;

			Vertices = new float[vertexArrayLength];
			VertexIndex = 0;
			Normals = new float[vertexArrayLength];
			NormalIndex = 0;
			TexCoords = new float[texCoordArrayLength];
			TexCoordIndex = 0;
			Colors = new float[colorArrayLength];
			// One index slot is reserved per vertex.
			Indices = new int[vcount];
			IndexCounter = 0;
		}

		/// <summary>
		/// The arrays never grow; writing past the size fixed in the constructor throws
		/// IndexOutOfRangeException.
		/// </summary>
		protected override void AddVertex(float x, float y, float z)
		{
			Vertices[VertexIndex] = (float)x;
			Vertices[VertexIndex + 1] = (float)y;
			Vertices[VertexIndex + 2] = (float)z;
			VertexIndex+=3;
			VertexCount++;
		}

		protected override void ReleaseBuffers()
		{
			this.Vertices = null;
			this.TexCoords = null;
			this.TexMapSizes = null;
			this.TexMapOffsets = null;
			this.Indices = null;
			this.Normals = null;
			this.Colors = null;
		}

		protected override void AddNormal(float x, float y, float z)
		{
			Normals[NormalIndex] = (float)x;
			Normals[NormalIndex + 1] = (float)y;
			Normals[NormalIndex + 2] = (float)z;
			NormalIndex+=3;
		}

		protected override void AddColor(Color42 color)
		{
			Colors[ColorIndex] = color.Red;
			Colors[ColorIndex + 1] = color.Green;
			Colors[ColorIndex + 2] = color.Blue;
			Colors[ColorIndex + 3] = color.Alpha;
			ColorIndex += 4;
		}

		protected override void AddTexCoords(params float[] coordinates)
		{
			// Each call must supply one value for every component of all maps combined, e.g. 5
			// floats for sizes {2, 3}.
			if (coordinates.Length != TexCoordComponents)
			{
				throw new Exception("RenderBuffer is set to " + this.TexCoordComponents + " Texture Coordinates, but " + coordinates.Length + " were received");
			}
			foreach (float value in coordinates)
			{
				TexCoords[TexCoordIndex] = value;
				TexCoordIndex++;
			}
		}

		protected override void AddIndex(int index)
		{
			this.Indices[this.IndexCounter] = index;
			this.IndexCounter++;
		}

		public override bool ShouldRender(Segment segment)
		{
			return true;
		}
	}
}
