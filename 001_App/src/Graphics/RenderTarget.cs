using System.Drawing;

namespace Graphics
{
    partial class RenderTarget : System.IDisposable
    {
        /// <summary>
        /// Owning renderer.
        /// </summary>
        readonly Rendering.Renderer renderer;
        /// <summary>
        /// name, data and flag are not read or written by anything in this class.
        /// </summary>
        string name;
        object data;
        bool flag;
        /// <summary>
        /// Width
        /// </summary>
        int width;
        public int Width { get { return width; } set { width = value; } }
        /// <summary>
        /// Height.
        /// </summary>
        int height;
        public int Height { get { return height; } set { height = value; } }
        /// <summary>
        /// Creates instance of texture for <paramref name="renderer"/>.
        /// </summary>
        public RenderTarget(Rendering.Renderer renderer)
        {
            this.renderer = renderer;
            // New targets start at 4x4 until a caller sets the real size.
            Width = 4;
            Height = 4;
            Failed = false;
        }
        /// <summary>
        /// Sets the name and registers the texture with the renderer.
        /// </summary>
        public void SetName(string newName)
        {
            // The name is assigned before registering, so the renderer sees the new name when it
            // registers the target.
            Name = newName;
            renderer.RegisterTarget(this);
        }
        public void Dispose()
        {
            // Unregistering releases the renderer's texture for this target. This must happen
            // before the renderer itself is disposed.
            renderer.UnregisterTarget(this);
            System.GC.SuppressFinalize(this);
        }
    }
}
