/*
 * Splits a rectangle of a render target into nine pieces for stretchable drawing, and maps a
 * sub-rectangle of a texture to normalized coordinates. The NinePatch constructor allocates nine
 * four-float sample buffers. Do then lays out the pieces from the margins and stores the scaled
 * margins and the size. TextureRegion computes its coordinates once and keeps them read-only.
 */
using App.Geometry;
using Graphics;

namespace Buffers
{
    internal partial struct NinePatch
    {
        private RenderTarget atlas;
        private readonly SampleBuffer[] quads;
        private Margins margin;
        private float width;
        private float height;

        public NinePatch(RenderTarget texture, float x, float y, float w, float h, Margins inMargin, float drawMarginScale=1f)
        {
            this = new NinePatch();
            quads = new SampleBuffer[9];
            for (var i = 0; i < quads.Length; ++i)
                quads[i].Samples = new float[4];
            Do(texture, x, y, w, h, inMargin, drawMarginScale);
        }

        private void Do(RenderTarget target, float x, float y, float w, float h, Margins inMargin, float scale = 1f)
        {
            atlas = target;
            margin = inMargin;
            // Pieces run row by row: 0 to 2 top, 3 to 5 middle, 6 to 8 bottom. Middle sizes
            // subtract both margins, so w=100, Left=10, Right=20 gives a 70-wide middle column at
            // x+10 and a right column at x+80.
            SetPiece(0, x, y, margin.Left, margin.Top);
            SetPiece(1, x + margin.Left, y, w - margin.Left - margin.Right, margin.Top);
            SetPiece(2, x + w - margin.Right, y, margin.Right, margin.Top);
            SetPiece(3, x, y + margin.Top, margin.Left, h - margin.Top - margin.Bottom);
            SetPiece(4, x + margin.Left, y + margin.Top, w - margin.Left - margin.Right, h - margin.Top - margin.Bottom);
            SetPiece(5, x + w - margin.Right, y + margin.Top, margin.Right, h - margin.Top - margin.Bottom);
            SetPiece(6, x, y + h - margin.Bottom, margin.Left, margin.Bottom);
            SetPiece(7, x + margin.Left, y + h - margin.Bottom, w - margin.Left - margin.Right, margin.Bottom);
            SetPiece(8, x + w - margin.Right, y + h - margin.Bottom, margin.Right, margin.Bottom);
            // The pieces were placed with the unscaled margins. Only the stored copy is scaled and
            // truncated, so Left=10 becomes 15 at scale 1.5 and 3 at scale 0.33.
            margin.Left = (int)(margin.Left * scale);
            margin.Right = (int)(margin.Right * scale);
            margin.Top = (int)(margin.Top * scale);
            margin.Bottom = (int)(margin.Bottom * scale);
            width = w;
            height = h;
        }
    }

    internal struct TextureRegion
    {
        private readonly RenderTarget texture;
        private readonly float[] texture_coords;
        private readonly int width;
        private readonly int height;


        public TextureRegion(RenderTarget texture, float x, float y, float w, float h)
        {
            this.texture = texture;

            float twidth = this.texture.Width;
            float theight = this.texture.Height;

            this.texture_coords = new float[4];
            // Coordinates are u0, v0, u1, v1 as fractions of the texture size: x=64, w=32 on a
            // 256-wide texture gives 0.25 and 0.375.
            this.texture_coords[0] = x / twidth;
            this.texture_coords[1] = y / theight;
            this.texture_coords[2] = (x + w) / twidth;
            this.texture_coords[3] = (y + h) / theight;
            this.width = (int)w;
            this.height = (int)h;
        }
    }
}
