using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Plane
		{
			/// <summary>
			/// Builds a plane in the XY plane facing +Z, centred on the origin, cut into cells
			/// widthStep by heightStep from its -X,-Y corner; the last row and column are cut short
			/// at the edge.
			/// </summary>
			internal override RenderBuffer BuildSurface()
			{
				int columns = Math.Max(1, (int)Math.Ceiling(Width / widthStep));
				int rows = Math.Max(1, (int)Math.Ceiling(Height / heightStep));
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 2 * columns * rows);
				for (int row = 0; row < rows; row++) {
					for (int column = 0; column < columns; column++) {
						AddPlaneVertex(buffer, column, row);
						AddPlaneVertex(buffer, column + 1, row);
						AddPlaneVertex(buffer, column + 1, row + 1);
						AddPlaneVertex(buffer, column, row);
						AddPlaneVertex(buffer, column + 1, row + 1);
						AddPlaneVertex(buffer, column, row + 1);
					}
				}
				return buffer;
			}
			
			private void AddPlaneVertex(RenderBuffer buffer, int column, int row)
			{
				double x = Math.Min(column * widthStep, Width);
				double y = Math.Min(row * heightStep, Height);
				buffer.AddVertex(new Vector3(x - Width / 2d, y - Height / 2d, 0d), UvHelper.MapU(x / Width), UvHelper.MapV(y / Height), new Vector3(0d, 0d, 1d));
			}
		}
	}
}
