namespace Graphics
{
    partial class RenderTarget
    {
        /// <summary>
        /// Path of the image file; the renderer loads it when SetName registers the target.
        /// </summary>
        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// Whatever the renderer keeps for this target (the GL texture id), null when it has none.
        /// </summary>
        public object RendererData { get { return data; } set { data = value; } }
        /// <summary>
        /// Set when the image could not be loaded.
        /// </summary>
        public bool Failed { get { return flag; } set { flag = value; } }
    }
}
