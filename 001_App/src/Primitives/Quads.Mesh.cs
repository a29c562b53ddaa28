using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Quads
		{
			/// <summary>
			/// Builds two triangles for each group of four points, listed in order round the quad's
			/// edge; the quad faces the side from which that order runs counter-clockwise. Without
			/// normals each quad takes the normal of that side, and without texture coordinates the
			/// texture region runs from (U1, V1) at its first corner to (U2, V2) at its third.
			/// </summary>
			internal RenderBuffer BuildBuffer()
			{
				RenderBuffer buffer = SharedResources.ImageSet.PrimaryWindow(this, PrimitiveType2.Triangles, points.Length / 2);
				for (int i = 0; i + 3 < points.Length; i += 4) {
					Vector3 edge1 = Vector3.Subtract(points[i + 1], points[i]);
					Vector3 edge2 = Vector3.Subtract(points[i + 3], points[i]);
					Vector3 faceNormal = new Vector3(edge1.Y * edge2.Z - edge1.Z * edge2.Y, edge1.Z * edge2.X - edge1.X * edge2.Z, edge1.X * edge2.Y - edge1.Y * edge2.X).Normalized();
					AddQuadVertex(buffer, i, faceNormal);
					AddQuadVertex(buffer, i + 1, faceNormal);
					AddQuadVertex(buffer, i + 2, faceNormal);
					AddQuadVertex(buffer, i, faceNormal);
					AddQuadVertex(buffer, i + 2, faceNormal);
					AddQuadVertex(buffer, i + 3, faceNormal);
				}
				return buffer;
			}
			
			private void AddQuadVertex(RenderBuffer buffer, int index, Vector3 faceNormal)
			{
				Vector3 normal = normals != null ? normals[index] : faceNormal;
				if (textureCoords != null) {
					buffer.AddVertex(points[index], textureCoords[index].U, textureCoords[index].V, normal);
					return;
				}
				// Corners 0 to 3 take (U1, V1), (U2, V1), (U2, V2) and (U1, V2).
				int corner = index % 4;
				double u = (corner == 1 || corner == 2) ? UvHelper.U2 : UvHelper.U1;
				double v = (corner >= 2) ? UvHelper.V2 : UvHelper.V1;
				buffer.AddVertex(points[index], u, v, normal);
			}
		}
	}
}
