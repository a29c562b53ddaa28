/*
 * Adds two colors or two rectangles component by component, returning a new value.
 */
using System.Drawing;

namespace Graphics
{
    /// <summary>
    /// Arithmetic extensions to <see cref="Color"/> and <see cref="Rectangle"/>.
    /// </summary>
    internal static partial class GraphicsExtensions
    {
        public static Color Add(this Color left, Color right)
        {
            // Each channel is a plain sum, so FromArgb throws ArgumentException when any sum
            // passes 255, e.g. alpha 200 plus 100.
            return Color.FromArgb(left.A + right.A, left.R + right.R, left.G + right.G, left.B + right.B);
        }

        public static Rectangle Add(this Rectangle left, Rectangle right)
        {
            // Sizes are summed as well as positions, so this offsets and grows the rectangle.
            return new Rectangle(left.X + right.X, left.Y + right.Y, left.Width + right.Width, left.Height + right.Height);
        }
    }
}
