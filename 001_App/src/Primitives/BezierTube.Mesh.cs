/*
 * Builds the triangle mesh of a tapered tube along a cubic Bézier curve. BuildTube samples rings
 * at evenly spaced parameters, centring each on CurvePoint and framing it square to CurveTangent
 * with Cross and Unit. It then stitches neighbouring rings into triangles through AddTubeVertex,
 * which also sets texture coordinates.
 */
using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class BezierTube
		{
			/// <summary>
			/// Builds an open tube along the cubic curve from Point1 to Point2, shaped by the two
			/// control points. The radius runs from StartRadius to EndRadius; LinearQuality counts
			/// the rings along the curve and Quality the segments round it. The rings are turned so
			/// Normal stays on their plane where it can.
			/// </summary>
			internal RenderBuffer BuildTube()
			{
				// At least one step, so computing t never divides by zero, and three segments, the
				// fewest that close a ring.
				int rings = Math.Max(1, linearQuality);
				int segments = Math.Max(3, quality);
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 2 * rings * segments);
				// One more row than steps, so both ends get a ring; with 4 rings t takes 0, 0.25,
				// 0.5, 0.75 and 1.
				Vector3[][] ringPoints = new Vector3[rings + 1][];
				Vector3[][] ringNormals = new Vector3[rings + 1][];
				for (int i = 0; i <= rings; i++) {
					double t = (double)i / rings;
					double[] center = CurvePoint(t);
					double[] tangent = Unit(CurveTangent(t));
					// The side axis is square to the tangent and the chosen normal; without a usable
					// normal any axis square to the tangent serves.
					double[] up = normal != null ? new double[] { normal.X, normal.Y, normal.Z } : new double[] { 0d, 0d, 1d };
					double[] side = Cross(tangent, up);
					// A tangent parallel to up leaves a zero cross product; then the X axis is
					// used instead, or Y when the tangent lies almost along X.
					if (Length(side) < 1e-9) {
						side = Cross(tangent, Math.Abs(tangent[0]) < 0.9d ? new double[] { 1d, 0d, 0d } : new double[] { 0d, 1d, 0d });
					}
					side = Unit(side);
					// Recomputing up from side and tangent makes the three axes square to each
					// other even when Normal was not square to the tangent.
					up = Cross(side, tangent);
					double radius = startRadius + (endRadius - startRadius) * t;
					// The extra point repeats the first at angle 2π but with U of 1, so the
					// texture wraps round the seam.
					ringPoints[i] = new Vector3[segments + 1];
					ringNormals[i] = new Vector3[segments + 1];
					for (int j = 0; j <= segments; j++) {
						double a = 2d * Math.PI * j / segments;
						double[] direction = new double[3];
						for (int k = 0; k < 3; k++) {
							direction[k] = Math.Cos(a) * side[k] + Math.Sin(a) * up[k];
						}
						ringPoints[i][j] = new Vector3(center[0] + radius * direction[0], center[1] + radius * direction[1], center[2] + radius * direction[2]);
						ringNormals[i][j] = new Vector3(direction[0], direction[1], direction[2]);
					}
				}
				for (int i = 0; i < rings; i++) {
					for (int j = 0; j < segments; j++) {
						AddTubeVertex(buffer, ringPoints, ringNormals, i, j, rings, segments);
						AddTubeVertex(buffer, ringPoints, ringNormals, i + 1, j + 1, rings, segments);
						AddTubeVertex(buffer, ringPoints, ringNormals, i, j + 1, rings, segments);
						AddTubeVertex(buffer, ringPoints, ringNormals, i, j, rings, segments);
						AddTubeVertex(buffer, ringPoints, ringNormals, i + 1, j, rings, segments);
						AddTubeVertex(buffer, ringPoints, ringNormals, i + 1, j + 1, rings, segments);
					}
				}
				return buffer;
			}
			
			private void AddTubeVertex(RenderBuffer buffer, Vector3[][] ringPoints, Vector3[][] ringNormals, int ring, int segment, int rings, int segments)
			{
				// U runs round the ring and V along the curve, each from 0 to 1 before UvHelper
				// maps it.
				buffer.AddVertex(ringPoints[ring][segment], UvHelper.MapU((double)segment / segments), UvHelper.MapV((double)ring / rings), ringNormals[ring][segment]);
			}
			
			private double[] CurvePoint(double t)
			{
				double s = 1d - t;
				// Cubic Bernstein weights, which sum to 1; at t = 0.5 they are 0.125, 0.375, 0.375
				// and 0.125.
				double b0 = s * s * s, b1 = 3d * s * s * t, b2 = 3d * s * t * t, b3 = t * t * t;
				return new double[] {
					b0 * point1.X + b1 * controlPoint1.X + b2 * controlPoint2.X + b3 * point2.X,
					b0 * point1.Y + b1 * controlPoint1.Y + b2 * controlPoint2.Y + b3 * point2.Y,
					b0 * point1.Z + b1 * controlPoint1.Z + b2 * controlPoint2.Z + b3 * point2.Z
				};
			}
			
			private double[] CurveTangent(double t)
			{
				double s = 1d - t;
				// The derivative weighs the three control-polygon edges; at t = 0 only the first
				// counts, so the tube leaves Point1 toward the first control point.
				double d0 = 3d * s * s, d1 = 6d * s * t, d2 = 3d * t * t;
				return new double[] {
					d0 * (controlPoint1.X - point1.X) + d1 * (controlPoint2.X - controlPoint1.X) + d2 * (point2.X - controlPoint2.X),
					d0 * (controlPoint1.Y - point1.Y) + d1 * (controlPoint2.Y - controlPoint1.Y) + d2 * (point2.Y - controlPoint2.Y),
					d0 * (controlPoint1.Z - point1.Z) + d1 * (controlPoint2.Z - controlPoint1.Z) + d2 * (point2.Z - controlPoint2.Z)
				};
			}
			
			private static double[] Cross(double[] a, double[] b)
			{
				return new double[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
			}
			
			private static double Length(double[] a)
			{
				return Math.Sqrt(a[0] * a[0] + a[1] * a[1] + a[2] * a[2]);
			}
			
			private static double[] Unit(double[] a)
			{
				double length = Length(a);
				return new double[] { a[0] / length, a[1] / length, a[2] / length };
			}
		}
	}
}
