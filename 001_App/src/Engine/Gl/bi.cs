/*
 * Implements GL fixed-function render state and two geometry paths. OpenGlRenderState keeps cached
 * copies of on/off switches and calls GL only when a requested switch differs from its cache.
 * Color, line width, depth function and texture environment go to GL on every call. VboGeometry
 * keeps its vertex, normal, texture-coordinate, color and index data in GL buffer objects: it
 * creates them lazily, refills them when marked dirty, and deletes them in ReleaseBuffers.
 * ArrayBufferGeometry draws through DrawArrays. Both map the engine's primitive kinds onto GL
 * primitive types and log render errors instead of rethrowing them.
 */
namespace Engine.Gl
{
    using OpenTK.Graphics.OpenGL;
    using App.Geometry;

    internal partial class OpenGlRenderState : CameraStore
    {
        /// <summary>
        /// Cached copies of GL switches. Each setter compares the requested value with its field
        /// and skips the GL call when they match. These fields must therefore agree with GL before
        /// the first call, and switching the same capabilities with direct GL calls elsewhere would
        /// make later setters skip calls they need.
        /// </summary>
        private bool depthTestEnabled = true;
        private bool depthMaskEnabled = true;
        private bool alphaTestEnabled;
        private bool cullFaceEnabled = true;
        private bool lineSmoothEnabled;
        private bool lineStippleEnabled;
        private Projection projection;
        private ShadeMode shadeMode;
        private bool blendEnabled;
        private bool blendChannelsEnabled;

        public override void SetDepthFunc(ComponentType depthFunc)
        {
            // Not cached, so every call reaches GL. A value with no case leaves the current depth
            // comparison unchanged.
            switch (depthFunc)
            {
                case ComponentType.AlwaysPass:
                    GL.DepthFunc(DepthFunction.Always);
                    return;

                case ComponentType.Equal:
                    GL.DepthFunc(DepthFunction.Equal);
                    return;

                case ComponentType.Greater:
                    GL.DepthFunc(DepthFunction.Greater);
                    return;

                case ComponentType.GreaterOrEqual:
                    GL.DepthFunc(DepthFunction.Gequal);
                    return;

                case ComponentType.Less:
                    GL.DepthFunc(DepthFunction.Less);
                    return;

                case ComponentType.LessOrEqual:
                    GL.DepthFunc(DepthFunction.Lequal);
                    return;

                case ComponentType.NotEqual:
                    GL.DepthFunc(DepthFunction.Notequal);
                    return;

                case ComponentType.NeverPass:
                    GL.DepthFunc(DepthFunction.Never);
                    return;
            }
        }

        public override void SetDepthTest(bool enable)
        {
            // Only a change of value reaches GL, and the field is updated together with the GL
            // call.
            if (enable != depthTestEnabled)
            {
                if (enable)
                {
                    GL.Enable(EnableCap.DepthTest);
                    depthTestEnabled = true;
                    return;
                }

                GL.Disable(EnableCap.DepthTest);
                depthTestEnabled = false;
            }
        }

        public override void SetDepthMask(bool enable)
        {
            // Same caching rule as depth testing. GL.DepthMask decides whether drawn fragments,
            // and depth clears, write depth.
            if (enable != depthMaskEnabled)
            {
                GL.DepthMask(enable);
                depthMaskEnabled = enable;
            }
        }

        public override void SetTextureBlendMode(DrawMode mode)
        {
            // Sets the fixed-function texture environment mode, which GL applies to the active
            // texture unit. Not cached, and a mode with no case changes nothing.
            switch (mode)
            {
                case DrawMode.Blend:
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Blend);
                    return;

                case DrawMode.Add:
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Add);
                    return;

                case DrawMode.Combine:
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Combine);
                    return;

