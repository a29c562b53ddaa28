namespace Selection
{
    /// <summary>
    /// An editor tool as seen by pointer dragging. The base tool offers nothing to drag, accepts
    /// no drop and ignores drag notifications; tools that take part override these.
    /// </summary>
    internal class Tool
    {
        /// <summary>
        /// The edit to drag when a drag starts at x, y on this tool, or null when there is none.
        /// </summary>
        public virtual Input.PendingEdit GetPendingEdit(int x, int y)
        {
            return null;
        }

        public virtual void DragOver(Input.PendingEdit edit, int x, int y)
        {
        }

        /// <summary>
        /// The drag left this tool, dropped or not.
        /// </summary>
        public virtual void EndDrag(Input.PendingEdit edit)
        {
        }

        /// <summary>
        /// Returns true when the tool took the edit.
        /// </summary>
        public virtual bool Drop(Input.PendingEdit edit, int x, int y)
        {
            return false;
        }

        /// <summary>
        /// Told to the tool the drag came from, once the drag is over.
        /// </summary>
        public virtual void DragFinished(bool dropped, int x, int y)
        {
        }

        /// <summary>
        /// Asks for the tool to be drawn again.
        /// </summary>
        public virtual void Redraw()
        {
        }
    }
}
