/*
 * Holds a private two-dimensional array of doubles and exposes no members.
 */
namespace App.Geometry {
    internal struct MatrixData
    {
        private double[,] values;
    }
}
