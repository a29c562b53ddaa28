/*
 * Subclasses here pin the generic cubic Bezier to five value types, and BezierEvaluator turns a
 * curve plus a weight into one point on it. Each Evaluate overload applies the cubic Bernstein
 * blend to P0, C0, C1 and P1, so each value type needs scalar multiplication and addition. The
 * weight runs from P1 toward P0: weight 1 yields P0 and weight 0 yields P1.
 */
using System;

namespace App.Geometry
{
    # region Cubic Bezier
    /// <summary>
    /// Each subclass only fixes the type argument and hands its four points to the base constructor
    /// in the same order.
    /// </summary>
    internal class FloatCubicBezier : CubicBezier<Color42>
    {
        public FloatCubicBezier(Color42 Point1, Color42 ControlPoint1, Color42 ControlPoint2, Color42 Point2) : base(Point1, ControlPoint1, ControlPoint2, Point2) { }
    }
    internal class VectorCubicBezier : CubicBezier<Angles2>
    {
        public VectorCubicBezier(Angles2 Point1, Angles2 ControlPoint1, Angles2 ControlPoint2, Angles2 Point2) : base(Point1, ControlPoint1, ControlPoint2, Point2) { }
    }
    internal class PointCubicBezier : CubicBezier<Path2>
    {
        public PointCubicBezier(Path2 Point1, Path2 ControlPoint1, Path2 ControlPoint2, Path2 Point2) : base(Point1, ControlPoint1, ControlPoint2, Point2) { }
    }
    internal class CurveCubicBezier : CubicBezier<Vector3>
    {
        public CurveCubicBezier(Vector3 Point1, Vector3 ControlPoint1, Vector3 ControlPoint2, Vector3 Point2) : base(Point1, ControlPoint1, ControlPoint2, Point2) { }
    }
    internal class ValueCubicBezier : CubicBezier<Point3>
    {
        public ValueCubicBezier(Point3 Point1, Point3 ControlPoint1, Point3 ControlPoint2, Point3 Point2) : base(Point1, ControlPoint1, ControlPoint2, Point2) { }
    }
    # endregion
    internal static class BezierEvaluator
    {
        public static Angles2 Evaluate(double weight, CubicBezier<Angles2> bzr)
        {
            // w is the complement of weight; at weight 0.5 the four coefficients come to 0.125,
            // 0.375, 0.375 and 0.125, which sum to 1.
            double w = 1 - weight;
            return Math.Pow(weight, 3) * bzr.P0 + 3 * Math.Pow(weight, 2) * w * bzr.C0 + 3 * weight * Math.Pow(w, 2) * bzr.C1 + Math.Pow(w, 3) * bzr.P1;
        }
        public static Vector3 Evaluate(double weight, CubicBezier<Vector3> bzr)
        {
            double w = 1 - weight;
            return Math.Pow(weight, 3) * bzr.P0 + 3 * Math.Pow(weight, 2) * w * bzr.C0 + 3 * weight * Math.Pow(w, 2) * bzr.C1 + Math.Pow(w, 3) * bzr.P1;
        }
        public static Path2 Evaluate(double weight, CubicBezier<Path2> bzr)
        {
            double w = 1 - weight;
            return Math.Pow(weight, 3) * bzr.P0 + 3 * Math.Pow(weight, 2) * w * bzr.C0 + 3 * weight * Math.Pow(w, 2) * bzr.C1 + Math.Pow(w, 3) * bzr.P1;
        }
        public static Point3 Evaluate(double weight, CubicBezier<Point3> bzr)
        {
            // Same blend as the overloads above, with 1 - weight written inline instead of stored.
            return Math.Pow(weight, 3) * bzr.P0 + 3 * Math.Pow(weight, 2) * (1 - weight) * bzr.C0 + 3 * weight * Math.Pow(1 - weight, 2) * bzr.C1 + Math.Pow(1 - weight, 3) * bzr.P1;
        }
        public static Color42 Evaluate(double weight, CubicBezier<Color42> bzr)
        {
            // Each coefficient is narrowed to float before scaling, so Color42 is multiplied by
            // float rather than double and carries less precision.
            return (float)Math.Pow(weight, 3) * bzr.P0 + (float)(3 * Math.Pow(weight, 2) * (1 - weight)) * bzr.C0 + (float)(3 * weight * Math.Pow(1 - weight, 2)) * bzr.C1 + (float)Math.Pow(1 - weight, 3) * bzr.P1;
        }
        public static Vector3 CreateDefault(double weight, CubicBezier<Vector3> bzr)
        {
            // Neither weight nor the curve is read; the result is a newly constructed Vector3.
            Vector3 result = new Vector3();
            return result;
        }
    }
}
