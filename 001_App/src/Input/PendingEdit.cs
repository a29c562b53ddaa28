/*
 * A mutable set of public fields describing an in-progress edit and its location.
 */
using System.Drawing;

namespace Input
{
    internal class PendingEdit
    {
        public string label;
        public object payload;
        public bool isPending;
        public Selection.Tool tool;
        /// <summary>
        /// Location
        /// </summary>
        public Point location;
    }
}
