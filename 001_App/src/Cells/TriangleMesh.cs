/*
 * Two static classes, each with a private delegate that builds a Cell from an array of doubles.
 */
namespace Cells {
    internal static class CellMapping
    {
        private static System.Func<double[], Cell> factory;
    }

    internal static class AltCellMapping
    {
        private static System.Func<double[], Cell> factory;
    }
}
