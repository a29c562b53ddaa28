/*
 * Declares an empty internal class with no members or behaviour of its own.
 */
namespace Cells {
    internal class Cell
    {
    }
}
