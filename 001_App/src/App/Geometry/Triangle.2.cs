using System.Collections.Generic;

namespace App.Geometry
{
	internal partial class Triangle
	{
		/// <summary>
		/// Points closer than this to a cutter plane count as lying on it.
		/// </summary>
		private const double PlaneEpsilon = 1e-5;

		/// <summary>
		/// 0 is FirstVertex, 1 SecondVertex and 2 ThirdVertex.
		/// </summary>
		public Vertex this[int index]
		{
			get
			{
				switch (index)
				{
				case 0:
					return this.FirstVertex;
				case 1:
					return this.SecondVertex;
				default:
					return this.ThirdVertex;
				}
			}
		}

		/// <summary>
		/// The three corner points, in vertex order. The array is new; the points are the
		/// vertices' own instances.
		/// </summary>
		public Vector3[] Vertices
		{
			get
			{
				return new Vector3[] { this.FirstVertex.Point, this.SecondVertex.Point, this.ThirdVertex.Point };
			}
		}

		/// <summary>
		/// Classifies this triangle against the plane through the cutter's first point with the
		/// cutter's first normal.
		/// </summary>
		public Smoothing2 Classify(ref Triangle cutter)
		{
			bool outside = false;
			bool inside = false;
			for (int i = 0; i < 3; i++)
			{
				double distance = this[i].Point.DistanceToPlane(cutter.FirstVertex.Point, cutter.FirstVertex.Normal);
				if (distance > Triangle.PlaneEpsilon)
				{
					outside = true;
				}
				else if (distance < -Triangle.PlaneEpsilon)
				{
					inside = true;
				}
			}
			if (outside && inside)
			{
				return Smoothing2.Spanning;
			}
			if (outside)
			{
				return Smoothing2.Outside;
			}
			if (inside)
			{
				return Smoothing2.Inside;
			}
			return Smoothing2.Coplanar;
		}

		/// <summary>
		/// Cuts this triangle along the cutter's plane. The piece behind the plane is fanned into
		/// inside and the piece in front into outside; corners on the plane go to both. New
		/// corners interpolate point, normal and texture along the cut edge. Pieces take this
		/// triangle's Material and have their own Vertex instances.
		/// </summary>
		public void Split(Triangle cutter, List<Triangle> inside, List<Triangle> outside)
		{
			List<Vertex> back = new List<Vertex>();
			List<Vertex> front = new List<Vertex>();
			double[] distance = new double[3];
			for (int i = 0; i < 3; i++)
			{
				distance[i] = this[i].Point.DistanceToPlane(cutter.FirstVertex.Point, cutter.FirstVertex.Normal);
			}
			for (int i = 0; i < 3; i++)
			{
				int j = (i + 1) % 3;
				int side = Triangle.Side(distance[i]);
				int nextSide = Triangle.Side(distance[j]);
				if (side >= 0)
				{
					front.Add(Triangle.Interpolate(this[i], this[i], 0.0));
				}
				if (side <= 0)
				{
					back.Add(Triangle.Interpolate(this[i], this[i], 0.0));
				}
				if (side * nextSide < 0)
				{
					double t = distance[i] / (distance[i] - distance[j]);
					front.Add(Triangle.Interpolate(this[i], this[j], t));
					back.Add(Triangle.Interpolate(this[i], this[j], t));
				}
			}
			this.AddFan(back, inside);
			this.AddFan(front, outside);
		}

		private static int Side(double distance)
		{
			if (distance > Triangle.PlaneEpsilon)
			{
				return 1;
			}
			if (distance < -Triangle.PlaneEpsilon)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// A new vertex at fraction t from a to b. The smoothing group is a's.
		/// </summary>
		private static Vertex Interpolate(Vertex a, Vertex b, double t)
		{
			Vector3 point = Vector3.Add(a.Point, Vector3.Multiply(Vector3.Subtract(b.Point, a.Point), t));
			Vector3 normal = Vector3.Add(a.Normal, Vector3.Multiply(Vector3.Subtract(b.Normal, a.Normal), t));
			if (t != 0.0)
			{
				normal.Normalize();
			}
			TexCoord texture = new TexCoord(a.Texture.U + (b.Texture.U - a.Texture.U) * t, a.Texture.V + (b.Texture.V - a.Texture.V) * t);
			return new Vertex(point, normal, texture, a.SmoothingGroup);
		}

		private void AddFan(List<Vertex> polygon, List<Triangle> result)
		{
			for (int k = 1; k + 1 < polygon.Count; k++)
			{
				Triangle piece = new Triangle(polygon[0], polygon[k], polygon[k + 1]);
				piece.Material = this.Material;
				result.Add(piece);
			}
		}
	}
}
