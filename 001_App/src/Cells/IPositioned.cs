/*
 * Declares an empty marker interface with no members to implement.
 */
namespace Cells {
    internal interface IPositioned
    {
    }
}
