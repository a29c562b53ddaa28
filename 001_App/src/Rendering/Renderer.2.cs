using System.Drawing;

namespace Rendering
{
    internal partial class Renderer
    {
        /// <summary>
        /// Colour of the following fills and text.
        /// </summary>
        public virtual Color DrawColor
        {
            get { return color; }
            set { color = value; }
        }
    }
}
