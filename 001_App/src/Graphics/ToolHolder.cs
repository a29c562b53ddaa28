/*
 * Keeps one current tool and clears it only for the matching tool.
 */
using System.Drawing;

namespace Graphics
{
    static class ToolHolder
    {
        static Selection.Tool current;
        public static void ClearIfCurrent(Selection.Tool tool)
        {
            if (current == tool) current = null;
        }
    }
}
