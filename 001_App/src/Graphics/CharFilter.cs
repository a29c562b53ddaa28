namespace Graphics
{
    static class CharFilter
    {
        /// <summary>
        /// A letter pressed while Control is held is a shortcut rather than text, so the adapters
        /// drop the key press when this returns true.
        /// </summary>
        public static bool IsShortcut(Selection.InputController controller, char ch)
        {
            return controller.ControlDown && ch != ' ';
        }
    }
}
