/*
 * Draws one batch of vertices through GL's client-side arrays, either from managed arrays pinned
 * for the length of the call (Draw) or from buffer objects bound one after another (DrawBuffers).
 * Both paths enable the vertex array and each optional attribute and give every texture unit its
 * slice of one interleaved array. They draw indexed when indices are given and in order otherwise,
 * then call DisableArrays in a finally block so the client states they enabled are off again even
 * when GL throws.
 */
using System;
using System.Runtime.InteropServices;
using OpenTK.Graphics.OpenGL;

namespace Engine.Gl
{
	/// <summary>
	/// Draws the arrays a BufferedRenderBuffer fills, either from client memory or from buffer
	/// objects. Texture coordinates are interleaved per vertex as AddTexCoords writes them, one
	/// texture unit per map. A null array, or a buffer id below 0, leaves that attribute off.
	/// </summary>
	internal static class ClientArrays
	{
		public static void Draw(PrimitiveType primitive, int vertexCount, float[] vertices, float[] normals, float[] texCoords, int[] texMapSizes, float[] colors, int[] indices, int indexCount)
		{
			// The arrays are pinned until the draw has read them.
			GCHandle vertexHandle = GCHandle.Alloc(vertices, GCHandleType.Pinned);
			// An unpinned default(GCHandle) is not IsAllocated, so the finally block frees only
			// the handles that were actually pinned.
			GCHandle normalHandle = normals != null ? GCHandle.Alloc(normals, GCHandleType.Pinned) : default(GCHandle);
			GCHandle texCoordHandle = texCoords != null ? GCHandle.Alloc(texCoords, GCHandleType.Pinned) : default(GCHandle);
			GCHandle colorHandle = colors != null ? GCHandle.Alloc(colors, GCHandleType.Pinned) : default(GCHandle);
			// Indices are pinned only for a positive count; with zero the call falls through to
			// DrawArrays, so indices is not touched then.
			GCHandle indexHandle = indexCount > 0 ? GCHandle.Alloc(indices, GCHandleType.Pinned) : default(GCHandle);
			try
			{
				GL.EnableClientState(ArrayCap.VertexArray);
				GL.VertexPointer(3, VertexPointerType.Float, 0, vertexHandle.AddrOfPinnedObject());
				if (normals != null)
				{
					GL.EnableClientState(ArrayCap.NormalArray);
					GL.NormalPointer(NormalPointerType.Float, 0, normalHandle.AddrOfPinnedObject());
				}
				if (colors != null)
				{
					GL.EnableClientState(ArrayCap.ColorArray);
					GL.ColorPointer(4, ColorPointerType.Float, 0, colorHandle.AddrOfPinnedObject());
				}
				if (texCoords != null)
				{
					// The stride is in bytes: every map's components per vertex, times 4 bytes a
					// float. For example, maps {2, 3} give a stride of 20, with map 0 at offset 0
					// and map 1 at offset 8.
					int stride = Components(texMapSizes) * 4;
					int offset = 0;
					for (int map = 0; map < texMapSizes.Length; map++)
					{
						// ClientActiveTexture chooses which unit the next enable and
						// TexCoordPointer apply to.
						GL.ClientActiveTexture(TextureUnit.Texture0 + map);
						GL.EnableClientState(ArrayCap.TextureCoordArray);
						GL.TexCoordPointer(texMapSizes[map], TexCoordPointerType.Float, stride, texCoordHandle.AddrOfPinnedObject() + offset);
						offset += texMapSizes[map] * 4;
					}
				}
				if (indexCount > 0)
					GL.DrawElements(primitive, indexCount, DrawElementsType.UnsignedInt, indexHandle.AddrOfPinnedObject());
				else
					GL.DrawArrays(primitive, 0, vertexCount);
			}
			finally
			{
				// This repeats the conditions used to enable each state, so exactly the states
				// turned on are turned off.
				DisableArrays(normals != null, texCoords != null ? texMapSizes.Length : 0, colors != null);
				vertexHandle.Free();
				if (normalHandle.IsAllocated) normalHandle.Free();
				if (texCoordHandle.IsAllocated) texCoordHandle.Free();
				if (colorHandle.IsAllocated) colorHandle.Free();
				if (indexHandle.IsAllocated) indexHandle.Free();
			}
		}