                case DrawMode.Decal:
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Decal);
                    return;

                case DrawMode.Modulate:
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Modulate);
                    return;

                case DrawMode.Replace:
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Replace);
                    return;
            }
        }

        public override void SetAlphaTest(bool enable)
        {
            if (enable != alphaTestEnabled)
            {
                if (enable)
                {
                    GL.Enable(EnableCap.AlphaTest);
                    // Enabling also sets the comparison to greater than 0. Fragments with alpha
                    // exactly 0 are dropped, and any positive alpha, e.g. 0.01, passes.
                    GL.AlphaFunc(AlphaFunction.Greater, 0f);
                    alphaTestEnabled = enable;
                    return;
                }

                GL.Disable(EnableCap.AlphaTest);
                alphaTestEnabled = enable;
            }
        }

        public override void SetCullFace(bool enable)
        {
            // Cached like depth testing, so GL is touched only when culling actually switches.
            if (enable != cullFaceEnabled)
            {
                if (enable)
                {
                    GL.Enable(EnableCap.CullFace);
                }
                else
                {
                    GL.Disable(EnableCap.CullFace);
                }
                cullFaceEnabled = enable;
            }
        }

        public override void SetLineWidth(float width)
        {
            // Not cached, so every call reaches GL.
            GL.LineWidth(width);
        }

        public override void SetLineSmooth(bool enable)
        {
            // Cached like culling, so repeated calls with the same value issue no GL call.
            if (enable != lineSmoothEnabled)
            {
                if (enable)
                {
                    GL.Enable(EnableCap.LineSmooth);
                }
                else
                {
                    GL.Disable(EnableCap.LineSmooth);
                }
                lineSmoothEnabled = enable;
            }
        }

        public override void SetLineStipple(int factor, short pattern)
        {
            // A pattern below 255 turns stippling on, and a pattern of 255 or more turns it off,
            // e.g. 0x00F0 (240) enables it and 0x0F0F (3855) disables it. The factor and pattern
            // are sent only when stippling goes from off to on, so while it stays on, a call with
            // a different pattern leaves the earlier one in effect.
            if (pattern < 255)
            {
                if (!lineStippleEnabled)
                {
                    GL.Enable(EnableCap.LineStipple);
                    GL.LineStipple(factor, pattern);
                    lineStippleEnabled = true;
                }
                return;
            }

            if (lineStippleEnabled)
            {
                lineStippleEnabled = false;
                GL.Disable(EnableCap.LineStipple);
            }
        }

        public override void SetColor3(float red, float green, float blue)
        {
            // Sets GL's current color directly with no caching, and SetColor4 does the same with
            // alpha.
            GL.Color3(red, green, blue);
        }

        public override void SetColor4(float red, float green, float blue, float alpha)
        {
            GL.Color4(red, green, blue, alpha);
        }
    }
}

namespace App.Rendering
{
    using System;
    using OpenTK.Graphics.OpenGL;
    using App.Geometry;

    internal partial class VboGeometry : BufferedRenderBuffer
    {
        /// <summary>
        /// GL primitive chosen by SetPrimitive from the engine's primitive kind.
        /// </summary>
        private PrimitiveType primitiveType;
        /// <summary>
        /// Checked by UpdateBuffers: at zero, a dirty geometry generates, uploads and draws
        /// nothing.
        /// </summary>
        public int vertexCount;
        protected bool indexedDrawing = false;
        /// <summary>
        /// -1 means no buffer has been generated. ReleaseBuffers sets the handles back to -1.
        /// </summary>
        private int normalBuffer = -1;
        private int vertexBuffer = -1;
        private int texCoordBuffer = -1;
        private int colorBuffer = -1;
        private int indexBuffer = -1;
        /// <summary>
        /// When set, Render refills and draws through UpdateBuffers instead of taking the indexed
        /// or direct path.
        /// </summary>
        protected bool vertexBufferDirty = false;

        protected override void SetPrimitive(PrimitiveType2 primitive)
        {
            // Quads and triangles both map to GL triangles. A value with no case leaves
            // primitiveType as it was.
            switch (primitive)
            {
                case PrimitiveType2.PolygonQuads:
                    primitiveType = PrimitiveType.Triangles;
                    return;

                case PrimitiveType2.PolygonTriangles:
                    primitiveType = PrimitiveType.Triangles;
                    return;

                case PrimitiveType2.PolygonTriangleStrip:
                    primitiveType = PrimitiveType.TriangleStrip;
                    return;

                case PrimitiveType2.PolygonFan:
                    primitiveType = PrimitiveType.TriangleFan;
                    return;

                case PrimitiveType2.PolygonLines:
                    primitiveType = PrimitiveType.Lines;
                    return;

                case PrimitiveType2.PolygonLineStrip:
                    primitiveType = PrimitiveType.LineStrip;
                    return;

                case PrimitiveType2.Points:
                    primitiveType = PrimitiveType.Points;
                    return;
            }
        }

