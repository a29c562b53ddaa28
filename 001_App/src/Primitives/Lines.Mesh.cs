using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Lines
		{
			// Builds one segment for each pair of points
			internal RenderBuffer BuildBuffer()
			{
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Lines, points.Length / 2);
				foreach (Vector3 point in points) {
					buffer.AddVertex(point);
				}
				return buffer;
			}
		}
	}
}
