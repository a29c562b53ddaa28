using System;
using System.Drawing;
using System.Runtime.InteropServices;
using OpenTK.Graphics.OpenGL;

namespace Rendering
{
    internal partial class GlTextRenderer
    {
        public override System.Drawing.Color DrawColor
        {
            get { return currentColor; }
            set { currentColor = value; }
        }

        /// <summary>
        /// Queues a quad over r (screen coordinates) with texture coordinates u1,v1 to u2,v2 in
        /// the current colour. With clipping on, the quad is cut to the clip region and its
        /// texture coordinates are cut in proportion; a quad outside it is dropped.
        /// </summary>
        private void DrawTexture(Rectangle r, float u1, float v1, float u2, float v2)
        {
            if (clipenabled)
            {
                Rectangle clip = ClipRegion;
                if (r.Y < clip.Y)
                {
                    int delta = clip.Y - r.Y;
                    v1 += (v2 - v1) * delta / r.Height;
                    r.Y = clip.Y;
                    r.Height -= delta;
                }
                if (r.Bottom > clip.Bottom)
                {
                    int delta = r.Bottom - clip.Bottom;
                    v2 -= (v2 - v1) * delta / r.Height;
                    r.Height -= delta;
                }
                if (r.X < clip.X)
                {
                    int delta = clip.X - r.X;
                    u1 += (u2 - u1) * delta / r.Width;
                    r.X = clip.X;
                    r.Width -= delta;
                }
                if (r.Right > clip.Right)
                {
                    int delta = r.Right - clip.Right;
                    u2 -= (u2 - u1) * delta / r.Width;
                    r.Width -= delta;
                }
                if (r.Width <= 0 || r.Height <= 0)
                    return;
            }
            // The batch is drawn when it has no room left for another quad.
            if ((quadCount + 1) * 4 > vertices.Length)
                Flush();
            int i = quadCount * 4;
            SetVertex(i, r.X, r.Y, u1, v1);
            SetVertex(i + 1, r.Right, r.Y, u2, v1);
            SetVertex(i + 2, r.Right, r.Bottom, u2, v2);
            SetVertex(i + 3, r.X, r.Bottom, u1, v2);
            quadCount++;
            numverts += 4;
        }

        private void SetVertex(int i, int x, int y, float u, float v)
        {
            vertices[i].x = (short)x;
            vertices[i].y = (short)y;
            vertices[i].u = u;
            vertices[i].v = v;
            vertices[i].r = currentColor.R;
            vertices[i].g = currentColor.G;
            vertices[i].b = currentColor.B;
            vertices[i].a = currentColor.A;
        }

        /// <summary>
        /// Draws the queued quads in one call from client-side arrays and empties the batch.
        /// </summary>
        private void Flush()
        {
            if (quadCount == 0)
                return;
            GCHandle pin = GCHandle.Alloc(vertices, GCHandleType.Pinned);
            IntPtr p = pin.AddrOfPinnedObject();
            // A bound buffer object would turn the pointers below into offsets into it.
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.TextureCoordArray);
            GL.EnableClientState(ArrayCap.ColorArray);
            // Offsets follow the packed Vertex: x, y at 0, u, v at 4, r, g, b, a at 12.
            GL.VertexPointer(2, VertexPointerType.Short, vertexsize, p);
            GL.TexCoordPointer(2, TexCoordPointerType.Float, vertexsize, p + 4);
            GL.ColorPointer(4, ColorPointerType.UnsignedByte, vertexsize, p + 12);
            GL.DrawArrays(PrimitiveType.Quads, 0, quadCount * 4);
            GL.DisableClientState(ArrayCap.ColorArray);
            GL.DisableClientState(ArrayCap.TextureCoordArray);
            GL.DisableClientState(ArrayCap.VertexArray);
            pin.Free();
            drawcalls++;
            quadCount = 0;
        }
    }
}
