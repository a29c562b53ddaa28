namespace App.Geometry
{
	/// <summary>
	/// What a render buffer's vertices form. Triangles holds quads, six vertices each, and
	/// TriangleMesh plain triangles, three each; both are drawn as a triangle list. The Polygon
	/// and Quads names are the same values under the names the Engine.Gl and App.Rendering
	/// buffers use.
	/// </summary>
	public enum PrimitiveType2
	{
		Points,
		Lines,
		LineStrip,
		Triangles,
		TriangleStrip,
		TriangleFan,
		TriangleMesh,
		Quads = TriangleMesh,
		PolygonQuads = Triangles,
		PolygonTriangles = TriangleMesh,
		PolygonTriangleStrip = TriangleStrip,
		PolygonFan = TriangleFan,
		PolygonLines = Lines,
		PolygonLineStrip = LineStrip
	}
}
