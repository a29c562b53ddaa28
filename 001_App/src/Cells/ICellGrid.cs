/*
 * Exposes a grid's cells as a sequence, with each cell type required to derive from CellNode
 * parameterised by itself.
 */
namespace Cells {
    internal interface ICellGrid<TPositioned, TCell> where TPositioned : IPositioned where TCell : CellNode<TPositioned, TCell>, new()
    {
        System.Collections.Generic.IEnumerable<TCell> Cells
        {
            get;
        }
    }
}
