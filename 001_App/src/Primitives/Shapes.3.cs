/*
 * Builds an axis-aligned box centred on the origin. BuildLines emits the twelve edges as vertex
 * pairs. BuildTriangles emits six faces as quads with fixed outward normals, and each face takes
 * its texture region either from a six-entry per-side array or from the shared UvHelper.
 */
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Cube
		public class Box : Shape3D
		{
			private RenderMode[] customSideTextures;
			
			public RenderMode[] CustomTextureCoordinatesPerSide {
				get {
					return customSideTextures;
				}
				set {
					customSideTextures = value;
				}
			}
			
			// Create an instance
			public Box(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			// Create an instance
			public Box(float Width = 1f, float Height = 1f, float Depth = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Style)
			{
			}
			
			// Builds the edge lines
			internal override RenderBuffer BuildLines()
			{
				// The three loops emit 4 + 4 + 4 = 12 segments, which is 24 vertices.
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Lines, 12);
				double hw = Width / 2f;
				double hh = Height / 2f;
				double hd = Depth / 2f;
				
				// corners of a face, going around
				double[] xs = { -hw, hw, hw, -hw };
				double[] ys = { -hh, -hh, hh, hh };
				
				// near face outline
				for (int i = 0; i < 4; i++) {
					// The % 4 wraps the last corner back to the first; for i = 3, next is 0, which
					// closes the outline.
					int next = (i + 1) % 4;
					buffer.AddVertex(xs[i], ys[i], -hd);
					buffer.AddVertex(xs[next], ys[next], -hd);
				}
				// edges joining the two faces
				for (int i = 0; i < 4; i++) {
					// Each corner of the near face is paired with the same x, y on the far face.
					buffer.AddVertex(xs[i], ys[i], -hd);
					buffer.AddVertex(xs[i], ys[i], hd);
				}
				// far face outline
				for (int i = 0; i < 4; i++) {
					int next = (i + 1) % 4;
					buffer.AddVertex(xs[i], ys[i], hd);
					buffer.AddVertex(xs[next], ys[next], hd);
				}
				return buffer;
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				double hw = Width / 2d;
				double hh = Height / 2d;
				double hd = Depth / 2d;
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, 12);
				
				Vector3 bottomNearLeft = new Vector3(-hw, -hh, -hd);
				Vector3 bottomNearRight = new Vector3(hw, -hh, -hd);
				Vector3 bottomFarRight = new Vector3(hw, -hh, hd);
				Vector3 bottomFarLeft = new Vector3(-hw, -hh, hd);
				Vector3 topNearLeft = new Vector3(-hw, hh, -hd);
				Vector3 topNearRight = new Vector3(hw, hh, -hd);
				Vector3 topFarRight = new Vector3(hw, hh, hd);
				Vector3 topFarLeft = new Vector3(-hw, hh, hd);
				
				// Face order is near (−Z), far (+Z), bottom (−Y), top (+Y), left (−X), right (+X);
				// the normals array below uses the same index order.
				Vector3[][] faces = {
					new[] { bottomNearLeft, bottomNearRight, topNearRight, topNearLeft },
					new[] { bottomFarRight, bottomFarLeft, topFarLeft, topFarRight },
					new[] { bottomFarLeft, bottomFarRight, bottomNearRight, bottomNearLeft },
					new[] { topNearLeft, topNearRight, topFarRight, topFarLeft },
					new[] { topNearLeft, topFarLeft, bottomFarLeft, bottomNearLeft },
					new[] { bottomNearRight, bottomFarRight, topFarRight, topNearRight }
				};
				Vector3[] normals = {
					new Vector3(0d, 0d, -1d),
					new Vector3(0d, 0d, 1d),
					new Vector3(0d, -1d, 0d),
					new Vector3(0d, 1d, 0d),
					new Vector3(-1d, 0d, 0d),
					new Vector3(1d, 0d, 0d)
				};
				
				// Per-side regions are used only when the array has exactly 6 entries; a null
				// array or one of any other length falls back to UvHelper for every face.
				bool perSide = CustomTextureCoordinatesPerSide != null && CustomTextureCoordinatesPerSide.Length == 6;
				for (int side = 0; side < 6; side++) {
					RenderMode region = perSide ? CustomTextureCoordinatesPerSide[side] : UvHelper;
					Vector3[] face = faces[side];
					buffer.AddQuad(face[0], face[1], face[2], face[3], (float)region.U1, (float)region.V1, (float)region.U2, (float)region.V2, normals[side]);
				}
				return buffer;
			}
		}
	}
}
