using System.Collections.Generic;
using App.Geometry;

namespace Primitives
{
	/// <summary>
	/// A flat outline in the XY plane and the triangles that fill it.
	/// </summary>
	public class PolygonData
	{
		private List<Vector3> points = new List<Vector3>();
		
		private List<Triangle> triangles = new List<Triangle>();
		
		// The outline, in the order given
		public List<Vector3> Points {
			get {
				return points;
			}
		}
		
		// The filling triangles, each wound counter-clockwise seen from +Z
		internal List<Triangle> Triangles {
			get {
				return triangles;
			}
		}
		
		public PolygonData(params Vector3[] Points)
		{
			this.points.AddRange(Points);
			this.Triangulate();
		}
		
		/// <summary>
		/// The outlines and triangles of every polygon are put together; no polygon cuts a hole in
		/// another.
		/// </summary>
		public PolygonData(params PolygonData[] Polys)
		{
			foreach (PolygonData poly in Polys) {
				this.points.AddRange(poly.points);
				this.triangles.AddRange(poly.triangles);
			}
		}
		
		// Fills a simple outline by cutting off one ear after another
		private void Triangulate()
		{
			List<int> remaining = new List<int>();
			for (int i = 0; i < points.Count; i++) {
				remaining.Add(i);
			}
			// A clockwise outline is walked backwards, so every ear comes out counter-clockwise.
			if (SignedArea() < 0) {
				remaining.Reverse();
			}
			while (remaining.Count > 3) {
				int count = remaining.Count;
				int ear = -1;
				for (int i = 0; i < count && ear < 0; i++) {
					if (IsEar(points[remaining[(i + count - 1) % count]], points[remaining[i]], points[remaining[(i + 1) % count]], remaining)) {
						ear = i;
					}
				}
				// An outline that crosses itself can run out of ears; its rest is left unfilled.
				if (ear < 0) {
					return;
				}
				triangles.Add(new Triangle(points[remaining[(ear + count - 1) % count]], points[remaining[ear]], points[remaining[(ear + 1) % count]]));
				remaining.RemoveAt(ear);
			}
			if (remaining.Count == 3) {
				triangles.Add(new Triangle(points[remaining[0]], points[remaining[1]], points[remaining[2]]));
			}
		}
		
		private double SignedArea()
		{
			double area = 0;
			for (int i = 0; i < points.Count; i++) {
				Vector3 a = points[i];
				Vector3 b = points[(i + 1) % points.Count];
				area += a.X * b.Y - b.X * a.Y;
			}
			return area / 2;
		}
		
		// A corner is an ear when it turns left and no other outline point lies inside it
		private bool IsEar(Vector3 a, Vector3 b, Vector3 c, List<int> remaining)
		{
			if (Cross(a, b, c) <= 0) {
				return false;
			}
			foreach (int index in remaining) {
				Vector3 p = points[index];
				if (ReferenceEquals(p, a) || ReferenceEquals(p, b) || ReferenceEquals(p, c)) {
					continue;
				}
				if (Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0) {
					return false;
				}
			}
			return true;
		}
		
		private static double Cross(Vector3 a, Vector3 b, Vector3 c)
		{
			return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
		}
	}
}
