using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Sphere
		{
			/// <summary>
			/// Builds an ellipsoid round the origin, Width across in X and Z and Height tall in Y,
			/// with its poles on the Y axis.
			/// </summary>
			internal override RenderBuffer BuildSurface()
			{
				int columns = 4 * Math.Max(1, quality);
				int rows = 2 * Math.Max(1, quality);
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 2 * columns * rows);
				for (int row = 0; row < rows; row++) {
					for (int column = 0; column < columns; column++) {
						AddSphereVertex(buffer, column, row, columns, rows);
						AddSphereVertex(buffer, column + 1, row, columns, rows);
						AddSphereVertex(buffer, column + 1, row + 1, columns, rows);
						AddSphereVertex(buffer, column, row, columns, rows);
						AddSphereVertex(buffer, column + 1, row + 1, columns, rows);
						AddSphereVertex(buffer, column, row + 1, columns, rows);
					}
				}
				return buffer;
			}
			
			// Adds the point of the given column (round the Y axis) and row (from the top pole down)
			private void AddSphereVertex(RenderBuffer buffer, int column, int row, int columns, int rows)
			{
				double a = 2d * Math.PI * column / columns;
				double t = Math.PI * row / rows;
				double radiusX = Width / 2d;
				double radiusY = Height / 2d;
				double x = radiusX * Math.Sin(t) * Math.Cos(a);
				double y = radiusY * Math.Cos(t);
				double z = radiusX * Math.Sin(t) * Math.Sin(a);
				Vector3 normal = new Vector3(x / (radiusX * radiusX), y / (radiusY * radiusY), z / (radiusX * radiusX)).Normalized();
				buffer.AddVertex(new Vector3(x, y, z), UvHelper.MapU((double)column / columns), UvHelper.MapV((double)row / rows), normal);
			}
		}
	}
}
