namespace Buffers
{
    internal partial struct NinePatch
    {
        /// <summary>
        /// Stores piece index as the atlas region x, y, w, h (pixels) in normalized texture
        /// coordinates: left, top, right, bottom.
        /// </summary>
        private void SetPiece(int index, double x, double y, double w, double h)
        {
            float twidth = atlas.Width;
            float theight = atlas.Height;
            quads[index].Samples[0] = (float)(x / twidth);
            quads[index].Samples[1] = (float)(y / theight);
            quads[index].Samples[2] = (float)((x + w) / twidth);
            quads[index].Samples[3] = (float)((y + h) / theight);
        }
    }
}
