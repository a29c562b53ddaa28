/*
 * Converts float coordinates to whole pixels, by rounding or by truncation into a Rectangle.
 */
using System;
using System.Drawing;

namespace Graphics
{
    internal static partial class GraphicsExtensions
    {
        public static int Round(float x)
        {
            // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(x);
        }

        /// <summary>
        /// Each value is truncated toward zero.
        /// </summary>
        public static Rectangle ToRectangle(float x, float y, float width, float height)
        {
            return new Rectangle((int)x, (int)y, (int)width, (int)height);
        }
    }
}
