/*
 * Sends fixed-function GL state and keeps the last values sent in fields. SetShadeMode, SetBlend
 * and SetBlendChannels use those fields to skip GL calls that would change nothing. Initialize
 * pushes the cached flags to GL unconditionally, so after it GL and the cache agree.
 */
namespace Engine.Gl
{
    using OpenTK.Graphics.OpenGL;
    using App.Geometry;

    internal partial class OpenGlRenderState
    {
        /// <summary>
        /// Only the depth-test flag comes from the caller; the mask, alpha test, culling and blend
        /// are sent from their cached fields whatever GL held before.
        /// </summary>
        public override void Initialize(bool depthTest)
        {
            depthTestEnabled = depthTest;
            if (depthTest) GL.Enable(EnableCap.DepthTest); else GL.Disable(EnableCap.DepthTest);
            GL.DepthMask(depthMaskEnabled);
            if (alphaTestEnabled) GL.Enable(EnableCap.AlphaTest); else GL.Disable(EnableCap.AlphaTest);
            if (cullFaceEnabled) GL.Enable(EnableCap.CullFace); else GL.Disable(EnableCap.CullFace);
            if (blendEnabled) GL.Enable(EnableCap.Blend); else GL.Disable(EnableCap.Blend);
        }

        /// <summary>
        /// Sent to both faces on every call, with no cache; shininess is passed as a float.
        /// </summary>
        public override void SetMaterial(Color42 ambient, Color42 diffuse, Color42 specular, Color42 emission, int shininess)
        {
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, new float[] { ambient.Red, ambient.Green, ambient.Blue, ambient.Alpha });
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, new float[] { diffuse.Red, diffuse.Green, diffuse.Blue, diffuse.Alpha });
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new float[] { specular.Red, specular.Green, specular.Blue, specular.Alpha });
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Emission, new float[] { emission.Red, emission.Green, emission.Blue, emission.Alpha });
            GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, (float)shininess);
        }

        /// <summary>
        /// glPolygonMode for the faces the projection names; sent only when either changes.
        /// </summary>
        public override void SetShadeMode(ShadeMode shadeMode, Projection projection)
        {
            if (shadeMode != this.shadeMode || projection != this.projection)
            {
                // Front and Back name that face, and any other projection names both; Line and
                // Point choose their mode, and any other shade mode fills.
                MaterialFace face = projection == Projection.Front ? MaterialFace.Front : projection == Projection.Back ? MaterialFace.Back : MaterialFace.FrontAndBack;
                PolygonMode mode = shadeMode == ShadeMode.Line ? PolygonMode.Line : shadeMode == ShadeMode.Point ? PolygonMode.Point : PolygonMode.Fill;
                GL.PolygonMode(face, mode);
                this.shadeMode = shadeMode;
                this.projection = projection;
            }
        }

        public override void SetBlend(bool enable)
        {
            if (enable != blendEnabled)
            {
                if (enable)
                {
                    GL.Enable(EnableCap.Blend);
                }
                else
                {
                    GL.Disable(EnableCap.Blend);
                }
                blendEnabled = enable;
            }
        }

        /// <summary>
        /// Red, Green, Blue and Alpha stand for the factors source colour, one minus source colour,
        /// source alpha and one minus source alpha, in GL's order.
        /// </summary>
        public override void SetBlendChannels(bool enable, ChannelIndex source = ChannelIndex.Blue, ChannelIndex destination = ChannelIndex.Alpha)
        {
            if (enable)
            {
                // The factor is the channel's enum value added to SrcColor; GL numbers SrcColor,
                // OneMinusSrcColor, SrcAlpha and OneMinusSrcAlpha consecutively. By the summary,
                // the defaults Blue and Alpha give the usual alpha blend.
                GL.BlendFunc((BlendingFactorSrc)((int)BlendingFactorSrc.SrcColor + (int)source), (BlendingFactorDest)((int)BlendingFactorDest.SrcColor + (int)destination));
            }
            // BlendFunc above is sent on every enabling call so the factors can change; the enable
            // flag is cached, and SetBlend filters it again against blendEnabled.
            if (enable != blendChannelsEnabled)
            {
                blendChannelsEnabled = enable;
                SetBlend(enable);
            }
        }
    }
}
