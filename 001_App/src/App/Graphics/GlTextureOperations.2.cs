/*
 * Wraps the GL texture calls for creating texture names, binding a texture to a unit and
 * allocating empty 2D storage. Upload2D binds the texture on unit 0 and then sets its filter, wrap
 * and storage. It therefore leaves unit 0 active with that texture bound. ToTextureTarget turns
 * the engine's target values into GL targets for binding.
 */
using System;
using PELRIVIK.Core;
using OpenTK.Graphics.OpenGL;

namespace App.Graphics
{
    partial class GlTextureOperations
    {
        static GlTextureOperations()
        {
            // Upload2D uses this plain RGBA internal format for colour textures.
            defaultInternalFormat = PixelInternalFormat.Rgba;
        }

        /// <summary>
        /// tuid is the GL unit itself (TextureUnit.Texture0 + n). Targets other than 1D and 3D
        /// bind as Texture2D, as in SetTextureEnabled.
        /// </summary>
        public override void BindTextureUnit(int tuid, App.Geometry.TextureParameter target, int id)
        {
            GL.ActiveTexture((TextureUnit)tuid);
            GL.BindTexture(ToTextureTarget(target), id);
        }

        public override int CreateTexture() { return GL.GenTexture(); }

        /// <summary>
        /// Allocates level 0 with no data: RGBA, or luminance when monochrome, or a depth target
        /// (24-bit depth, packed with 8-bit stencil when stencil is set) when depth is set.
        /// </summary>
        public override void Upload2D(int texId, int width, int height, Mipmapping mipmap, bool repeat, bool depth, bool stencil, bool monochrome)
        {
            // The filter, wrap and storage calls below act on the texture bound to the active
            // unit, so it must be bound here first.
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_2D, texId);
            SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_2D, true);
            SetFilter(TextureTarget.Texture2D, mipmap);
            SetWrap(TextureTarget.Texture2D, repeat);
            // Depth is checked before monochrome, so with both flags set a depth texture is
            // allocated.
            if (depth)
            {
                if (stencil)
                {
                    GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Depth24Stencil8, width, height, 0, PixelFormat.DepthStencil, PixelType.UnsignedInt248, IntPtr.Zero);
                }
                else
                {
                    // Without stencil the texture holds only 24-bit depth; with stencil both share
                    // one packed 32-bit texel.
                    GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.DepthComponent24, width, height, 0, PixelFormat.DepthComponent, PixelType.Float, IntPtr.Zero);
                }
            }
            else if (monochrome)
            {
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Luminance, width, height, 0, PixelFormat.Luminance, PixelType.UnsignedByte, IntPtr.Zero);
            }
            else
            {
                GL.TexImage2D(TextureTarget.Texture2D, 0, defaultInternalFormat, width, height, 0, PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
            }
            // This comes after level 0 has been allocated, so there is a base level to build from.
            GenerateMipmaps(TextureTarget.Texture2D, mipmap);
        }

        static TextureTarget ToTextureTarget(App.Geometry.TextureParameter target)
        {
            switch (target)
            {
                case App.Geometry.TextureParameter.GL_TEXTURE_1D:
                    return TextureTarget.Texture1D;
                case App.Geometry.TextureParameter.GL_TEXTURE_3D:
                    return TextureTarget.Texture3D;
            }
            // Any value other than 1D or 3D falls back to Texture2D.
            return TextureTarget.Texture2D;
        }
    }
}
