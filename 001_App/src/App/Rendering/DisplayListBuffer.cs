/*
 * Draws a buffered mesh through either a compiled OpenGL display list or the GL 2.0 array path,
 * choosing on each draw by whether a list handle is held. SetPrimitive turns the engine's
 * primitive kind into the GL primitive stored in _BuffType. ReleaseBuffers frees the list before
 * the base class frees its own buffers. Render swallows drawing errors so that one failing buffer
 * does not stop the frame.
 */
using System;
using App.Geometry;
using OpenTK.Graphics.OpenGL;

namespace App.Rendering
{
    internal partial class DisplayListBuffer : BufferedRenderBuffer
    {
        // Extension based properties [Call lists are a fall back if GL 2.0 is unavailable]
        private OpenTK.Graphics.OpenGL.PrimitiveType _BuffType;
        /// <summary>
        /// Maps each listed PrimitiveType2 to the GL primitive used for drawing; Quads becomes
        /// Triangles, the same as Triangles. A value not listed leaves _BuffType at its previous
        /// setting.
        /// </summary>
        protected override void SetPrimitive(PrimitiveType2 primitive)
        {
            switch (primitive)
            {
                case PrimitiveType2.Quads:
                    this._BuffType = OpenTK.Graphics.OpenGL.PrimitiveType.Triangles;
                    break;
                case PrimitiveType2.Triangles:
                    this._BuffType = OpenTK.Graphics.OpenGL.PrimitiveType.Triangles;
                    break;
                case PrimitiveType2.TriangleStrip:
                    this._BuffType = OpenTK.Graphics.OpenGL.PrimitiveType.TriangleStrip;
                    break;
                case PrimitiveType2.TriangleFan:
                    this._BuffType = OpenTK.Graphics.OpenGL.PrimitiveType.TriangleFan;
                    break;
                case PrimitiveType2.Lines:
                    this._BuffType = OpenTK.Graphics.OpenGL.PrimitiveType.Lines;
                    break;
                case PrimitiveType2.LineStrip:
                    this._BuffType = OpenTK.Graphics.OpenGL.PrimitiveType.LineStrip;
                    break;
                case PrimitiveType2.Points:
                    this._BuffType = OpenTK.Graphics.OpenGL.PrimitiveType.Points;
                    break;
            }
        }

        /// <summary>
        /// Create the relevant data properties
        /// </summary>
        public DisplayListBuffer(object Reference, PrimitiveType2 Primitive, int Count, int TexMaps = 1, params int[] TexMapSize) : base(Reference, Primitive, Count, TexMaps, TexMapSize)
        {
        }

        /// <summary>
        /// Index i gives TextureUnit.Texture i, so the table covers units 0 to 31 and an index of
        /// 32 or more is out of range.
        /// </summary>
        TextureUnit[] textures = new TextureUnit[32]
        {
            TextureUnit.Texture0,
            TextureUnit.Texture1,
            TextureUnit.Texture2,
            TextureUnit.Texture3,
            TextureUnit.Texture4,
            TextureUnit.Texture5,
            TextureUnit.Texture6,
            TextureUnit.Texture7,
            TextureUnit.Texture8,
            TextureUnit.Texture9,
            TextureUnit.Texture10,
            TextureUnit.Texture11,
            TextureUnit.Texture12,
            TextureUnit.Texture13,
            TextureUnit.Texture14,
            TextureUnit.Texture15,
            TextureUnit.Texture16,
            TextureUnit.Texture17,
            TextureUnit.Texture18,
            TextureUnit.Texture19,
            TextureUnit.Texture20,
            TextureUnit.Texture21,
            TextureUnit.Texture22,
            TextureUnit.Texture23,
            TextureUnit.Texture24,
            TextureUnit.Texture25,
            TextureUnit.Texture26,
            TextureUnit.Texture27,
            TextureUnit.Texture28,
            TextureUnit.Texture29,
            TextureUnit.Texture30,
            TextureUnit.Texture31
        };
        /// <summary>
        /// Handle of the compiled display list; -1 means none is held, and Render then falls back
        /// to the array buffer path.
        /// </summary>
        private int _CallList = -1;

        protected override void ReleaseBuffers()
        {
            if (_CallList != -1)
            {
                GL.DeleteLists(_CallList, 1);
                // Resetting to -1 makes a second release skip GL.DeleteLists and makes Render take
                // the array path instead of calling a deleted list.
                _CallList = -1;
            }
            base.ReleaseBuffers();
        }

        protected override void Render()
        {
            try
            {
                if (_CallList > -1)
                    GL.CallList(_CallList);
                else
                    RenderGL2DArrayBuffer();
            }
            catch(Exception ex)
            {
                // Errors are only written to the console, so the caller never sees a failed draw.
                Console.WriteLine(ex.Message + " rendering GL 2.0 Array Buffer");
            }
        }

        public override bool ShouldRender(Segment segment)
        {
            // Every segment is drawn; no culling is done here.
            return true;
        }
    }
}
