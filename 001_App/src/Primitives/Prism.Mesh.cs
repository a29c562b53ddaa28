using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Prism
		{
			/// <summary>
			/// Builds a double pyramid round the Z axis with Quality sides (at least three): the top
			/// half rises to +Depth/2, the bottom half sinks to -Depth/2, and their common rim is
			/// Width by Height across. Either half can be left out.
			/// </summary>
			internal override RenderBuffer BuildSolid()
			{
				int sides = Math.Max(3, quality);
				float radiusX = Width / 2f;
				float radiusY = Height / 2f;
				float radiusZ = Depth / 2f;
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, (top ? sides : 0) + (bottom ? sides : 0));
				for (int i = 0; i < sides; i++) {
					float a1 = 360f * i / sides;
					float a2 = 360f * (i + 1) / sides;
					// A side of -1 builds the +Z half; the two halves wind in opposite orders.
					if (top) {
						AddFaceVertex(a1, 0f, -1d, UvHelper, buffer, radiusX, radiusY, radiusZ);
						AddFaceVertex(a2, 90f, -1d, UvHelper, buffer, radiusX, radiusY, radiusZ);
						AddFaceVertex(a1, 90f, -1d, UvHelper, buffer, radiusX, radiusY, radiusZ);
					}
					if (bottom) {
						AddFaceVertex(a1, 0f, 1d, UvHelper, buffer, radiusX, radiusY, radiusZ);
						AddFaceVertex(a1, 90f, 1d, UvHelper, buffer, radiusX, radiusY, radiusZ);
						AddFaceVertex(a2, 90f, 1d, UvHelper, buffer, radiusX, radiusY, radiusZ);
					}
				}
				return buffer;
			}
		}
	}
}
