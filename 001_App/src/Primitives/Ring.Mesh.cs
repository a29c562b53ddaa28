using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Ring
		{
			/// <summary>
			/// Builds a flat ring in the XY plane facing +Z: Width by Height across outside, and
			/// ringRatio of that inside.
			/// </summary>
			internal override RenderBuffer BuildSurface()
			{
				int segments = 4 * Math.Max(1, quality);
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 2 * segments);
				for (int i = 0; i < segments; i++) {
					double a1 = 2d * Math.PI * i / segments;
					double a2 = 2d * Math.PI * (i + 1) / segments;
					AddRingVertex(buffer, a1, ringRatio);
					AddRingVertex(buffer, a1, 1d);
					AddRingVertex(buffer, a2, 1d);
					AddRingVertex(buffer, a1, ringRatio);
					AddRingVertex(buffer, a2, 1d);
					AddRingVertex(buffer, a2, ringRatio);
				}
				return buffer;
			}
			
			// Adds the point at angle a and the given fraction of the outer radius; the texture
			// region covers the ring's bounding square.
			private void AddRingVertex(RenderBuffer buffer, double a, double fraction)
			{
				double c = Math.Cos(a) * fraction / 2d;
				double s = Math.Sin(a) * fraction / 2d;
				buffer.AddVertex(new Vector3(Width * c, Height * s, 0d), UvHelper.MapU(0.5d + c), UvHelper.MapV(0.5d + s), new Vector3(0d, 0d, 1d));
			}
		}
	}
}
