using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class LineStrip
		{
			// Builds one line running through the points in order
			internal RenderBuffer BuildBuffer()
			{
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.LineStrip, points.Length);
				foreach (Vector3 point in points) {
					buffer.AddVertex(point);
				}
				return buffer;
			}
		}
	}
}
