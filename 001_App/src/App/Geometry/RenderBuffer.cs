/*
 * Base for buffers that collect geometry for one primitive type. Public helpers such as AddQuad,
 * AddColorValue and AddIndices feed the protected abstract Add* methods, which derived classes
 * like BufferedRenderBuffer store. Buffers can be chained through NextBuffer, so Add, Dispose and
 * GetVertexCount apply to the whole chain. The Bounding box in Dimensions is created empty and
 * exposed read-only.
 */
using System;

namespace App.Geometry
{
	public abstract partial class RenderBuffer:IDisposable
	{
		public BoundingBox Dimensions
		{
			get { return dimensions; }
		}
		private BoundingBox dimensions = new BoundingBox();
		/// <summary>
		/// Count is not kept here. BufferedRenderBuffer uses it to size its arrays; for Triangles
		/// that is 6 * Count vertices, which is exactly Count calls to AddQuad.
		/// </summary>
		public RenderBuffer(object Reference, PrimitiveType2 Primitive, int Count) 
		{
			this.reference = Reference;
			this.primitive = Primitive;
			// This is a virtual call from the base constructor, so the derived override runs
			// before the derived constructor body.
			SetPrimitive(Primitive);
		}

		private PrimitiveType2 primitive = PrimitiveType2.Points;

		/// <summary>
		/// Stores the Reference Object, used in asset management
		/// </summary>
		private object reference = null;
		public abstract bool ShouldRender(Segment segment);

		/// <summary>
		/// Returns the size of the current buffer and all child buffers
		/// </summary>
		public abstract int GetVertexCount();

		/// <summary>
		/// An optional next link in a chain of buffers
		/// </summary>
		public RenderBuffer NextBuffer = null;
		/// <summary>
		/// Adds a color to the current buffer
		/// </summary>
		public void AddColorValue(Color42 color)
		{
			this.AddColor(color);
		}

		/// <summary>
		/// Adds 2 Triangles to the current buffer
		/// </summary>
		public void AddQuad(Vector3 corner1, Vector3 corner2, Vector3 corner3, Vector3 corner4, TexCoord tex1, TexCoord tex2, TexCoord tex3, TexCoord tex4, Vector3 normal = null)
		{
			// Each quad becomes two separate triangles, corner1-corner3-corner2 and
			// corner1-corner4-corner3, which needs a plain triangle list.
			if (primitive != PrimitiveType2.Triangles && primitive != PrimitiveType2.TriangleMesh) throw new Exception("Invalid use of AddQuad, RenderBuffer must be Triangles.");
			if (normal == null)
			{
				normal = new Vector3();
				// The face normal is (corner2 - corner1) x (corner4 - corner1), normalized. The
				// other overloads use corner3 and skip the normalize step.
				normal.Cross(Vector3.Subtract(corner2, corner1), Vector3.Subtract(corner4, corner1));
				normal.Normalize();
			}
			this.AddTexturedVertex(corner1, tex1, normal); this.AddTexturedVertex(corner3, tex3, normal); this.AddTexturedVertex(corner2, tex2, normal);
			this.AddTexturedVertex(corner1, tex1, normal); this.AddTexturedVertex(corner4, tex4, normal); this.AddTexturedVertex(corner3, tex3, normal);
		}
		public void AddQuad(Vector3 corner1, Vector3 corner2, Vector3 corner3, Vector3 corner4, float u1, float v1, float u2, float v2, Vector3 normal = null)
		{
			if (primitive != PrimitiveType2.Triangles && primitive != PrimitiveType2.TriangleMesh) throw new Exception("Invalid use of AddQuad, RenderBuffer must be Triangles.");
			if (normal == null)
			{
				normal = new Vector3();
				normal.Cross(Vector3.Subtract(corner2, corner1), Vector3.Subtract(corner3, corner1));
			}
			// Texture coordinates form a rectangle: corner1 (u1,v1), corner2 (u2,v1), corner3
			// (u2,v2), corner4 (u1,v2).
			this.AddTexturedVertex(corner1, u1, v1, normal); this.AddTexturedVertex(corner3, u2, v2, normal); this.AddTexturedVertex(corner2, u2, v1, normal);
			this.AddTexturedVertex(corner1, u1, v1, normal); this.AddTexturedVertex(corner4, u1, v2, normal); this.AddTexturedVertex(corner3, u2, v2, normal);
		}
		public void AddQuad(Vector3 corner1, Vector3 corner2, Vector3 corner3, Vector3 corner4)
		{
			if (primitive != PrimitiveType2.Triangles && primitive != PrimitiveType2.TriangleMesh) throw new Exception("Invalid use of AddQuad, RenderBuffer must be Triangles.");
			Vector3 normal = new Vector3();
			normal.Cross(Vector3.Subtract(corner2, corner1), Vector3.Subtract(corner3, corner1));
			// The same corner layout as above, stretched over the unit square from 0,0 to 1,1.
			this.AddTexturedVertex(corner1, 0, 0, normal); this.AddTexturedVertex(corner3, 1, 1, normal); this.AddTexturedVertex(corner2, 1, 0, normal);
			this.AddTexturedVertex(corner1, 0, 0, normal); this.AddTexturedVertex(corner4, 0, 1, normal); this.AddTexturedVertex(corner3, 1, 1, normal);
		}
		/// <summary>
		/// Adds a set of vertex indices to the current buffer. Not valid on all modes.
		/// </summary>
		public void AddIndices(params int[] indices)
		{
			for (int i = 0; i < indices.Length; i++)
			{
				int indice = indices[i];
				this.AddIndex(indice);
			}
		}

		/// <summary>
		/// Walks to the last buffer in the chain and links the new one there, so buffers end up in
		/// the order they were added.
		/// </summary>
		public void Add(RenderBuffer buffer)
		{
			if (NextBuffer != null) NextBuffer.Add(buffer);
			else NextBuffer = buffer;
		}

		protected abstract void SetPrimitive(PrimitiveType2 primitive);
		protected abstract void AddVertex(float x, float y, float z);
		protected abstract void AddTexCoords(params float[] coordinates);
		protected abstract void AddNormal(float x, float y, float z);
		protected abstract void AddColor(Color42 color);
		protected abstract void AddIndex(int index);
		protected abstract void Render();
		/// <summary>
		/// Disposes the rest of the chain first, then releases this buffer's own data.
		/// </summary>
		public void Dispose()
		{
			if (NextBuffer != null) NextBuffer.Dispose();
			this.ReleaseBuffers();
			disposed = true;
		}
		protected abstract void ReleaseBuffers();
		~RenderBuffer() { }
		bool disposed = false;
	}
}
