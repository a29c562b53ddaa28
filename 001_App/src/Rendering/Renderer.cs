/*
 * A base renderer whose primitives are empty virtuals, and whose shapes, borders, pixels and
 * rectangle-glyph text are all built from FillRect, so a subclass that overrides FillRect gets
 * every other drawing call. Drawing coordinates go through an accumulated offset and then a scale
 * factor. A clip rectangle is kept alongside and can be narrowed against the current offset by
 * ClipTo. The Theme helper is opened in the constructor and closed in Dispose, and both steps do
 * nothing while Theme stays null as it does here.
 */
using System;
using System.IO;
using System.Drawing;

using Graphics;
using Rendering;

namespace Rendering
{
    /// <summary>
    /// Basic renderer.
    /// </summary>
    internal partial class Renderer : IDisposable
    {
        public Animation.Canvas Target;
        /// <summary>
        /// Grows through Offset and is added to local coordinates before Scale is applied.
        /// </summary>
        Point offset;
        Rectangle clip;
        float scale;
        Color color;
        /// <summary>
        /// Render scale.
        /// </summary>
        public float Scale { get { return scale; } set { scale = value; } }
        /// <summary>
        /// Basic constructor.
        /// </summary>
        protected Renderer()
        {
            offset = Point.Empty;
            // A scale of 1 makes the screen transforms add the offset and round.
            Scale = 1;
            // Theme is virtual, so here a subclass override runs before that subclass's own
            // constructor body has run.
            if (Theme != null)
            {
                Theme.Open();
            }
        }
        /// <summary>
        /// Releases the object.
        /// </summary>
        public virtual void Dispose()
        {
            if (Theme != null)
            {
                Theme.Close();
            }
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Clipping rectangle.
        /// </summary>
        public Rectangle ClipRegion
        {
            get { return clip; }
            set { clip = value; }
        }
        /// <summary>
        /// Indicates whether the clip region has a visible area.
        /// </summary>
        public bool ClipRegionVisible
        {
            get
            {
                // A zero or negative width or height, as ClipTo can produce, counts as not
                // visible.
                return clip.Width > 0 && clip.Height > 0;
            }
        }
        #region LOW LEVEL STUFF
        /// <summary>
        /// FillBox is empty and does not forward to FillRect.
        /// </summary>
        public virtual void FillBox(int x, int y, int width, int height) { }
        /// <summary>
        /// Fill the rectangle with solid color.
        /// </summary>
        public virtual void FillRect(Rectangle rect) { }
        public virtual void BeginFrame() { }
        public virtual void EndFrame() { }
        /// <summary>
        /// Create texture.
        /// </summary>
        public virtual void RegisterTarget(RenderTarget target) { }
        /// <summary>
        /// Copy data to GPU
        /// </summary>
        public virtual void UploadData(RenderTarget target, byte[] data) { }
        /// <summary>
        /// Copy texture data from stream
        /// </summary>
        public virtual void LoadStream(RenderTarget target, Stream stream) { }
        /// <summary>
        /// Destroy texture
        /// </summary>
        public virtual void UnregisterTarget(RenderTarget target) { }
        /// <summary>
        /// Draw an image with specified transform.
        /// </summary>
        public virtual void DrawImage(RenderTarget target, Rectangle bounds, float u1 = 0f, float v1 = 0f, float u2 = 1f, float v2 = 1f) { }
        /// <summary>
        /// Fills the rectangle in red.
        /// </summary>
        public virtual void DrawHighlight(Rectangle rect)
        {
            // The color is set before FillRect so that the fill uses red.
            this.DrawColor = Color.Red;
            FillRect(rect);
        }
        /// <summary>
        /// Returns helper class.
        /// </summary>
        public virtual IEditorHost Theme { get { return null; } }

        /// <summary>
        /// Indicates whether the font is supported.
        /// </summary>
        public virtual bool IsFontSupported(DrawableItem font)
        {
            // Returns false in the base, so no font is treated as supported.
            return false;
        }
        /// <summary>
        /// Create a font instance (optional).
        /// </summary>
        public virtual void UseFont(DrawableItem font) { }
        /// <summary>
        /// Get text size.
        /// </summary>
        public virtual Point MeasureText(DrawableItem font, string text)
        {
            // Each character is taken as 0.4 of the scaled font size wide, e.g. size 10, scale 1
            // and "abc" give (12, 10); a null text throws.
            var size = new Point((int)(font.Size * Scale * text.Length * 0.4f), (int)(font.Size * Scale));
            return size;
        }
        /// <summary>
        /// Draw string on specified location using rectangles.
        /// </summary>
        public virtual void DrawText(DrawableItem font, Point location, string text)
        {
            // One character cell is 0.4 of this size wide and the full size high.
            var size = font.Size * Scale;
            for (var i = 0; i < text.Length; ++i)
            {
                switch (text[i])
                {
                    // A space draws nothing, but the next cell still moves along because positions
                    // come from the index i.
                    case ' ':
                        break;
                    default:
                        // Cell i starts 0.4 × size × i to the right and is 1 pixel narrower than
                        // its step, which leaves a gap between glyphs; with size 10 the cell is 3
                        // wide.
                        var glyph = GraphicsExtensions.ToRectangle(location.X + i * size * 0.4f, location.Y, size * 0.4f - 1f, size);
                        switch (text[i])
                        {
                            // These narrow letters become a 1-pixel-wide bar that keeps the full
                            // height, because the shortening below does not apply to them.
                            case 'l':
                            case 'i':
                            case '!':
                            case 't':
                                glyph.Width = 1;
                                break;
                            default:
                                // Other lowercase letters move down by half the size and lose 0.4
                                // of it in height, e.g. a 10-high cell starts 5 lower and is 6
                                // high.
                                if (text[i] >= 'a' && text[i] <= 'z')
                                {
                                    glyph.Y = (int)(glyph.Y + size * 0.5f);
                                    glyph.Height = (int)(glyph.Height - size * 0.4f);
                                }
                                else switch (text[i])
                                {
                                    // A period or comma becomes a 2×2 dot at the bottom of the
                                    // cell, 2 pixels in.
                                    case '.':
                                    case ',':
                                        glyph.X += 2;
                                        glyph.Y += glyph.Height - 2;
                                        glyph.Width = 2;
                                        glyph.Height = 2;
                                        break;
                                    // Quote marks become a 2×2 dot at the top of the cell, 3
                                    // pixels in; uppercase letters, digits and other symbols keep
                                    // the full cell.
                                    case '\'':
                                    case '`':
                                    case '\"':
                                        glyph.X += 3;
                                        glyph.Width = 2;
                                        glyph.Height = 2;
                                        break;
                                }
                                break;
                        }
                        switch (text[i])
                        {
                            // These are outlined rather than filled, and lowercase o is outlined
                            // in its shortened box.
                            case 'o':
                            case 'O':
                            case '0':
                                DrawFrame(glyph);
                                break;
                            default:
                                FillRect(glyph);
                                break;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Outline a rect.
        /// </summary>
        public virtual void DrawFrame(Rectangle rect)
        {
            // Four 1-pixel strips form the top, bottom, left and right edges, so each corner is
            // filled twice.
            FillRect(new Rectangle(rect.X, rect.Y, rect.Width, 1));
            FillRect(new Rectangle(rect.X, rect.Y + rect.Height - 1, rect.Width, 1));
            FillRect(new Rectangle(rect.X, rect.Y, 1, rect.Height));
            FillRect(new Rectangle(rect.X + rect.Width - 1, rect.Y, 1, rect.Height));
        }
        /// <summary>
        /// Set a single pixel.
        /// </summary>
        public virtual void SetPixel(int x, int y)
        {
            // Routing through FillRect means an override of FillRect alone also covers single
            // pixels.
            FillRect(new Rectangle(x, y, 1, 1));
        }
        /// <summary>
        /// Get a pixel value from texture (for inspector etc.)
        /// </summary>
        public virtual System.Drawing.Color SamplePixel(RenderTarget target, uint x, uint y)
        {
            // White is the fallback color passed on to the overload below.
            return SamplePixel(target, x, y, Color.White);
        }
        /// <summary>
        /// Get a pixel value from texture (for inspector etc.) with default value.
        /// </summary>
        public virtual Color SamplePixel(RenderTarget target, uint x, uint y, Color defaultColor)
        {
            // The base ignores the target and coordinates and always returns the fallback.
            return defaultColor;
        }
        /// <summary>
        /// Outlines the rectangle with cut corners.
        /// </summary>
        public virtual void DrawBorder(Rectangle rect, bool simple = false) 
        {
            // Shrinking by 1 makes X + Width the last column and Y + Height the last row, so the
            // edges below sit inside the original bounds.
            rect.Width -= 1;
            rect.Height -= 1;
            if (simple)
            {
                // With simple set, each edge skips one pixel at both ends; for a 10×10 rect at 0,0
                // the top runs from x 1 to 8 and the right edge sits at x 9.
                FillRect(new Rectangle(rect.X + 1, rect.Y, rect.Width - 1, 1));
                FillRect(new Rectangle(rect.X + 1, rect.Y + rect.Height, rect.Width - 1, 1));
                FillRect(new Rectangle(rect.X, rect.Y + 1, 1, rect.Height - 1));
                FillRect(new Rectangle(rect.X + rect.Width, rect.Y + 1, 1, rect.Height - 1));
            }
            else
            {
                // Otherwise each corner gets a lone diagonal pixel and the edges skip two pixels
                // at each end; for the same 10×10 rect the pixels fall at 1,1 / 8,1 / 1,8 / 8,8
                // and the top runs from x 2 to 7.
                SetPixel(rect.X + 1, rect.Y + 1);
                SetPixel(rect.X + rect.Width - 1, rect.Y + 1);
                SetPixel(rect.X + 1, rect.Y + rect.Height - 1);
                SetPixel(rect.X + rect.Width - 1, rect.Y + rect.Height - 1);
                FillRect(new Rectangle(rect.X + 2, rect.Y, rect.Width - 3, 1));
                FillRect(new Rectangle(rect.X + 2, rect.Y + rect.Height, rect.Width - 3, 1));
                FillRect(new Rectangle(rect.X, rect.Y + 2, 1, rect.Height - 3));
                FillRect(new Rectangle(rect.X + rect.Width, rect.Y + 2, 1, rect.Height - 3));
            }
        }
        #endregion
        #region 2D Context Stuff
        int ToScreenX(int x)
        {
            // The offset is added before scaling, e.g. offset 5, scale 2 and x 3 give 16.
            var shifted = x + offset.X;
            return GraphicsExtensions.Round(shifted * Scale);
        }

        int ToScreenY(int y)
        {
            var shifted = y + offset.Y;
            return GraphicsExtensions.Round(shifted * Scale);
        }
        /// <summary>
        /// Transform point from local <paramref name="x"/>, <paramref name="y"/> to global.
        /// </summary>
        public void ToScreen(ref int x, ref int y)
        {
            // The same order applies here, and the result is written back through the ref
            // arguments.
            x += offset.X;
            y += offset.Y;
            x = GraphicsExtensions.Round(x * Scale);
            y = GraphicsExtensions.Round(y * Scale);
        }
        /// <summary>
        /// Transform point from local to global
        /// </summary>
        public Point ToScreen(Point point)
        {
            int x = point.X, y = point.Y;
            ToScreen(ref x, ref y);
            return new Point(x, y);
        }
        /// <summary>
        /// Transform rectangle from local to global
        /// </summary>
        public Rectangle ToScreen(Rectangle rect)
        {
            // Only the position gets the offset; width and height are scaled alone, e.g.
            // (3,4,10,10) with offset (5,0) and scale 2 gives (16,8,20,20).
            return new Rectangle(ToScreenX(rect.X), ToScreenY(rect.Y),
              GraphicsExtensions.Round(rect.Width * Scale), GraphicsExtensions.Round(rect.Height * Scale));
        }
        /// <summary>
        /// Render offset.
        /// </summary>
        public void Offset(Rectangle rect)
        {
            // Offsets add up, so two calls with X 5 leave an offset X of 10.
            this.offset = new Point(offset.X + rect.X, offset.Y + rect.Y);
        }
        /// <summary>
        /// Set the current render context
        /// </summary>
        public void ClipTo(Rectangle rect)
        {
            // Only the size of rect is used; its position is replaced by the current offset
            // without applying Scale.
            rect.X = offset.X;
            rect.Y = offset.Y;
            var result = rect;
            // For each side past the clip edge, the result is trimmed to match; e.g. clip
            // (0,0,100,100), offset (90,10) and size 20×20 give (90,10,10,20).
            if (rect.X < clip.X)
            {
                result.Width -= clip.X - result.X;
                result.X = clip.X;
            }

            if (rect.Y < clip.Y)
            {
                result.Height -= clip.Y - result.Y;
                result.Y = clip.Y;
            }

            // This check uses the original rect, but the new width is measured from result.X; with
            // no overlap, e.g. offset X 150, the width becomes -50.
            if (rect.Right > clip.Right)
                result.Width = clip.Right - result.X;

            if (rect.Bottom > clip.Bottom)
                result.Height = clip.Bottom - result.Y;

            // This replaces the previous clip, so a later ClipTo narrows against this result.
            ClipRegion = result;
        }
        #endregion
    }
}
