using System;
using bk;
using OpenTK.Graphics.OpenGL;

namespace Rendering
{
    /// <summary>
    /// A text cache object, used by <see cref="GlTextRenderer" />
    /// </summary>
    internal sealed class CachedText : IDisposable
    {
        // The renderer this object belongs to
        private GlTextRenderer renderer = null;

        private TextLayout text;
        public TextLayout Text
        { get { return text; } private set { text = value; } }

        /// <summary>
        /// Initialize a text cache object for the specified renderer
        /// </summary>
        public CachedText(GlTextRenderer renderer)
        {
            this.renderer = renderer;
        }

        /// <summary>
        /// Lays out the text in a sans-serif face of the font's size times the renderer's scale,
        /// in pixels.
        /// </summary>
        public void SetText(string text, Graphics.DrawableItem font, System.Drawing.StringFormat format)
        {
            using (System.Drawing.Font face = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, font.Size * renderer.Scale, System.Drawing.GraphicsUnit.Pixel))
                Text = new TextLayout(text, face, format);
        }

        /// <summary>
        /// Draws the text's texture 1:1 with its top left at x, y, tinted with the renderer's draw
        /// colour. Texturing is left on and the text's texture bound.
        /// </summary>
        public void Draw(Animation.Canvas target, int x, int y)
        {
            Engine.Resources.Texture2 texture = (Text.Material as Engine.Resources.MaterialDefinition).Textures[0].Texture;
            GL.Enable(EnableCap.Texture2D);
            GL.BindTexture(TextureTarget.Texture2D, texture.ID);
            System.Drawing.Color c = renderer.DrawColor;
            GL.Color4(c.R, c.G, c.B, c.A);
            GL.Begin(PrimitiveType.Quads);
            GL.TexCoord2(0f, 0f);
            GL.Vertex2(x, y);
            GL.TexCoord2(1f, 0f);
            GL.Vertex2(x + texture.Width, y);
            GL.TexCoord2(1f, 1f);
            GL.Vertex2(x + texture.Width, y + texture.Height);
            GL.TexCoord2(0f, 1f);
            GL.Vertex2(x, y + texture.Height);
            GL.End();
        }

        bool disposed = false;
        /// <summary>
        /// Only a manual dispose releases the text layout; the finalizer path changes nothing. The
        /// flag makes repeated calls no-ops.
        /// </summary>
        void Dispose(bool manual)
        {
            if (!disposed)
            {
                if (manual)
                {
                    Text.Dispose();
                    Text = null;
                    renderer = null;
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Deallocate all resources used by this renderable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Report that this renderable was not disposed
        /// </summary>
        ~CachedText()
        {
            // Runs only for objects never disposed, since Dispose suppresses finalization.
            System.Console.WriteLine("[Warning] Resource leaked: {0}", GetType());
        }
    }
}
