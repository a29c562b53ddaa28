/*
 * Implements the texture contract with OpenTK OpenGL calls, largely in fixed-function style. The
 * 2D and 3D uploads bind the texture to Texture0, enable its target on the unit that
 * TextureUnits[0] maps to, set filters and wrap, upload level 0 with TexImage, then call
 * GenerateMipmaps, so the filter chosen and the mip levels present stay in step. The 1D uploads
 * use fixed linear filters and build no mipmaps. ConfigureTexGen and ResetTextureMatrix switch to
 * the texture matrix and return to Modelview, and the shadow-compare pair sets and restores depth,
 * alpha and blend state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIVIK.Core;
using OpenTK.Graphics.OpenGL;

namespace App.Graphics
{
    partial class GlTextureOperations : App.Geometry.TextureOperations
    {
        /// <summary>
        /// SetTextureEnabled casts entries of TextureUnits straight to TextureUnit, so they must
        /// hold GL unit enum values such as TextureUnit.Texture0 rather than 0-based unit indices.
        /// </summary>
        public static Placeholder TextureUnits;
        /// <summary>
        /// Internal format for the pointer-based Upload2D and both Upload1D overloads; the
        /// HeightMap 2D upload and both 3D uploads pick their own format.
        /// </summary>
        static PixelInternalFormat defaultInternalFormat;

        public override void SetTextureEnabled(int textureId, App.Geometry.TextureParameter textureType, bool enabled)
        {
            // textureId is a key into TextureUnits, not a GL texture name; the uploads pass 0, so
            // they enable the target on whatever unit entry 0 maps to.
            int unit = TextureUnits[textureId];
            GL.ActiveTexture((TextureUnit)unit);
            // A textureType outside the three cases keeps this Texture2D default; the 3D case uses
            // the EXT enable cap.
            EnableCap cap = EnableCap.Texture2D;
            switch (textureType)
            {
                case App.Geometry.TextureParameter.GL_TEXTURE_1D:
                    cap = EnableCap.Texture1D;
                    break;

                case App.Geometry.TextureParameter.GL_TEXTURE_2D:
                    cap = EnableCap.Texture2D;
                    break;

                case App.Geometry.TextureParameter.GL_TEXTURE_3D:
                    cap = EnableCap.Texture3DExt;
                    break;
            }

            if (enabled)
            {
                GL.Enable(cap);
            }
            else
            {
                GL.Disable(cap);
            }
        }

        public override void DeleteTexture(int textureId) { GL.DeleteTexture(textureId); }

        /// <summary>
        /// Magnification is always linear and only minification follows the Mipmapping choice. The
        /// three mipmapped modes need mip levels, which GenerateMipmaps builds after the image
        /// upload; Linear samples level 0 only. A value outside these four leaves the min filter
        /// unchanged.
        /// </summary>
        void SetFilter(TextureTarget target, Mipmapping mipmap)
        {
            GL.TexParameter(target, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            switch (mipmap)
            {
                case Mipmapping.Nearest:
                    GL.TexParameter(target, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.NearestMipmapNearest);
                    return;
                case Mipmapping.Bilinear:
                    GL.TexParameter(target, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.LinearMipmapNearest);
                    return;
                case Mipmapping.Trilinear:
                    GL.TexParameter(target, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.LinearMipmapLinear);
                    return;
                case Mipmapping.Linear:
                    GL.TexParameter(target, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                    return;
            }
        }

        void GenerateMipmaps(TextureTarget target, Mipmapping mipmap)
        {
            // Linear is the one mode whose min filter ignores mip levels, so it alone skips
            // generation. Levels are derived from the level-0 image, so this must run after
            // TexImage; targets other than 2D and 3D get no mipmaps.
            if (mipmap != Mipmapping.Linear)
            {
                switch (target)
                {
                    case TextureTarget.Texture2D:
                        {
                            GL.GenerateMipmap(GenerateMipmapTarget.Texture2D);
                            break;
                        }

                    case TextureTarget.Texture3D:
                        {
                            GL.GenerateMipmap(GenerateMipmapTarget.Texture3D);
                            break;
                        }
                }

                return;
            }
        }

        public override void Upload3D(int arrayId, int width, int height, int depth, Mipmapping mipmap, bool repeat)
        {
            // Filter and wrap are set on the bound texture before its storage is allocated; GL
            // keeps them as texture state.
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_3D, arrayId);
            SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_3D, true);
            SetFilter(TextureTarget.Texture3D, mipmap);
            SetWrap(TextureTarget.Texture3D, repeat);
            // A null pointer allocates width by height by depth RGBA byte storage whose contents
            // stay undefined until written.
            GL.TexImage3D(TextureTarget.Texture3D, 0, PixelInternalFormat.Rgba, width, height, depth, 0, PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
            GenerateMipmaps(TextureTarget.Texture3D, mipmap);
            return;
        }

        public override void Upload3D(int arrayId, Engine.Resources.HeightMap[] images, Mipmapping mipmap, bool repeat)
        {
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_3D, arrayId);
            SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_3D, true);
            // Every image is taken as one slice with the byte size of images[0]; an empty array
            // throws here. Example: three 64 by 64 RGBA slices of 16384 bytes give a 49152-byte
            // buffer with slices at offsets 0, 16384 and 32768.
            int sliceSize = images[0].Pixels.Length;
            int sliceCount = images.Length;
            int totalSize = sliceSize * sliceCount;
            byte[] data = new byte[totalSize];
            int offset = 0;
            foreach (Engine.Resources.HeightMap image in images)
            {
                image.Pixels.CopyTo(data, offset);
                offset += sliceSize;
            }

            int dataLength = data.Length;
            {
                // The managed bytes are copied into unmanaged memory for the call; TexImage3D
                // copies them into GL before returning, so the block can be freed once mipmaps are
                // built.
                IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(dataLength);
                System.Runtime.InteropServices.Marshal.Copy(data, 0, buffer, dataLength);
                SetFilter(TextureTarget.Texture3D, mipmap);
                SetWrap(TextureTarget.Texture3D, repeat);
                // Width and height come from images[0] and depth is the image count; source bytes
                // are read as RGBA while CompressedRgba lets the driver choose a compressed
                // storage format.
                GL.TexImage3D(TextureTarget.Texture3D, 0, PixelInternalFormat.CompressedRgba, images[0].Width, images[0].Height, images.Length, 0, PixelFormat.Rgba, PixelType.UnsignedByte, buffer);
                GenerateMipmaps(TextureTarget.Texture3D, mipmap);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
            }
        }

        public override void Upload2D(int texId, int width, int height, IntPtr pixels, App.Geometry.InternalFormat format, Mipmapping mipmap, bool repeat)
        {
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_2D, texId);
            SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_2D, true);
            SetFilter(TextureTarget.Texture2D, mipmap);
            SetWrap(TextureTarget.Texture2D, repeat);
            // format is cast directly to PixelFormat, so InternalFormat values must equal the
            // matching GL pixel-format constants, and pixels must point at width by height
            // unsigned-byte texels in that layout.
            GL.TexImage2D(TextureTarget.Texture2D, 0, defaultInternalFormat, width, height, 0, (PixelFormat)format, PixelType.UnsignedByte, pixels);
            GenerateMipmaps(TextureTarget.Texture2D, mipmap);
            return;
        }

        public override void Upload2D(int texId, Engine.Resources.HeightMap image, Mipmapping mipmap, bool repeat)
        {
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_2D, texId);
            SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_2D, true);
            SetFilter(TextureTarget.Texture2D, mipmap);
            SetWrap(TextureTarget.Texture2D, repeat);
            // A BPP of 3 selects RGB for both storage and source layout; any other value is read
            // as 4-byte RGBA.
            PixelInternalFormat internalFormat = PixelInternalFormat.Rgba;
            PixelFormat pixelFormat = PixelFormat.Rgba;
            int bytesPerPixel = image.BPP;
            if (bytesPerPixel == 3)
            {
                internalFormat = PixelInternalFormat.Rgb;
                pixelFormat = PixelFormat.Rgb;
            }

            GL.TexImage2D(TextureTarget.Texture2D, 0, internalFormat, image.Width, image.Height, 0, pixelFormat, PixelType.UnsignedByte, image.Pixels);
            GenerateMipmaps(TextureTarget.Texture2D, mipmap);
            return;
        }

        public override void Upload1D(int texId, int dim)
        {
            // No wrap mode or mipmaps are set on 1D textures; both filters are linear, so level 0
            // alone makes the texture complete.
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_1D, texId);
            SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_1D, true);
            // A null pointer allocates dim RGBA texels with undefined contents.
            GL.TexImage1D(TextureTarget.Texture1D, 0, defaultInternalFormat, dim, 0, PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
            GL.TexParameter(TextureTarget.Texture1D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture1D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            return;
        }

        public override void Upload1D(int texId, Engine.Resources.HeightMap image)
        {
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_1D, texId);
            SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_1D, true);
            // The image is laid out as one strip of width times height texels, so a 16 by 4 image
            // becomes 64 texels, and its bytes are read as RGBA whatever its BPP.
            GL.TexImage1D(TextureTarget.Texture1D, 0, defaultInternalFormat, image.Width * image.Height, 0, PixelFormat.Rgba, PixelType.UnsignedByte, image.Pixels);
            GL.TexParameter(TextureTarget.Texture1D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            // TextureMinFilter.Linear carries the same GL_LINEAR value as TextureMagFilter.Linear,
            // so this sets a linear mag filter.
            GL.TexParameter(TextureTarget.Texture1D, TextureParameterName.TextureMagFilter, (int)TextureMinFilter.Linear);
        }

        public override void ConfigureTexGen(App.Geometry.BufferUsage type, bool s, bool t, bool r, bool q, App.Geometry.Matrix4 model, App.Geometry.Matrix4 projection)
        {
            // GL_EYE_LINEAR and GL_NORMAL_MAP both map to eye-linear; any other type, GL_NONE
            // included, leaves mode at 0.
            int mode = 0;
            switch (type)
            {
                case App.Geometry.BufferUsage.GL_OBJECT_LINEAR:
                    mode = (int)TextureGenMode.ObjectLinear;
                    break;
                case App.Geometry.BufferUsage.GL_EYE_LINEAR:
                case App.Geometry.BufferUsage.GL_NORMAL_MAP:
                    mode = (int)TextureGenMode.EyeLinear;
                    break;
                case App.Geometry.BufferUsage.GL_SPHERE_MAP:
                    mode = (int)TextureGenMode.SphereMap;
                    break;
                case App.Geometry.BufferUsage.GL_REFLECTION_MAP:
                    mode = (int)TextureGenMode.ReflectionMap;
                    break;
            }

            // A non-null model turns on all four coordinates whatever the flags say; GL_NONE is
            // checked afterwards, so it wins and switches all four off.
            if (model != null)
            {
                q = true;
                r = true;
                t = true;
                s = true;
            }

            if (type == App.Geometry.BufferUsage.GL_NONE)
            {
                q = false;
                r = false;
                t = false;
                s = false;
            }

            // Each enabled coordinate gets the same mode; a disabled one only has generation
            // switched off and keeps any earlier mode.
            if (s)
            {
                GL.TexGen(TextureCoordName.S, TextureGenParameter.TextureGenMode, mode);
                GL.Enable(EnableCap.TextureGenS);
            }
            else
            {
                GL.Disable(EnableCap.TextureGenS);
            }

            if (t)
            {
                GL.TexGen(TextureCoordName.T, TextureGenParameter.TextureGenMode, mode);
                GL.Enable(EnableCap.TextureGenT);
            }
            else
            {
                GL.Disable(EnableCap.TextureGenT);
            }

            if (r)
            {
                GL.TexGen(TextureCoordName.R, TextureGenParameter.TextureGenMode, mode);
                GL.Enable(EnableCap.TextureGenR);
            }
            else
            {
                GL.Disable(EnableCap.TextureGenR);
            }

            if (q)
            {
                GL.TexGen(TextureCoordName.Q, TextureGenParameter.TextureGenMode, mode);
                GL.Enable(EnableCap.TextureGenQ);
            }
            else
            {
                GL.Disable(EnableCap.TextureGenQ);
            }

            if (model != null)
            {
                // The texture matrix becomes Translate(0.5) times Scale(0.5) times model times
                // projection; GL post-multiplies, so a coordinate passes through projection, then
                // model, then the bias mapping -1..1 to 0..1 (-1 to 0, 0 to 0.5, 1 to 1).
                GL.MatrixMode(MatrixMode.Texture);
                GL.LoadIdentity();
                GL.Translate(0.5, 0.5, 0.5);
                GL.Scale(0.5, 0.5, 0.5);
                GL.MultMatrix(model.ToArray());
                GL.MultMatrix(projection.ToArray());
                GL.MatrixMode(MatrixMode.Modelview);
                // Identity rows make S, T, R and Q the plain x, y, z and w eye coordinates. GL
                // transforms eye planes by the inverse of the modelview current at this call, so
                // that matrix fixes the space they start in; eye planes only act under eye-linear
                // mode.
                App.Geometry.Matrix4 planes = new App.Geometry.Matrix4(new double[] { 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0 });
                GL.TexGen(TextureCoordName.S, TextureGenParameter.EyePlane, planes.GetRow(0));
                GL.TexGen(TextureCoordName.T, TextureGenParameter.EyePlane, planes.GetRow(1));
                GL.TexGen(TextureCoordName.R, TextureGenParameter.EyePlane, planes.GetRow(2));
                GL.TexGen(TextureCoordName.Q, TextureGenParameter.EyePlane, planes.GetRow(3));
            }

            return;
        }

        public override void ResetTextureMatrix()
        {
            // Clears whatever ConfigureTexGen loaded and, like it, leaves the matrix mode at
            // Modelview.
            GL.MatrixMode(MatrixMode.Texture);
            GL.LoadIdentity();
            GL.MatrixMode(MatrixMode.Modelview);
        }

        public override void EnablePolygonOffset()
        {
            // Filled polygons get depth pushed back by 2 times their depth slope plus 2 units of
            // depth resolution; lines and points are untouched.
            GL.PolygonOffset(2.0f, 2.0f);
            GL.Enable(EnableCap.PolygonOffsetFill);
        }

        public override void DisablePolygonOffset() { GL.Disable(EnableCap.PolygonOffsetFill); }

        public override void EnableShadowCompare()
        {
            // These parameters go to the 2D texture bound on the active unit, so the depth texture
            // must be bound first. The fragment's R coordinate is compared with the stored depth
            // using LEQUAL, and Intensity copies the 0 or 1 result into all four channels.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureCompareMode, (int)TextureCompareMode.CompareRToTexture);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureCompareFunc, (int)DepthFunction.Lequal);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.DepthTextureMode, (int)PixelInternalFormat.Intensity);
            // The alpha test keeps only fragments whose compare result reaches 0.99, and the
            // LEQUAL depth test lets a pass over already drawn geometry succeed at equal depth.
            GL.AlphaFunc(AlphaFunction.Gequal, 0.99f);
            GL.Enable(EnableCap.AlphaTest);
            GL.Enable(EnableCap.Blend);
            GL.DepthFunc(DepthFunction.Lequal);
            return;
        }

        public override void DisableShadowCompare()
        {
            // Restores no-compare state on the bound 2D texture, disables alpha test and blending,
            // and returns depth testing to LESS, GL's default.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureCompareMode, (int)TextureCompareMode.None);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureCompareFunc, (int)DepthFunction.Always);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.DepthTextureMode, (int)PixelInternalFormat.Luminance);
            GL.Disable(EnableCap.AlphaTest);
            GL.AlphaFunc(AlphaFunction.Always, 1.0f);
            GL.Disable(EnableCap.Blend);
            GL.DepthFunc(DepthFunction.Less);
        }

        void SetWrap(TextureTarget target, bool repeat)
        {
            // true selects repeat and false clamp-to-edge; only S and T are set, so a 3D texture's
            // R wrap keeps its existing value.
            if (!repeat)
            {
                GL.TexParameter(target, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
                GL.TexParameter(target, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
                return;
            }

            GL.TexParameter(target, TextureParameterName.TextureWrapS, (int)TextureWrapMode.Repeat);
            GL.TexParameter(target, TextureParameterName.TextureWrapT, (int)TextureWrapMode.Repeat);
            return;
        }

        public override void ReadTexture(int texId, int width, int height, bool luminance, ref byte[] target)
        {
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_2D, texId);
            // Pack alignment 1 makes returned rows tightly packed, so a 3-texel luminance row is 3
            // bytes rather than padded to 4.
            GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
            PixelFormat format;
            if (!luminance)
            {
                format = PixelFormat.Bgra;
            }
            else
            {
                format = PixelFormat.Luminance;
            }

            // GetTexImage writes the whole level-0 image, so target must hold at least its texel
            // count times 4 bytes for BGRA or times 1 for luminance; BGRA yields bytes in blue,
            // green, red, alpha order.
            GL.GetTexImage(TextureTarget.Texture2D, 0, format, PixelType.UnsignedByte, target);
        }

        public override void ReadTexture(int texId, int width, int height, ref float[] target)
        {
            BindTextureUnit((int)TextureUnit.Texture0, App.Geometry.TextureParameter.GL_TEXTURE_2D, texId);
            // One float per texel comes back from the depth component; float rows are multiples of
            // 4 bytes, so pack alignments up to 4 add no row padding.
            GL.GetTexImage(TextureTarget.Texture2D, 0, PixelFormat.DepthComponent, PixelType.Float, target);
        }
    }
}
