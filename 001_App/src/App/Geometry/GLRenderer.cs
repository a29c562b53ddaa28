/*
 * Declares two abstract contracts that renderer code calls without depending on a graphics API.
 * TextureOperations covers creating and deleting textures, uploading 1D, 2D and 3D data either as
 * empty storage of a given size or from HeightMap images, filtering and wrap setup,
 * texture-coordinate generation from model and projection matrices, polygon offset, depth
 * comparison for shadows and reading texels back. RenderStateOperations covers clip planes,
 * viewport, scissor and resetting that state. GlTextureOperations and GlRenderStateOperations
 * supply the OpenGL versions.
 */
using System;
using PELRIVIK.Core;
using Engine.Resources;

namespace App.Geometry
{
    abstract class TextureOperations
    {
        public abstract void SetTextureEnabled(int texture_id, TextureParameter texture_type, bool enabled);
        public abstract void BindTextureUnit(int tuid, TextureParameter target, int id);
        public abstract int CreateTexture();
        public abstract void DeleteTexture(int texture_id);
        /// <summary>
        /// The size-only overload allocates storage without data, while the HeightMap[] overload
        /// supplies one image per slice; in the OpenGL version a true last flag selects repeat
        /// wrapping.
        /// </summary>
        public abstract void Upload3D(int array_id, int Width, int Height, int Depth, Mipmapping mipmap, bool ClampToEdge);
        public abstract void Upload3D(int array_id, HeightMap[] Images, Mipmapping mipmap, bool ClampToEdge);
        public abstract void Upload2D(int tex_id, int width, int height, Mipmapping mipmap, bool Compress, bool gamma, bool clamp, bool scale);
        public abstract void Upload2D(int tex_id, int width, int height, System.IntPtr pixels, InternalFormat type, Mipmapping mipmap, bool ClampToEdge);
        public abstract void Upload2D(int tex_id, HeightMap img, Mipmapping mipmap, bool ClampToEdge);
        public abstract void Upload1D(int tex_id, HeightMap bytes);
        public abstract void Upload1D(int tex_id, int dim);
        public abstract void ConfigureTexGen(BufferUsage type, bool s, bool t, bool r, bool q, Matrix4 model, Matrix4 projection);
        public abstract void ResetTextureMatrix();
        public abstract void EnablePolygonOffset();
        public abstract void DisablePolygonOffset();
        public abstract void EnableShadowCompare();
        public abstract void DisableShadowCompare();
        /// <summary>
        /// In the OpenGL version the target array is filled in place, so the caller must allocate
        /// it large enough beforehand.
        /// </summary>
        public abstract void ReadTexture(int tex_id, int width, int height, bool lum, ref byte[] target);
        public abstract void ReadTexture(int tex_id, int width, int height, ref float[] target);
    }

    abstract class RenderStateOperations
    {
        public abstract void SetCapability(int id, bool enable);
        public abstract void SetClipPlane(int plane, ClipEquation equation);
        public abstract int[] GetViewport();
        public abstract void SetViewport(int x, int y, int width, int height);
        public abstract void SetScissor(int x, int y, int width, int height);
        public abstract void EnableScissorTest();
        public abstract void ResetRenderState();
    }
}
