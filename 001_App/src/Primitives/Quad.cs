using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Quad
		public class Quad : Shape2D
		{
			
			// What to set the Z-Normal to
			private float normalZ = 1f;
			
			
			// Create an instance
			public Quad(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Quad(float Width = 1f, float Height = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, Switch Style = Switch.On, float NormalZ = 1f) : base(Width, Height, Coordinates, Texture, Style)
			{
				// Only the normal's Z is set from this; the vertices always lie in the Z=0 plane.
				normalZ = NormalZ;
			}
			
			// Builds the mesh
			internal override RenderBuffer BuildLines()
			{
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Lines, 4);
				double hw = Width / 2;
				double hh = Height / 2;
				// There are four separate segments, each listing both ends, so every corner
				// appears twice and the last segment returns to the first corner.
				buffer.AddVertex(-hw, -hh, 0);
				buffer.AddVertex(hw, -hh, 0);
				buffer.AddVertex(hw, -hh, 0);
				buffer.AddVertex(hw, hh, 0);
				buffer.AddVertex(hw, hh, 0);
				buffer.AddVertex(-hw, hh, 0);
				buffer.AddVertex(-hw, hh, 0);
				buffer.AddVertex(-hw, -hh, 0);
				return buffer;
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				// Create a buffer object
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 12);
				
				// The quad is centred on the origin; a 2×1 quad spans x ±1 and y ±0.5.
				double x = Width / 2;
				double y = Height / 2;
				
				// Set up defined vertex positions
				Vector3 upperL = new Vector3(-x, -y, 0);
				Vector3 upperR = new Vector3(x, -y, 0);
				Vector3 lowerL = new Vector3(-x, y, 0);
				Vector3 lowerR = new Vector3(x, y, 0);
				
				// add the faces
				buffer.AddQuad(upperL, upperR, lowerR, lowerL, (float)UvHelper.U1, (float)UvHelper.V1, (float)UvHelper.U2, (float)UvHelper.V2, new Vector3(0, 0, normalZ));
				
				return buffer;
			}
		}
	}
}
