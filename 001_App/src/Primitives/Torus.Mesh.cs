using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Torus
		{
			/// <summary>
			/// Builds a ring round the Z axis that fills Width by Height across; the tube takes
			/// tubeRadius of each half size, so its thickness in Z is tubeRadius × Depth. Quality
			/// counts the segments round the ring, Quality2 those round the tube.
			/// </summary>
			internal override RenderBuffer BuildSolid()
			{
				int segments = Math.Max(3, quality);
				int sides = Math.Max(3, quality2);
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 2 * segments * sides);
				for (int i = 0; i < segments; i++) {
					for (int j = 0; j < sides; j++) {
						AddTorusVertex(buffer, i, j, segments, sides);
						AddTorusVertex(buffer, i + 1, j, segments, sides);
						AddTorusVertex(buffer, i + 1, j + 1, segments, sides);
						AddTorusVertex(buffer, i, j, segments, sides);
						AddTorusVertex(buffer, i + 1, j + 1, segments, sides);
						AddTorusVertex(buffer, i, j + 1, segments, sides);
					}
				}
				return buffer;
			}
			
			// Adds the point at segment i round the ring and side j round the tube
			private void AddTorusVertex(RenderBuffer buffer, int i, int j, int segments, int sides)
			{
				double a = 2d * Math.PI * i / segments;
				double b = 2d * Math.PI * j / sides;
				double tubeX = tubeRadius * Width / 2d;
				double tubeY = tubeRadius * Height / 2d;
				double tubeZ = tubeRadius * Depth / 2d;
				double ringX = Width / 2d - tubeX;
				double ringY = Height / 2d - tubeY;
				Vector3 position = new Vector3((ringX + tubeX * Math.Cos(b)) * Math.Cos(a), (ringY + tubeY * Math.Cos(b)) * Math.Sin(a), tubeZ * Math.Sin(b));
				Vector3 normal = new Vector3(Math.Cos(b) * Math.Cos(a) / tubeX, Math.Cos(b) * Math.Sin(a) / tubeY, Math.Sin(b) / tubeZ).Normalized();
				buffer.AddVertex(position, UvHelper.MapU((double)i / segments), UvHelper.MapV((double)j / sides), normal);
			}
		}
	}
}
