using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class BeveledBox
		{
			/// <summary>
			/// Builds the box from two rounded halves: Quality steps per quarter turn in azimuth and
			/// from each pole to the rim, then a band joining the two rims. The points that cross
			/// from one corner to the next span the flat faces.
			/// </summary>
			internal override RenderBuffer BuildSolid()
			{
				int steps = Math.Max(1, quality);
				int columns = 4 * steps;
				float radiusX = Width / 2f;
				float radiusY = Height / 2f;
				float radiusZ = Depth / 2f;
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 2 * columns * (2 * steps + 1));
				for (int column = 0; column < columns; column++) {
					float a1 = 360f * column / columns;
					// The last column closes on the first, so the seam at azimuth 0 is not left open.
					float a2 = 360f * ((column + 1) % columns) / columns;
					for (int row = 0; row < steps; row++) {
						float i1 = 90f * row / steps;
						float i2 = 90f * (row + 1) / steps;
						// A side of -1 is the +Z half, +1 the mirrored -Z half.
						AddBevelVertex(a1, i1, -1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a2, i1, -1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a2, i2, -1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a1, i1, -1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a2, i2, -1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a1, i2, -1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a1, i1, 1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a2, i2, 1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a2, i1, 1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a1, i1, 1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a1, i2, 1d, buffer, radiusX, radiusY, radiusZ);
						AddBevelVertex(a2, i2, 1d, buffer, radiusX, radiusY, radiusZ);
					}
					// The band between the rims of the two halves
					AddBevelVertex(a1, 90f, -1d, buffer, radiusX, radiusY, radiusZ);
					AddBevelVertex(a2, 90f, -1d, buffer, radiusX, radiusY, radiusZ);
					AddBevelVertex(a2, 90f, 1d, buffer, radiusX, radiusY, radiusZ);
					AddBevelVertex(a1, 90f, -1d, buffer, radiusX, radiusY, radiusZ);
					AddBevelVertex(a2, 90f, 1d, buffer, radiusX, radiusY, radiusZ);
					AddBevelVertex(a1, 90f, 1d, buffer, radiusX, radiusY, radiusZ);
				}
				return buffer;
			}
		}
	}
}