        public VboGeometry(object Reference, PrimitiveType2 Primitive, int Count, int TexMaps = 1, params int[] TexMapSize) 
            : base(Reference, Primitive, Count, TexMaps, TexMapSize)
        {
            // Maps the primitive here so primitiveType is set for this class once the base
            // constructor has run.
            SetPrimitive(Primitive);
        }

        private void GenerateBuffers()
        {
            // The vertex buffer is always created, and each other buffer only when its index is
            // above zero. An unused stream keeps handle -1, which ReleaseBuffers skips.
            GL.GenBuffers(1, out vertexBuffer);
            if (NormalIndex > 0)
            {
                GL.GenBuffers(1, out normalBuffer);
            }
            if (TexCoordIndex > 0)
            {
                GL.GenBuffers(1, out texCoordBuffer);
            }
            if (ColorIndex > 0)
            {
                GL.GenBuffers(1, out colorBuffer);
            }
            if (IndexCounter > 0)
            {
                GL.GenBuffers(1, out indexBuffer);
            }
        }

        private void UploadBuffers(BufferUsageHint usage)
        {
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
            // Byte size is element count times 4, the size of a float, e.g. 300 floats upload as
            // 1200 bytes. Reading BufferSize back and comparing it catches an upload GL did not
            // store in full, and Render catches and logs the exception.
            GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(Vertices.Length * 4), Vertices, usage);
            int size;
            GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out size);
            if (Vertices.Length * 4 != size)
            {
                throw new System.ApplicationException("Vertex data not uploaded correctly");
            }
            if (NormalIndex > 0)
            {
                GL.BindBuffer(BufferTarget.ArrayBuffer, normalBuffer);
                GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(Normals.Length * 4), Normals, usage);
                GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out size);
                if (Normals.Length * 4 != size)
                {
                    throw new System.ApplicationException("normal data not uploaded correctly");
                }
            }
            if (TexCoordIndex > 0)
            {
                GL.BindBuffer(BufferTarget.ArrayBuffer, texCoordBuffer);
                GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(TexCoords.Length * 4), TexCoords, usage);
            }
            if (ColorIndex > 0)
            {
                GL.BindBuffer(BufferTarget.ArrayBuffer, colorBuffer);
                GL.BufferData<float>(BufferTarget.ArrayBuffer, (IntPtr)(Colors.Length * 4), Colors, usage);
                GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out size);
                if (Colors.Length * 4 != size)
                {
                    throw new System.ApplicationException("Color data not uploaded correctly");
                }
            }
            if (IndexCounter > 0)
            {
                GL.BindBuffer(BufferTarget.ArrayBuffer, indexBuffer);
                GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(Indices.Length * 4), Indices, usage);
            }
        }

        private void UpdateBuffers()
        {
            // With no vertices, nothing is generated, uploaded or drawn.
            if (vertexCount > 0)
            {
                // Buffers are generated on first use, and again after ReleaseBuffers.
                if (vertexBuffer < 0)
                {
                    GenerateBuffers();
                }
                // Every dirty pass re-uploads all streams with DynamicDraw, a hint for data that
                // changes often, then draws vertexCount vertices.
                UploadBuffers(BufferUsageHint.DynamicDraw);
                DrawBuffers(vertexCount);
            }
        }

        protected override void ReleaseBuffers()
        {
            // A handle at -1 was never generated and is skipped. Resetting each one to -1 lets
            // UpdateBuffers generate fresh buffers on the next dirty render. The base release runs
            // last.
            if (vertexBuffer >= 0)
            {
                GL.DeleteBuffers(1, ref vertexBuffer);
                vertexBuffer = -1;
            }
            if (normalBuffer >= 0)
            {
                GL.DeleteBuffers(1, ref normalBuffer);
                normalBuffer = -1;
            }
            if (texCoordBuffer >= 0)
            {
                int n = 1;
                GL.DeleteBuffers(n, ref texCoordBuffer);
                texCoordBuffer = -1;
            }
            if (colorBuffer >= 0)
            {
                GL.DeleteBuffers(1, ref colorBuffer);
                colorBuffer = -1;
            }
            if (indexBuffer >= 0)
            {
                GL.DeleteBuffers(1, ref indexBuffer);
                indexBuffer = -1;
            }
            base.ReleaseBuffers();
        }

        protected override void Render()
        {
            try
            {
                // Dirty data is uploaded and drawn. Otherwise, indexed geometry draws from its
                // buffers using VertexCount, and everything else draws directly.
                if (vertexBufferDirty)
                {
                    UpdateBuffers();
                }
                else if (indexedDrawing)
                {
                    int count = VertexCount;
                    DrawBuffers(count);
                }
                else
                {
                    DrawDirect();
                }
            }
            catch (System.Exception exception)
            {
                // Errors, including the size checks in UploadBuffers, are logged to the console
                // and not rethrown, so one failed geometry does not stop the frame.
                System.Console.WriteLine(exception.Message + " rendering GL 2.0 VBO buffer");
            }
        }

        public override bool ShouldRender(Segment segment)
        {
            // Every segment is drawn, so no culling happens here.
            return true;
        }
    }

    internal partial class ArrayBufferGeometry : BufferedRenderBuffer
    {
        private PrimitiveType primitiveType;
        /// <summary>
        /// Lookup from a zero-based texture index to GL texture units 0 to 31, e.g. index 3 gives
        /// Texture3.
        /// </summary>
        private TextureUnit[] textureUnits = new TextureUnit[] { 
            TextureUnit.Texture0, TextureUnit.Texture1, TextureUnit.Texture2, TextureUnit.Texture3, TextureUnit.Texture4, TextureUnit.Texture5, TextureUnit.Texture6, TextureUnit.Texture7, TextureUnit.Texture8, TextureUnit.Texture9, TextureUnit.Texture10, TextureUnit.Texture11, TextureUnit.Texture12, TextureUnit.Texture13, TextureUnit.Texture14, TextureUnit.Texture15, 
            TextureUnit.Texture16, TextureUnit.Texture17, TextureUnit.Texture18, TextureUnit.Texture19, TextureUnit.Texture20, TextureUnit.Texture21, TextureUnit.Texture22, TextureUnit.Texture23, TextureUnit.Texture24, TextureUnit.Texture25, TextureUnit.Texture26, TextureUnit.Texture27, TextureUnit.Texture28, TextureUnit.Texture29, TextureUnit.Texture30, TextureUnit.Texture31
         };

        protected override void SetPrimitive(PrimitiveType2 primitive)
        {
            // Same mapping as VboGeometry: quads and triangles both become GL triangles, and a
            // value with no case changes nothing.
            switch (primitive)
            {
                case PrimitiveType2.PolygonQuads:
                    primitiveType = PrimitiveType.Triangles;
                    return;

                case PrimitiveType2.PolygonTriangles:
                    primitiveType = PrimitiveType.Triangles;
                    return;

                case PrimitiveType2.PolygonTriangleStrip:
                    primitiveType = PrimitiveType.TriangleStrip;
                    return;

                case PrimitiveType2.PolygonFan:
                    primitiveType = PrimitiveType.TriangleFan;
                    return;

                case PrimitiveType2.PolygonLines:
                    primitiveType = PrimitiveType.Lines;
                    return;

                case PrimitiveType2.PolygonLineStrip:
                    primitiveType = PrimitiveType.LineStrip;
                    return;

                case PrimitiveType2.Points:
                    primitiveType = PrimitiveType.Points;
                    return;
            }
        }

        public ArrayBufferGeometry(object Reference, PrimitiveType2 Primitive, int Count, int TexMaps = 1, params int[] TexMapSize) 
            : base(Reference, Primitive, Count, TexMaps, TexMapSize)
        {

        }

        protected override void ReleaseBuffers()
        {
            // Holds no GL buffers of its own to free, so it only forwards to the base.
            base.ReleaseBuffers();
        }

        protected override void Render()
        {
            try
            {
                // Draw errors are logged with an array-buffer tag and not rethrown.
                DrawArrays();
            }
            catch (System.Exception exception)
            {
                System.Console.WriteLine(exception.Message + " rendering GL 2.0 Array Buffer");
            }
        }

        public override bool ShouldRender(Segment segment)
        {
            // Every segment is drawn.
            return true;
        }
    }
}
