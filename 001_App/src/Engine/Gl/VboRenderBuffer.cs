/*
 * A render buffer for the GL back end, built on BufferedRenderBuffer's arrays. Render either
 * uploads those arrays to vertex buffer objects and draws them, or plays a display list, building
 * that list on first use. ReleaseBuffers deletes the GL objects before the base class drops the
 * arrays.
 */
using System;
using OpenTK.Graphics.OpenGL;
using OpenTK.Audio;

namespace Engine.Gl
{
	/// <summary>
	/// Manages a simple set of vertices that can be reused more than once
	/// </summary>
	partial class VboRenderBuffer : App.Geometry.BufferedRenderBuffer
	{
		private OpenTK.Graphics.OpenGL.PrimitiveType glPrimitive;
		protected override void SetPrimitive(App.Geometry.PrimitiveType2 primitive)
		{
			switch (primitive)
			{
				case App.Geometry.PrimitiveType2.Triangles: glPrimitive = PrimitiveType.Triangles; break;
				// Triangles and TriangleMesh both draw as a plain triangle list.
				case App.Geometry.PrimitiveType2.TriangleMesh: glPrimitive = PrimitiveType.Triangles; break;
				case App.Geometry.PrimitiveType2.TriangleStrip: glPrimitive = PrimitiveType.TriangleStrip; break;
				case App.Geometry.PrimitiveType2.TriangleFan: glPrimitive = PrimitiveType.TriangleFan; break;
				case App.Geometry.PrimitiveType2.LineStrip: glPrimitive = PrimitiveType.LineStrip; break;
				case App.Geometry.PrimitiveType2.Lines: glPrimitive = PrimitiveType.Lines; break;
				case App.Geometry.PrimitiveType2.Points: glPrimitive = PrimitiveType.Points; break;
			}
		}
		public int ElementCount = 0;
		protected bool UseVertexBuffers = false;
		/// <summary>
		/// A value of -1 means no display list has been built yet.
		/// </summary>
		protected int DisplayList = -1;
		// ID's of VBO's
		private int normalBufferId = -1, vertexBufferId = -1, texCoordBufferId = -1, colorBufferId = -1, indexBufferId = -1;

		public VboRenderBuffer(object Reference, App.Geometry.PrimitiveType2 Primitive, int Count, int TexMaps = 1, params int[] TexMapSize)
			: base(Reference, Primitive, Count, TexMaps, TexMapSize)
		{
			// The base constructor already made this call through the virtual method; this repeat
			// gives the same result.
			this.SetPrimitive(Primitive);
		}

		private void GenerateBuffers()
		{
			// buffer IDs
			GL.GenBuffers(1, out vertexBufferId);
			// Buffer IDs are only generated for arrays that have had data written to them, so the
			// upload checks below must test the same counters.
			if (this.NormalIndex > 0) GL.GenBuffers(1, out normalBufferId);
			if (this.TexCoordIndex > 0) GL.GenBuffers(1, out texCoordBufferId);
			if (this.ColorIndex > 0) GL.GenBuffers(1, out colorBufferId);
			if (this.IndexCounter > 0) GL.GenBuffers(1, out indexBufferId);
		}

		// transfer vertex, normal, texture coordinate, color and index arrays
		private void UploadBuffers(BufferUsageHint usage)
		{
			GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBufferId);
			// Sizes are in bytes, 4 per float, and cover the whole allocated array rather than
			// just the part written. For Triangles with Count 2, that is 12 vertices, 36 floats,
			// 144 bytes.
			GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(Vertices.Length * 4), Vertices, usage);

			int size;
			GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out size);
			// The size GL reports is read back and compared, so a failed upload throws instead of
			// drawing garbage.
			if (Vertices.Length * 4 != size) throw new ApplicationException("Vertex data not uploaded correctly");
			if (this.NormalIndex > 0)
			{
				GL.BindBuffer(BufferTarget.ArrayBuffer, normalBufferId);
				GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(Normals.Length * 4), Normals, usage);
				GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out size);
				if (Normals.Length * 4 != size) throw new ApplicationException("normal data not uploaded correctly");
			}
			if (this.TexCoordIndex > 0)
			{
				GL.BindBuffer(BufferTarget.ArrayBuffer, texCoordBufferId);
				GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(TexCoords.Length * 4), TexCoords, usage);
			}
			if (this.ColorIndex > 0)
			{
				GL.BindBuffer(BufferTarget.ArrayBuffer, colorBufferId);
				GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(Colors.Length * 4), Colors, usage);
				GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out size);
				if (Colors.Length * 4 != size) throw new ApplicationException("Color data not uploaded correctly");
			}
			if (this.IndexCounter > 0)
			{
				GL.BindBuffer(BufferTarget.ElementArrayBuffer, indexBufferId);
				GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(Indices.Length * 4), Indices, usage);
			}
		}

		private void RenderVertexBuffers()
		{
			if (this.ElementCount > 0)
			{
				// IDs are generated once. After that only the data is sent again.
				if (this.vertexBufferId < 0)
					GenerateBuffers();
				// All the data is uploaded again on every render, with the StreamDraw hint.
				this.UploadBuffers(BufferUsageHint.StreamDraw);
				this.DrawBuffers(this.ElementCount);
			}
		}

		protected override void ReleaseBuffers()
		{
			this.DeleteDisplayList();
			// Each ID is set back to -1 whether or not it was deleted, so calling this again
			// deletes nothing twice.
			if (this.vertexBufferId >= 0) GL.DeleteBuffers(1, ref this.vertexBufferId); this.vertexBufferId = -1;
			if (this.normalBufferId >= 0) GL.DeleteBuffers(1, ref this.normalBufferId); this.normalBufferId = -1;
			if (this.texCoordBufferId >= 0) GL.DeleteBuffers(1, ref this.texCoordBufferId); this.texCoordBufferId = -1;
			if (this.colorBufferId >= 0) GL.DeleteBuffers(1, ref this.colorBufferId); this.colorBufferId = -1;
			if (this.indexBufferId >= 0) GL.DeleteBuffers(1, ref this.indexBufferId); this.indexBufferId = -1;
			base.ReleaseBuffers();
		}

		protected override void Render()
		{
			try
			{
				// The vertex buffer path returns here and never touches the display list.
				if (this.UseVertexBuffers) { RenderVertexBuffers(); return; }
				if (this.DisplayList > -1) { GL.CallList(this.DisplayList); return; }
				else this.BuildDisplayList();
				// Once BuildDisplayList has produced a list, it is called straight away in this
				// same frame.
				if (this.DisplayList > -1) { GL.CallList(this.DisplayList); return; }
			}
			catch (Exception ex) { Console.WriteLine(ex.Message + " rendering GL 2.0 VBO buffer"); }
		}

		public override bool ShouldRender(App.Geometry.Segment segment)
		{
			return true;
		}
	}
}
