using System;

namespace Input
{
    internal static partial class PointerInput
    {
        /// <summary>
        /// A drag starts once the pointer is 5 pixels (x distance plus y distance) away from where
        /// the pressed tool was pressed, and only when that tool offers an edit to drag. Either
        /// way the press is used up.
        /// </summary>
        static bool TryBeginDrag(int x, int y)
        {
            if (pressedTool == null) return false;
            if (Math.Abs(x - pressLocation.X) + Math.Abs(y - pressLocation.Y) < 5) return false;
            Pending = pressedTool.GetPendingEdit(pressLocation.X, pressLocation.Y);
            if (Pending != null) dragTool = pressedTool;
            pressedTool = null;
            return Pending != null;
        }

        /// <summary>
        /// The tool the drag came from is never a drop target, so hovering over it leaves no hit
        /// tool.
        /// </summary>
        static void UpdateHitTool(Selection.Tool tool, int x, int y)
        {
            hitTool = (tool == dragTool) ? null : tool;
        }
    }
}
