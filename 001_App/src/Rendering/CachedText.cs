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
