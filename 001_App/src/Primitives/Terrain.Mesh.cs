using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Terrain
		{
			/// <summary>
			/// Builds one vertex per map sample on the X Z grid, Width by Depth and centred on the
			/// origin, raised as SampleHeight gives it; the cells face +Y.
			/// </summary>
			internal RenderBuffer BuildBuffer()
			{
				int columns = heightMap.Width - 1;
				int rows = heightMap.Height - 1;
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 2 * columns * rows);
				for (int row = 0; row < rows; row++) {
					for (int column = 0; column < columns; column++) {
						AddGridVertex(buffer, column, row);
						AddGridVertex(buffer, column + 1, row + 1);
						AddGridVertex(buffer, column + 1, row);
						AddGridVertex(buffer, column, row);
						AddGridVertex(buffer, column, row + 1);
						AddGridVertex(buffer, column + 1, row + 1);
					}
				}
				return buffer;
			}
			
			private float GridHeight(int column, int row)
			{
				// Outside the map the nearest edge sample stands in.
				if (column < 0) {
					column = 0;
				}
				if (row < 0) {
					row = 0;
				}
				if (column >= heightMap.Width) {
					column = heightMap.Width - 1;
				}
				if (row >= heightMap.Height) {
					row = heightMap.Height - 1;
				}
				return SampleHeight(0f, column, row) * heightScale + height / 2f;
			}
			
			private void AddGridVertex(RenderBuffer buffer, int column, int row)
			{
				// The normal comes from the slopes to the neighbouring samples.
				double slopeX = (GridHeight(column + 1, row) - GridHeight(column - 1, row)) / (2d * cellWidth);
				double slopeZ = (GridHeight(column, row + 1) - GridHeight(column, row - 1)) / (2d * cellDepth);
				Vector3 normal = new Vector3(-slopeX, 1d, -slopeZ).Normalized();
				Vector3 position = new Vector3(column * cellWidth - width / 2d, GridHeight(column, row), row * cellDepth - depth / 2d);
				buffer.AddVertex(position, UvHelper.MapU((double)column / (heightMap.Width - 1)), UvHelper.MapV((double)row / (heightMap.Height - 1)), normal);
			}
		}
	}
}
