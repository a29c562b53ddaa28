namespace Graphics
{
    /// <summary>
    /// A font as the renderers see it.
    /// </summary>
    class DrawableItem
    {
        /// <summary>
        /// Height of the font in pixels, before the renderer's scale.
        /// </summary>
        public int Size { get; set; }
        /// <summary>
        /// Whatever the renderer keeps for this font.
        /// </summary>
        public object RendererData { get; set; }
    }
}
