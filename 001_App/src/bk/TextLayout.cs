using System;
using System.Drawing;
using System.Drawing.Imaging;
using Engine.Resources;

namespace bk
{
    /// <summary>
    /// A string measured and drawn once with GDI+, white on transparent, and kept as the texture
    /// of its material.
    /// </summary>
    internal class TextLayout : IDisposable
    {
        private Texture2 texture;

        private float textWidth;
        public float TextWidth { get { return textWidth; } }

        private float textHeight;
        public float TextHeight { get { return textHeight; } }

        private MaterialBase material;
        public MaterialBase Material { get { return material; } }

        /// <summary>
        /// The bitmap is the measured size rounded up, at least 2 x 2 so the texture is 2D.
        /// </summary>
        public TextLayout(string text, Font font, StringFormat format)
        {
            SizeF size;
            using (Bitmap probe = new Bitmap(1, 1))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(probe))
                size = g.MeasureString(text, font, PointF.Empty, format);
            textWidth = size.Width;
            textHeight = size.Height;
            Bitmap bmp = new Bitmap(Math.Max(2, (int)Math.Ceiling(size.Width)), Math.Max(2, (int)Math.Ceiling(size.Height)), PixelFormat.Format32bppArgb);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.DrawString(text, font, Brushes.White, PointF.Empty, format);
            }
            HeightMap image = new HeightMap(bmp, true, 1, 1);
            texture = new Texture2(PELRIVIK.Core.Mipmapping.None, false, new[] { image });
            image.Dispose();
            bmp.Dispose();
            material = new MaterialDefinition(texture, null, null, null, null, 10, true);
        }

        public void Dispose()
        {
            texture.Dispose();
        }
    }
}
