using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Dome
		{
			/// <summary>
			/// Builds the top of the ellipsoid of radii Width/2, Height/2 and Depth/2 round the origin,
			/// from the +Z pole down to radialPercentage of the way to the -Z pole (0.5 gives a half
			/// ellipsoid), closed underneath by a flat disc.
			/// </summary>
			internal override RenderBuffer BuildSolid()
			{
				int columns = 4 * Math.Max(1, quality);
				int rows = Math.Max(1, quality);
				double radiusX = Width / 2d;
				double radiusY = Height / 2d;
				double radiusZ = Depth / 2d;
				double lowest = Math.PI * radialPercentage;
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, columns * (2 * rows + 1));
				for (int row = 0; row < rows; row++) {
					double t1 = lowest * row / rows;
					double t2 = lowest * (row + 1) / rows;
					for (int column = 0; column < columns; column++) {
						double a1 = 2d * Math.PI * column / columns;
						double a2 = 2d * Math.PI * (column + 1) / columns;
						AddDomeVertex(buffer, a1, t1, column, row, columns, rows, radiusX, radiusY, radiusZ, lowest);
						AddDomeVertex(buffer, a1, t2, column, row + 1, columns, rows, radiusX, radiusY, radiusZ, lowest);
						AddDomeVertex(buffer, a2, t2, column + 1, row + 1, columns, rows, radiusX, radiusY, radiusZ, lowest);
						AddDomeVertex(buffer, a1, t1, column, row, columns, rows, radiusX, radiusY, radiusZ, lowest);
						AddDomeVertex(buffer, a2, t2, column + 1, row + 1, columns, rows, radiusX, radiusY, radiusZ, lowest);
						AddDomeVertex(buffer, a2, t1, column + 1, row, columns, rows, radiusX, radiusY, radiusZ, lowest);
					}
				}
				// The base disc faces -Z.
				double baseZ = radiusZ * Math.Cos(lowest);
				double rim = Math.Sin(lowest);
				Vector3 down = new Vector3(0d, 0d, -1d);
				for (int column = 0; column < columns; column++) {
					double a1 = 2d * Math.PI * column / columns;
					double a2 = 2d * Math.PI * (column + 1) / columns;
					buffer.AddVertex(new Vector3(0d, 0d, baseZ), UvHelper.MapU(0.5d), UvHelper.MapV(0.5d), down);
					buffer.AddVertex(new Vector3(radiusX * rim * Math.Cos(a2), radiusY * rim * Math.Sin(a2), baseZ), UvHelper.MapU(0.5d + Math.Cos(a2) / 2d), UvHelper.MapV(0.5d + Math.Sin(a2) / 2d), down);
					buffer.AddVertex(new Vector3(radiusX * rim * Math.Cos(a1), radiusY * rim * Math.Sin(a1), baseZ), UvHelper.MapU(0.5d + Math.Cos(a1) / 2d), UvHelper.MapV(0.5d + Math.Sin(a1) / 2d), down);
				}
				return buffer;
			}
			
			// Adds the point at azimuth a (from +X toward +Y) and inclination t (from +Z)
			private void AddDomeVertex(RenderBuffer buffer, double a, double t, int column, int row, int columns, int rows, double radiusX, double radiusY, double radiusZ, double lowest)
			{
				double x = radiusX * Math.Sin(t) * Math.Cos(a);
				double y = radiusY * Math.Sin(t) * Math.Sin(a);
				double z = radiusZ * Math.Cos(t);
				// The ellipsoid's normal is the gradient of its equation.
				Vector3 normal = new Vector3(x / (radiusX * radiusX), y / (radiusY * radiusY), z / (radiusZ * radiusZ)).Normalized();
				buffer.AddVertex(new Vector3(x, y, z), UvHelper.MapU((double)column / columns), UvHelper.MapV((double)row / rows), normal);
			}
		}
	}
}
