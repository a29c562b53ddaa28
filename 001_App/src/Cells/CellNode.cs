/*
 * Declares an empty abstract generic base class whose cell parameter must derive from itself.
 */
namespace Cells {
    internal abstract class CellNode<TPositioned, TCell> where TPositioned : IPositioned where TCell : CellNode<TPositioned, TCell>, new()
    {
    }
}
