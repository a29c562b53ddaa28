using System;
using App.Geometry;

namespace Primitives
{
	public abstract partial class QualityShape3D
	{
		/// <summary>
		/// The level of detail: the segments in a quarter turn for the cylinder, tube, frustum,
		/// dome and bevelled box, the segments in a whole turn for the torus and prism. Only a
		/// real change drops the built geometry.
		/// </summary>
		public int Quality {
			get {
				return this.quality;
			}
			set {
				if (value != this.quality) {
					this.InvalidateBuffer();
				}
				this.quality = value;
			}
		}
		
		/// <summary>
		/// Builds a round shape along Z, centred on the origin: an elliptic section of radii
		/// (radiusX1, radiusY1) at -Depth/2 that runs to radii (radiusX2, radiusY2) at +Depth/2.
		/// The start cap closes the -Z end, the end cap the +Z end. Every face winds counter-clockwise
		/// seen from outside.
		/// </summary>
		protected RenderBuffer BuildRoundSection(double radiusX1, double radiusY1, double radiusX2, double radiusY2, bool startCap, bool body, bool endCap)
		{
			int segments = 4 * Math.Max(1, quality);
			int triangles = (body ? 2 * segments : 0) + (startCap ? segments : 0) + (endCap ? segments : 0);
			RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, triangles);
			double z1 = -Depth / 2d;
			double z2 = Depth / 2d;
			// The side normal is taken at the middle radii, so it stays the same along each
			// straight line from one end to the other.
			double midX = (radiusX1 + radiusX2) / 2d;
			double midY = (radiusY1 + radiusY2) / 2d;
			double slopeX = radiusX2 - radiusX1;
			double slopeY = radiusY2 - radiusY1;
			for (int i = 0; i < segments; i++) {
				double a1 = 2d * Math.PI * i / segments;
				double a2 = 2d * Math.PI * (i + 1) / segments;
				double c1 = Math.Cos(a1), s1 = Math.Sin(a1);
				double c2 = Math.Cos(a2), s2 = Math.Sin(a2);
				if (body) {
					Vector3 n1 = new Vector3(midY * Depth * c1, midX * Depth * s1, -midX * slopeY * s1 * s1 - midY * slopeX * c1 * c1).Normalized();
					Vector3 n2 = new Vector3(midY * Depth * c2, midX * Depth * s2, -midX * slopeY * s2 * s2 - midY * slopeX * c2 * c2).Normalized();
					double u1 = UvHelper.MapU((double)i / segments);
					double u2 = UvHelper.MapU((double)(i + 1) / segments);
					double v1 = UvHelper.MapV(0d);
					double v2 = UvHelper.MapV(1d);
					Vector3 p11 = new Vector3(radiusX1 * c1, radiusY1 * s1, z1);
					Vector3 p21 = new Vector3(radiusX1 * c2, radiusY1 * s2, z1);
					Vector3 p22 = new Vector3(radiusX2 * c2, radiusY2 * s2, z2);
					Vector3 p12 = new Vector3(radiusX2 * c1, radiusY2 * s1, z2);
					buffer.AddVertex(p11, u1, v1, n1);
					buffer.AddVertex(p21, u2, v1, n2);
					buffer.AddVertex(p22, u2, v2, n2);
					buffer.AddVertex(p11, u1, v1, n1);
					buffer.AddVertex(p22, u2, v2, n2);
					buffer.AddVertex(p12, u1, v2, n1);
				}
				// The caps map the texture region onto the disc's bounding square.
				if (startCap) {
					Vector3 normal = new Vector3(0d, 0d, -1d);
					buffer.AddVertex(new Vector3(0d, 0d, z1), UvHelper.MapU(0.5d), UvHelper.MapV(0.5d), normal);
					buffer.AddVertex(new Vector3(radiusX1 * c2, radiusY1 * s2, z1), UvHelper.MapU(0.5d + c2 / 2d), UvHelper.MapV(0.5d + s2 / 2d), normal);
					buffer.AddVertex(new Vector3(radiusX1 * c1, radiusY1 * s1, z1), UvHelper.MapU(0.5d + c1 / 2d), UvHelper.MapV(0.5d + s1 / 2d), normal);
				}
				if (endCap) {
					Vector3 normal = new Vector3(0d, 0d, 1d);
					buffer.AddVertex(new Vector3(0d, 0d, z2), UvHelper.MapU(0.5d), UvHelper.MapV(0.5d), normal);
					buffer.AddVertex(new Vector3(radiusX2 * c1, radiusY2 * s1, z2), UvHelper.MapU(0.5d + c1 / 2d), UvHelper.MapV(0.5d + s1 / 2d), normal);
					buffer.AddVertex(new Vector3(radiusX2 * c2, radiusY2 * s2, z2), UvHelper.MapU(0.5d + c2 / 2d), UvHelper.MapV(0.5d + s2 / 2d), normal);
				}
			}
			return buffer;
		}
	}
}
