using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Engine.Resources;
using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Rendering
{
    /// <summary>
    /// This renderer implements all functionalities of <see cref="Renderer" />
    /// using OpenGL, keeping rendered texts as textures in a cache.
    /// </summary>
    internal partial class GlTextRenderer : Renderer
    {
        /// <summary>
        /// Sizes the vertex array: 1024 Vertex entries of 16 bytes each, 16384 bytes in all.
        /// </summary>
        private const int MaxQuads = 1024;

        private System.Drawing.Color currentColor;
        private int numverts;
        private readonly Vertex[] vertices;
        private readonly int vertexsize;
        private readonly Dictionary<Tuple<string, Graphics.DrawableItem>, CachedText> textTextures;
        private int drawcalls;
        private bool clipenabled;
        private bool texenabled;
        /// <summary>
        /// Static, so the record of the bound texture is shared by every instance and by
        /// LoadBitmapIntoTexture.
        /// </summary>
        private static int textureBound;
        private bool blendWasEnabled;
        private bool textureWasEnabled;
        private bool depthWasEnabled;
        private int savedTexture;
        private int vertexBuffer;
        private int quadCount;
        private float depth;
        private bool RestoreRenderState;
        private System.Drawing.StringFormat StringFormat;

        /// <summary>
        /// Initialize a new <see cref="GlTextRenderer"/> instance, with optional
        /// restoring of render state after drawing (true by default)
        /// </summary>
        public GlTextRenderer(bool restoreRenderState = true)
        {
            vertices = new Vertex[MaxQuads];
            // Pack = 1 on Vertex gives two 2-byte shorts, two 4-byte floats and four bytes: 16
            // bytes with no padding.
            vertexsize = System.Runtime.InteropServices.Marshal.SizeOf(vertices[0]);
            textTextures = new Dictionary<Tuple<string, Graphics.DrawableItem>, CachedText>();
            // Typographic format drops the extra padding GDI+ adds around measured text, and
            // MeasureTrailingSpaces makes trailing spaces count toward the width.
            StringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            StringFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
            RestoreRenderState = restoreRenderState;
        }

        /// <summary>
        /// Deallocates all resources used by this renderer instance
        /// </summary>
        public override void Dispose()
        {
            // Cached text textures are disposed before the base class releases its own resources.
            ClearTextCache();
            base.Dispose();
        }

        /// <summary>
        /// Get the size of the text render cache, as a count of rendered texts
        /// stored as textures on the graphics card
        /// </summary>
        public int TextCacheSize
        {
            get { return textTextures.Count; }
        }

        /// <summary>
        /// Get the number of draw calls used by this renderer since last presentation
        /// </summary>
        public int DrawCallCount
        {
            get { return drawcalls; }
        }

        /// <summary>
        /// Get the number of vertices used by this renderer since last presentation
        /// </summary>
        public int VertexCount
        {
            get { return numverts; }
        }

        /// <summary>
        /// Clear the text render cache, destroying all cached text renders
        /// </summary>
        public void ClearTextCache()
        {
            // Every entry is disposed before the dictionary is emptied, and TextCacheSize is 0
            // afterwards.
            foreach (CachedText t in textTextures.Values)
                t.Dispose();
            textTextures.Clear();
        }


        public override void FillRect(Rectangle r)
        {
            // Queued textured quads are flushed while texturing is still on, so they keep their
            // texture. The rectangle is then drawn untextured.
            if (texenabled)
            {
                Flush();
                GL.Disable(EnableCap.Texture2D);
                texenabled = false;
            }
            r = ToScreen(r);
            DrawTexture(r, 0f, 0f, 1f, 1f);
        }

        /// <summary>
        /// Get if the clipping area is enabled (true if <see cref="Renderer.BeginFrame" /> has been called)
        /// </summary>
        public bool ClipEnabled { get { return clipenabled; } }


        public override void BeginFrame()
        {
            clipenabled = true;
        }


        public override void EndFrame()
        {
            clipenabled = false;
        }


        public override void DrawImage(Graphics.RenderTarget texture, Rectangle r, float x = 0f, float y = 0f, float w = 1f, float h = 1f)
        {
            // With no texture ID stored (never loaded, failed, or unregistered), a highlight is
            // drawn in its place.
            if (texture.RendererData == null)
            {
                DrawHighlight(r);
                return;
            }
            int textureID = (int)texture.RendererData;
            r = ToScreen(r);
            bool textureChanged = textureID != textureBound;
            // If the texture is the same and texturing is already on, the quad joins the current
            // batch without a flush.
            if (texenabled && !textureChanged)
            {
                DrawTexture(r, x, y, w, h);
                return;
            }
            // Queued quads were built for the old binding, so they are drawn before the state
            // changes.
            Flush();
            if (!texenabled)
            {
                GL.Enable(EnableCap.Texture2D);
                texenabled = true;
            }
            if (textureChanged)
            {
                GL.BindTexture(TextureTarget.Texture2D, textureID);
                textureBound = textureID;
            }
            DrawTexture(r, x, y, w, h);
        }

        #region Text rendering

        public override bool IsFontSupported(Graphics.DrawableItem font)
        {
            return true; // We use a texture cache, so every font is renderable
        }


        public override void UseFont(Graphics.DrawableItem font)
        {
            font.RendererData = null; // No font data needs to be stored
        }


        public override System.Drawing.Point MeasureText(Graphics.DrawableItem font, string text)
        {
            // Measuring creates and caches the text texture just as drawing does.
            CachedText t = GetTextRenderable(text, font);
            // Math.Round uses banker's rounding: a width of 12.5 gives 12, and 13.5 gives 14.
            return new System.Drawing.Point((int)Math.Round(t.Text.TextWidth), (int)Math.Round(t.Text.TextHeight));
        }


        public override void DrawText(Graphics.DrawableItem font, System.Drawing.Point p, string text)
        {
            // Pending quads are drawn first, because drawing the text changes the texture state.
            Flush();
            CachedText t = GetTextRenderable(text, font);
            t.Draw(Target, p.X, p.Y);
            // Texturing is recorded as on and the text's first texture as bound, so a following
            // DrawImage with that ID skips the rebind.
            texenabled = true;
            textureBound = (t.Text.Material as MaterialDefinition).Textures[0].Texture.ID;
        }

        // Get a CachedText for the specified text and font. Creates a new one if none can be found.
        private CachedText GetTextRenderable(string text, Graphics.DrawableItem font)
        {
            CachedText r = null;
            // The key pairs the string with the font, and each item is compared by its Equals.
            // Entries are never evicted, so each distinct text stays on the card until
            // ClearTextCache.
            Tuple<string, Graphics.DrawableItem> k = new Tuple<string, Graphics.DrawableItem>(text, font);
            if (!textTextures.TryGetValue(k, out r))
            {
                CachedText nr = new CachedText(this);
                nr.SetText(text, font, StringFormat);
                textTextures[k] = nr;
                r = nr;
            }
            return r;
        }

        #endregion


        internal static void LoadBitmapIntoTexture(Graphics.RenderTarget texture, Bitmap bmp)
        {
            System.Drawing.Imaging.PixelFormat format = System.Drawing.Imaging.PixelFormat.Undefined;
            switch (bmp.PixelFormat)
            {
                // 24-bit pixels are read back as 32bppArgb, so GDI+ converts them to four bytes
                // per pixel with alpha added, and one upload path covers both formats.
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    format = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    format = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                    break;
                default:
                    // No GL texture is created and RendererData is left as it was.
                    texture.Failed = true; // Unsupported bitmap format
                    return; // Encountered a problem.
            }

            OpenTK.Graphics.OpenGL.GL.GenTextures(1, out int id);
            OpenTK.Graphics.OpenGL.GL.BindTexture(TextureTarget.Texture2D, id);
            // Binding here changes the GL state, so the shared record is kept in step.
            textureBound = id;
            // Nearest filtering with only level 0 uploaded keeps the texture complete without
            // mipmaps.
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);
            OpenTK.Graphics.OpenGL.GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Nearest);

            texture.RendererData = id; // Store the texture ID as the RendererData

            texture.Width = bmp.Width;
            texture.Height = bmp.Height;

            System.Drawing.Imaging.BitmapData data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
            System.Drawing.Imaging.ImageLockMode.ReadOnly, format);

            switch (format)
            {
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    // 32bppArgb is stored in memory as B, G, R, A per pixel, hence the Bgra source
                    // format.
                    OpenTK.Graphics.OpenGL.GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, texture.Width, texture.Height,
                    0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                    break;
            }

            // TexImage2D has already copied the pixels, so the bits can be unlocked and the bitmap
            // disposed.
            bmp.UnlockBits(data);
        }


        public override void RegisterTarget(Graphics.RenderTarget texture)
        {
            Bitmap bmp;
            try
            {
                // The target's Name is used as the file path. Any load error marks the target
                // Failed and creates no texture.
                bmp = new Bitmap(texture.Name);
            }
            catch (Exception)
            {
                texture.Failed = true;
                return;
            }

            LoadBitmapIntoTexture(texture, bmp);
            bmp.Dispose();
        }


        public override void LoadStream(Graphics.RenderTarget texture, Stream stream)
        {
            Bitmap bmp;
            try
            {
                // GDI+ needs the stream for as long as the bitmap lives, and the bitmap is
                // disposed only after the upload.
                bmp = new Bitmap(stream);
            }
            catch (Exception)
            {
                texture.Failed = true;
                return;
            }

            LoadBitmapIntoTexture(texture, bmp);
            bmp.Dispose();
        }


        public override void UnregisterTarget(Graphics.RenderTarget texture)
        {
            // Repeated calls do nothing, because RendererData is cleared after deletion.
            if (texture.RendererData == null)
                return;
            int id = (int)texture.RendererData;
            if (id == 0) // Either the texture has been deallocated already, or it failed to load
                return;

            OpenTK.Graphics.OpenGL.GL.DeleteTextures(1, ref id);
            texture.RendererData = null; // Now unused
        }


        /// <summary>
        /// Pack = 1 fixes the layout at 16 bytes, which is the value vertexsize receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Vertex
        {
            public short x, y;
            public float u, v;
            public byte r, g, b, a;
        }
    }
}
