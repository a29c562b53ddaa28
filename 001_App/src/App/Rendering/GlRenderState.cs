/*
 * Applies fixed-function OpenGL state for the engine's render-state base class, turning engine
 * enums for depth comparison and texture blending into OpenTK calls. Depth test, depth write,
 * alpha test, face culling, line smoothing and line stipple are mirrored in private flags, so a
 * call that asks for the current value sends no GL command. The flags are updated only by these
 * methods, so they match the context only while nothing else changes that GL state. Depth
 * function, texture mode, line width and color are sent on every call.
 */
using System;
using OpenTK.Graphics.OpenGL;
using App.Geometry;

namespace App.Rendering
{
    class GlRenderState : Engine.Gl.OpenGlRenderState
    {
        #region Fields

        /// <summary>
        /// These starting values are treated as the context's initial state; for example,
        /// SetDepthTest(true) before any SetDepthTest(false) issues nothing.
        /// </summary>
        private bool mDepthTest = true;
        private bool mDepthWrite = true;
        private bool mAlphaTest = false;
        private bool mCullFace = true;
        private bool mLineSmooth = false;
        private bool mLineStipple = false;
        #endregion 

        #region CameraStore Implementations
        public override void SetDepthFunc(ComponentType func)
        {
            // Each listed comparison maps one-to-one to a GL depth function; any other value
            // leaves the current depth function unchanged.
            switch (func)
            {
                case ComponentType.CMPF_ALWAYS_FAIL:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Never);
                    break;
                case ComponentType.CMPF_ALWAYS_PASS:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Always);
                    break;
                case ComponentType.CMPF_EQUAL:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Equal);
                    break;
                case ComponentType.CMPF_GREATER:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Greater);
                    break;
                case ComponentType.CMPF_GREATER_EQUAL:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Gequal);
                    break;
                case ComponentType.CMPF_LESS:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Less);
                    break;
                case ComponentType.CMPF_LESS_EQUAL:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Lequal);
                    break;
                case ComponentType.CMPF_NOT_EQUAL:
                    OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Notequal);
                    break;
            }
        }

        public override void SetDepthTest(bool enable)
        {
            // The GL call happens only when the requested state differs from the cached flag, and
            // the flag is updated only after the call.
            if (enable != mDepthTest)
            {
                if (enable)
                    OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.DepthTest);
                else
                    OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.DepthTest);

                mDepthTest = enable;
            }
        }

        public override void SetDepthMask(bool enable)
        {
            // DepthMask takes the bool directly, so no enable/disable branch is needed here.
            if (enable != mDepthWrite)
            {
                OpenTK.Graphics.OpenGL.GL.DepthMask(enable);
                mDepthWrite = enable;
            }
        }

        public override void SetTextureBlendMode(DrawMode mode)
        {
            // Sets the texture environment mode for the active texture unit; TexEnv takes the mode
            // as an int, hence the casts, and values not listed here change nothing.
            switch (mode)
            {
                case DrawMode.Modulate:
                    OpenTK.Graphics.OpenGL.GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Modulate);
                    break;
                case DrawMode.Decal:
                    OpenTK.Graphics.OpenGL.GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Decal);
                    break;
                case DrawMode.Replace:
                    OpenTK.Graphics.OpenGL.GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Replace);
                    break;
                case DrawMode.Blend:
                    OpenTK.Graphics.OpenGL.GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Blend);
                    break;
                case DrawMode.Add:
                    OpenTK.Graphics.OpenGL.GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Add);
                    break;
                case DrawMode.Combine:
                    OpenTK.Graphics.OpenGL.GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Combine);
                    break;
            }
        }

        public override void SetAlphaTest(bool enable)
        {
            if (enable != mAlphaTest)
            {
                if (enable)
                {
                    OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.AlphaTest);
                    // The reference function is set each time the test is switched on: fragments
                    // pass only if alpha is greater than 0, so alpha 0.01 is drawn and alpha 0.0
                    // is discarded.
                    OpenTK.Graphics.OpenGL.GL.AlphaFunc(AlphaFunction.Greater, 0.0f);
                }
                else
                    OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.AlphaTest);

                mAlphaTest = enable;
            }
        }

        public override void SetCullFace(bool enable)
        {
            if (enable != mCullFace)
            {
                if (enable)
                    OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.CullFace);
                else
                    OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.CullFace);

                mCullFace = enable;
            }
        }

        /// <summary>
        /// Not cached; the width is sent on every call.
        /// </summary>
        public override void SetLineWidth(float width)
        {
            OpenTK.Graphics.OpenGL.GL.LineWidth(width);
        }

        public override void SetLineSmooth(bool enable)
        {
            if (enable != mLineSmooth)
            {
                if (enable)
                    OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.LineSmooth);
                else
                    OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.LineSmooth);

                mLineSmooth = enable;
            }
        }

        public override void SetLineStipple(int factor, short pattern)
        {
            // A factor of zero or below is how callers switch stippling off, and the pattern is
            // then ignored.
            if (factor > 0)
            {
                // Factor and pattern are sent only when stippling goes from off to on; a later
                // call with other values while it is on changes nothing. For example, (1, p)
                // followed by (2, q) keeps factor 1 and pattern p.
                if (!mLineStipple)
                {
                    OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.LineStipple);
                    OpenTK.Graphics.OpenGL.GL.LineStipple(factor, pattern);
                    mLineStipple = true;
                }
            }
            else
            {
                if (mLineStipple)
                {
                    // The flag is cleared before Disable, and both happen only if stippling was
                    // on.
                    mLineStipple = false;
                    OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.LineStipple);
                }
            }
        }

        /// <summary>
        /// Sets the current vertex color for later immediate-mode vertices; it is not cached.
        /// </summary>
        public override void SetColor3(float r, float g, float b)
        {
            OpenTK.Graphics.OpenGL.GL.Color3(r, g, b);
        }

        public override void SetColor4(float r, float g, float b, float a)
        {
            // Same as SetColor3 but with an alpha value, which the alpha test above compares
            // against 0.
            OpenTK.Graphics.OpenGL.GL.Color4(r, g, b, a);
        }

        #endregion
    }
}
