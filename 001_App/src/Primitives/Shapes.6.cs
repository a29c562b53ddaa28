using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Polygon
		public class PolygonShape : Shape2D
		{
			
			PolygonData polygon;
			
			// Create an instance
			public PolygonShape(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public PolygonShape(params Vector3[] Points) : base(1f, 1f, (CoordinatePrimitive2)null, (RenderMode)null, Switch.On)
			{
				// Both params overloads keep width and height at 1 and use the default texture
				// region.
				this.polygon = new PolygonData(Points);
			}
			
			// Create an instance
			public PolygonShape(params PolygonData[] Polys) : base(1f, 1f, (CoordinatePrimitive2)null, (RenderMode)null, Switch.On)
			{
				this.polygon = new PolygonData(Polys);
			}
			
			// Create an instance
			public PolygonShape(PolygonData poly, bool Indexed = false, float Width = 1f, float Height = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, Switch Style = Switch.On) : base(Width, Height, Coordinates, Texture, Style)
			{
				this.polygon = poly;
			}
			
			// Builds the mesh
			internal override RenderBuffer BuildLines()
			{
				// make new render buffer
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Lines, this.polygon.Points.Count);
				
				// Each edge is added as a pair of points, the last one joining back to the first.
				for (int i = 0; i < this.polygon.Points.Count; i++) {
					buffer.AddVertex(this.polygon.Points[i]);
					buffer.AddVertex(this.polygon.Points[(i + 1) % this.polygon.Points.Count]);
				}
				return buffer;
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				// make new render buffer
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, this.polygon.Triangles.Count);
				// for each defined triangle, add its corners
				foreach (Triangle tri in this.polygon.Triangles) {
					// Corner order is kept as stored, so any winding set by PolygonData carries
					// straight into the buffer.
					buffer.AddVertex(new Vector3(tri.Vertices[0]));
					buffer.AddVertex(new Vector3(tri.Vertices[1]));
					buffer.AddVertex(new Vector3(tri.Vertices[2]));
				}
				return buffer;
			}
		}
	}
}
