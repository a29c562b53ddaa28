using System.Drawing;
using System.Windows.Forms;

namespace Input
{
    /// <summary>
    /// Tracks pointer input passed between editor tools.
    /// </summary>
    internal static partial class PointerInput
    {
        /// <summary>
        /// The pending edit being dragged.
        /// </summary>
        public static PendingEdit Pending;
        /// <summary>
        /// The tool under the pointer.
        /// </summary>
        public static Selection.Tool hitTool;
        /// <summary>
        /// The tool where the current drag started.
        /// </summary>
        public static Selection.Tool dragTool;
        static Selection.Tool hoverTool;
        static Selection.Tool pressedTool;
        static Point pressLocation;
        static int lastX, lastY;
        /// <summary>
        /// The hit tool is told EndDrag before Drop, so it leaves its drag-over state before
        /// accepting the edit. dragTool must be set here because it is used without a check. This
        /// always returns true.
        /// </summary>
        static bool FinishDrag(int x, int y)
        {
            var dropped = false;
            if (hitTool != null)
            {
                hitTool.EndDrag(Pending);
                dropped = hitTool.Drop(Pending, x, y);
            }
            dragTool.DragFinished(dropped, x, y);
            // Clearing both fields here makes the next click start a new drag instead of
            // continuing this one.
            Pending = null;
            dragTool = null;
            return true;
        }
        public static void HandleClick(Selection.Tool tool, int x, int y)
        {
            // The position is stored first, so it is recorded even when the click returns early.
            lastX = x;
            lastY = y;
            // With no edit in progress, a drag has to start here. If none can start, the click
            // does nothing.
            if (Pending == null && !TryBeginDrag(x, y)) return;
            UpdateHitTool(tool, x, y);
            // There is no tool under the pointer, so there is nothing to show a drag over.
            if (hitTool == null) return;
            hitTool.DragOver(Pending, x, y);
            Ui.MainWindow.SetCursor(Cursors.Default);
            tool.Redraw();
        }
    }
}
