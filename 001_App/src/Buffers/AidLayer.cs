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
            // A struct constructor must assign every field before calling an instance method, so
            // the struct is first reset to defaults before Do runs.
            this = new NinePatch();
            // Nine pieces, each with four floats.
            quads = new SampleBuffer[9];
            for (var i = 0; i < quads.Length; ++i)
                quads[i].Samples = new float[4];
            Do(texture, x, y, w, h, inMargin, drawMarginScale);
        }

        private void Do(RenderTarget target, float x, float y, float w, float h, Margins inMargin, float scale = 1f)
        {
            atlas = target;
            margin = inMargin;
            // Pieces go row by row: 0-2 top, 3-5 middle, 6-8 bottom. dup and duq are the left and
            // right widths, dun and duo the top and bottom heights. With x=0, w=100 and both side
            // margins 10, the columns start at 0, 10 and 90, with widths 10, 80 and 10.
            efo(0, x, y, margin.dup, margin.dun);
            efo(1, x + margin.dup, y, w - margin.dup - margin.duq, margin.dun);
            efo(2, x + w - margin.duq, y, margin.duq, margin.dun);
            efo(3, x, y + margin.dun, margin.dup, h - margin.dun - margin.duo);
            efo(4, x + margin.dup, y + margin.dun, w - margin.dup - margin.duq, h - margin.dun - margin.duo);
            efo(5, x + w - margin.duq, y + margin.dun, margin.duq, h - margin.dun - margin.duo - 1);
            efo(6, x, y + h - margin.duo, margin.dup, margin.duo);
            efo(7, x + margin.dup, y + h - margin.duo, w - margin.dup - margin.duq, margin.duo);
            efo(8, x + w - margin.duq, y + h - margin.duo, margin.duq, margin.duo);
            // Scaling happens only after slicing, so the pieces use the unscaled margins. The cast
            // truncates, so 5 * 1.5 gives 7.
            margin.dup = (int)(margin.dup * scale);
            margin.duq = (int)(margin.duq * scale);
            margin.dun = (int)(margin.dun * scale);
            margin.duo = (int)(margin.duo * scale);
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
            // These are normalized coordinates. With x=32, w=64 and a texture width of 256, they
            // give 0.125 to 0.375.
            this.texture_coords[0] = x / twidth;
            this.texture_coords[1] = y / theight;
            this.texture_coords[2] = (x + w) / twidth;
            this.texture_coords[3] = (y + h) / theight;
            this.width = (int)w;
            this.height = (int)h;
        }
    }
}