		public static void DrawBuffers(PrimitiveType primitive, int vertexCount, int vertexBuffer, int normalBuffer, int texCoordBuffer, int[] texMapSizes, int colorBuffer, int indexBuffer, int indexCount)
		{
			try
			{
				GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
				GL.EnableClientState(ArrayCap.VertexArray);
				// While a buffer is bound to ArrayBuffer, the pointer argument is a byte offset
				// into it, hence IntPtr.Zero here and (IntPtr)offset below.
				GL.VertexPointer(3, VertexPointerType.Float, 0, IntPtr.Zero);
				if (normalBuffer >= 0)
				{
					GL.BindBuffer(BufferTarget.ArrayBuffer, normalBuffer);
					GL.EnableClientState(ArrayCap.NormalArray);
					GL.NormalPointer(NormalPointerType.Float, 0, IntPtr.Zero);
				}
				if (colorBuffer >= 0)
				{
					GL.BindBuffer(BufferTarget.ArrayBuffer, colorBuffer);
					GL.EnableClientState(ArrayCap.ColorArray);
					GL.ColorPointer(4, ColorPointerType.Float, 0, IntPtr.Zero);
				}
				if (texCoordBuffer >= 0)
				{
					GL.BindBuffer(BufferTarget.ArrayBuffer, texCoordBuffer);
					int stride = Components(texMapSizes) * 4;
					int offset = 0;
					for (int map = 0; map < texMapSizes.Length; map++)
					{
						GL.ClientActiveTexture(TextureUnit.Texture0 + map);
						GL.EnableClientState(ArrayCap.TextureCoordArray);
						GL.TexCoordPointer(texMapSizes[map], TexCoordPointerType.Float, stride, (IntPtr)offset);
						offset += texMapSizes[map] * 4;
					}
				}
				// Indexed drawing needs both an index buffer id of at least 0 and a positive
				// count; otherwise vertexCount vertices are drawn in order.
				if (indexBuffer >= 0 && indexCount > 0)
				{
					GL.BindBuffer(BufferTarget.ElementArrayBuffer, indexBuffer);
					GL.DrawElements(primitive, indexCount, DrawElementsType.UnsignedInt, IntPtr.Zero);
				}
				else
				{
					GL.DrawArrays(primitive, 0, vertexCount);
				}
			}
			finally
			{
				DisableArrays(normalBuffer >= 0, texCoordBuffer >= 0 ? texMapSizes.Length : 0, colorBuffer >= 0);
				// Both targets are unbound, so a later Draw call's pointers are read as client
				// memory addresses and not as offsets into a leftover buffer.
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, 0);
				GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
			}
		}

		/// <summary>
		/// This gives the float count per vertex over all maps; an empty array gives 0.
		/// </summary>
		private static int Components(int[] texMapSizes)
		{
			int components = 0;
			foreach (int size in texMapSizes)
				components += size;
			return components;
		}

		private static void DisableArrays(bool normals, int texMaps, bool colors)
		{
			GL.DisableClientState(ArrayCap.VertexArray);
			if (normals)
				GL.DisableClientState(ArrayCap.NormalArray);
			if (colors)
				GL.DisableClientState(ArrayCap.ColorArray);
			for (int map = 0; map < texMaps; map++)
			{
				GL.ClientActiveTexture(TextureUnit.Texture0 + map);
				GL.DisableClientState(ArrayCap.TextureCoordArray);
			}
			// The loop leaves a higher unit client-active, so unit 0 is made active again for the
			// code that follows.
			GL.ClientActiveTexture(TextureUnit.Texture0);
		}
	}
}
