/*
 * Axis-aligned box stored as two corners, with bottomLeft as the minimum and topRight as the
 * maximum. Constructors build it around the origin or from given corners. Size, Width, Height and
 * Depth are computed from the corners on each read, and the setters resize one axis around
 * GetCenter. ContainsPoint tests inclusive bounds and is the filter IntersectRay uses to accept
 * plane hits. IntersectRay first tests the six face planes and keeps the hit nearest the ray's
 * Vector1, then falls back to a per-axis slab test that can also report Inside.
 */
namespace App.Geometry
{
	/// <summary>
	/// AABB - MinMax Axis-Align-Bounding-Box
	/// </summary>
	public partial class BoundingBox
	{
		public enum BoxFace
		{
			None,
			Front,
			Back,
			Left,
			Right,
			Top,
			Bottom,
			Inside
		}

		private double storedValue;

		private bool storedFlag;

		private Vector3 bottomLeft;

		private Vector3 topRight;

		public Vector3 BottomLeft
		{
			get
			{
				return this.bottomLeft;
			}
			set
			{
				this.bottomLeft = value;
			}
		}

		public BoundingBox()
		{
		}

		public override string ToString()
		{
			string[] arg = new string[]
			{
				"Size: ",
				this.Size.ToString(),
				". Bot. Lft : ",
				this.bottomLeft.ToString(),
				". Tp Rt: ",
				this.topRight.ToString()
			};
			return string.Concat(arg);
		}

		/// <summary>
		/// Both corners are multiplied by Scale, so the box scales about the origin rather than
		/// about its own center: (1,1,1)-(3,3,3) with Scale 2 becomes (2,2,2)-(6,6,6).
		/// </summary>
		public BoundingBox(BoundingBox existing, double Scale)
		{
			this.bottomLeft = Vector3.Multiply(existing.BottomLeft, Scale);
			this.topRight = Vector3.Multiply(existing.TopRight, Scale);
		}

		/// <summary>
		/// Cube centered on the origin with edge length 2 × Radius; Radius 1.5 gives
		/// (-1.5,-1.5,-1.5) to (1.5,1.5,1.5).
		/// </summary>
		public BoundingBox(double Radius)
		{
			this.bottomLeft = new Vector3(-Radius, -Radius, -Radius);
			this.topRight = new Vector3(Radius, Radius, Radius);
		}

		public BoundingBox(Vector3 BottomLeft, Vector3 TopRight)
		{
			this.bottomLeft = new Vector3(BottomLeft);
			this.topRight = new Vector3(TopRight);
		}

		/// <summary>
		/// Halves each extent so the box is centered on the origin: 4, 2, 6 gives (-2,-1,-3) to
		/// (2,1,3).
		/// </summary>
		public BoundingBox(double Width, double Height, double Depth)
		{
			double num = Width / 2.0;
			double num2 = Height / 2.0;
			double num3 = Depth / 2.0;
			this.bottomLeft = new Vector3(-num, -num2, -num3);
			this.topRight = new Vector3(num, num2, num3);
		}

		/// <summary>
		/// Computed on every read, so it follows any later change to either corner; each component
		/// is the extent along that axis.
		/// </summary>
		public Vector3 Size
		{
			get
			{
				return Vector3.Subtract(this.topRight, this.bottomLeft);
			}
		}

		public double Width
		{
			get
			{
				return this.GetWidth();
			}
			set
			{
				this.SetWidth(value);
			}
		}

		public double Height
		{
			get
			{
				return this.GetHeight();
			}
			set
			{
				this.SetHeight(value);
			}
		}

		public double Depth
		{
			get
			{
				return this.GetDepth();
			}
			set
			{
				this.SetDepth(value);
			}
		}

		private double GetHeight()
		{
			return this.topRight.Y - this.bottomLeft.Y;
		}

		/// <summary>
		/// Re-centers the X extent on GetCenter's X: with center X 5 and value 4, X runs from 3 to
		/// 7, while Y and Z are left as they were.
		/// </summary>
		private void SetWidth(double value)
		{
			Vector3 center = this.GetCenter();
			this.bottomLeft.X = center.X - value / 2.0;
			this.topRight.X = center.X + value / 2.0;
		}

		/// <summary>
		/// Same scheme as SetWidth, applied to the Y axis.
		/// </summary>
		private void SetHeight(double value)
		{
			Vector3 center = this.GetCenter();
			this.bottomLeft.Y = center.Y - value / 2.0;
			this.topRight.Y = center.Y + value / 2.0;
		}

		/// <summary>
		/// The result starts from first's corners, and second's corners are then passed to
		/// ExtendTopRight and ExtendBottomLeft on the result, not on either argument.
		/// </summary>
		public static BoundingBox op_Union(BoundingBox first, BoundingBox second)
		{
			BoundingBox result = new BoundingBox();
			result.BottomLeft = new Vector3(first.BottomLeft);
			result.TopRight = new Vector3(first.TopRight);
			result.ExtendTopRight(second.TopRight);
			result.ExtendBottomLeft(second.BottomLeft);
			return result;
		}

		/// <summary>
		/// Bounds are inclusive on all six sides, so a point lying exactly on a face counts as
		/// inside; the non-short-circuit &amp; evaluates all six comparisons.
		/// </summary>
		public bool ContainsPoint(Vector3 point)
		{
			return point.X >= this.bottomLeft.X & point.X <= this.TopRight.X
				& point.Y >= this.bottomLeft.Y & point.Y <= this.TopRight.Y
				& point.Z >= this.bottomLeft.Z & point.Z <= this.TopRight.Z;
		}

		/// <summary>
		/// Returns the face the ray strikes, None for a miss, or Inside when the fallback finds
		/// Vector1 within the box on all three axes.
		/// </summary>
		public BoundingBox.BoxFace IntersectRay(Segment ray)
		{
			Vector3 center = this.Center;
			double halfWidth = this.Width / 2.0;
			double halfHeight = this.Height / 2.0;
			double halfDepth = this.Depth / 2.0;
			Vector3 c000 = new Vector3(center.X - halfWidth, center.Y - halfHeight, center.Z - halfDepth);
			Vector3 c100 = new Vector3(center.X + halfWidth, center.Y - halfHeight, center.Z - halfDepth);
			Vector3 c010 = new Vector3(center.X - halfWidth, center.Y + halfHeight, center.Z - halfDepth);
			Vector3 c110 = new Vector3(center.X + halfWidth, center.Y + halfHeight, center.Z - halfDepth);
			Vector3 c001 = new Vector3(center.X - halfWidth, center.Y - halfHeight, center.Z + halfDepth);
			Vector3 c101 = new Vector3(center.X + halfWidth, center.Y - halfHeight, center.Z + halfDepth);
			Vector3 c111 = new Vector3(center.X + halfWidth, center.Y + halfHeight, center.Z + halfDepth);
			// Each plane passes through three corners: plane1 and plane2 lie at the minimum and
			// maximum Y, plane3 and plane4 at minimum and maximum X, plane5 and plane6 at minimum
			// and maximum Z.
			ClipEquation plane1 = new ClipEquation(c000, c100, c101);
			ClipEquation plane2 = new ClipEquation(c010, c110, c111);
			ClipEquation plane3 = new ClipEquation(c001, c000, c010);
			ClipEquation plane4 = new ClipEquation(c101, c100, c110);
			ClipEquation plane5 = new ClipEquation(c000, c100, c110);
			ClipEquation plane6 = new ClipEquation(c001, c101, c111);
			Vector3 hit1 = plane1.Intersect(ray);
			Vector3 hit2 = plane2.Intersect(ray);
			Vector3 hit3 = plane3.Intersect(ray);
			Vector3 hit4 = plane4.Intersect(ray);
			// hit5 comes from plane6 (maximum Z) and is reported as Front, and hit6 from plane5
			// (minimum Z) as Back; the slab fallback below keeps the same convention.
			Vector3 hit5 = plane6.Intersect(ray);
			Vector3 hit6 = plane5.Intersect(ray);
			BoundingBox.BoxFace face = BoundingBox.BoxFace.None;
			// Only hits that pass ContainsPoint compete, and the strict < means a tie keeps the
			// face tested earlier, in the order Bottom, Top, Left, Right, Front, Back, so a ray
			// through the bottom-left edge reports Bottom.
			double nearest = double.MaxValue;
			if (this.ContainsPoint(hit1))
			{
				double length = Vector3.Subtract(ray.Vector1, hit1).Length;
				if (length < nearest)
				{
					nearest = length;
					face = BoundingBox.BoxFace.Bottom;
				}
			}
			if (this.ContainsPoint(hit2))
			{
				double length2 = Vector3.Subtract(ray.Vector1, hit2).Length;
				if (length2 < nearest)
				{
					nearest = length2;
					face = BoundingBox.BoxFace.Top;
				}
			}
			if (this.ContainsPoint(hit3))
			{
				double length3 = Vector3.Subtract(ray.Vector1, hit3).Length;
				if (length3 < nearest)
				{
					nearest = length3;
					face = BoundingBox.BoxFace.Left;
				}
			}
			if (this.ContainsPoint(hit4))
			{
				double length4 = Vector3.Subtract(ray.Vector1, hit4).Length;
				if (length4 < nearest)
				{
					nearest = length4;
					face = BoundingBox.BoxFace.Right;
				}
			}
			if (this.ContainsPoint(hit5))
			{
				double length5 = Vector3.Subtract(ray.Vector1, hit5).Length;
				if (length5 < nearest)
				{
					nearest = length5;
					face = BoundingBox.BoxFace.Front;
				}
			}
			if (this.ContainsPoint(hit6))
			{
				double length6 = Vector3.Subtract(ray.Vector1, hit6).Length;
				if (length6 < nearest)
				{
					nearest = length6;
					face = BoundingBox.BoxFace.Back;
				}
			}
			if (face != BoundingBox.BoxFace.None)
			{
				return face;
			}
			// Runs only when no plane hit lies in the box. The direction is scaled by 100, and an
			// axis whose gap from Vector1 to the slab exceeds that scaled component returns None
			// at once.
			Vector3 direction = Vector3.Multiply(ray.Direction(), 100.0);
			bool inside = true;
			double tX;
			// Example on X: Vector1.X = -5, BottomLeft.X = 0 and direction.X = 10 give a gap of 5,
			// which is not more than 10, so tX = 0.5; a gap of 12 would return None. Each
			// reachable t lands in (0, 1], so an axis that Vector1 already spans, with t = -1,
			// never becomes tMax.
			if (ray.Vector1.X < this.bottomLeft.X)
			{
				tX = this.BottomLeft.X - ray.Vector1.X;
				if (tX > direction.X)
				{
					return BoundingBox.BoxFace.None;
				}
				tX /= direction.X;
				inside = false;
			}
			else if (ray.Vector1.X > this.TopRight.X)
			{
				tX = this.TopRight.X - ray.Vector1.X;
				if (tX < direction.X)
				{
					return BoundingBox.BoxFace.None;
				}
				tX /= direction.X;
				inside = false;
			}
			else
			{
				tX = -1.0;
			}
			double tY;
			if (ray.Vector1.Y < this.BottomLeft.Y)
			{
				tY = this.BottomLeft.Y - ray.Vector1.Y;
				if (tY > direction.Y)
				{
					return BoundingBox.BoxFace.None;
				}
				tY /= direction.Y;
				inside = false;
			}
			else if (ray.Vector1.Y > this.TopRight.Y)
			{
				tY = this.TopRight.Y - ray.Vector1.Y;
				if (tY < direction.Y)
				{
					return BoundingBox.BoxFace.None;
				}
				tY /= direction.Y;
				inside = false;
			}
			else
			{
				tY = -1.0;
			}
			double tZ;
			if (ray.Vector1.Z < this.BottomLeft.Z)
			{
				tZ = this.BottomLeft.Z - ray.Vector1.Z;
				if (tZ > direction.Z)
				{
					return BoundingBox.BoxFace.None;
				}
				tZ /= direction.Z;
				inside = false;
			}
			else if (ray.Vector1.Z > this.TopRight.Z)
			{
				tZ = this.TopRight.Z - ray.Vector1.Z;
				if (tZ < direction.Z)
				{
					return BoundingBox.BoxFace.None;
				}
				tZ /= direction.Z;
				inside = false;
			}
			else
			{
				tZ = -1.0;
			}
			// Vector1 lies within all three slabs, which with inclusive bounds means it is inside
			// the box.
			if (inside)
			{
				return BoundingBox.BoxFace.Inside;
			}
			// The largest t belongs to the slab entered last, which is where the ray can first
			// touch the box.
			double tMax = tX;
			if (tY > tMax)
			{
				tMax = tY;
			}
			if (tZ > tMax)
			{
				tMax = tZ;
			}
			// tMax is copied from one of the t values, so exact equality is reliable. Ties prefer
			// X, then Y. The other two coordinates at tMax must lie within the box, otherwise the
			// result is None; if they do, the result is that axis's face on the origin's side.
			if (tMax == tX)
			{
				double coordA = ray.Vector1.Y + direction.Y * tMax;
				double coordB = ray.Vector1.Z + direction.Z * tMax;
				if (coordA < this.BottomLeft.Y || coordA > this.TopRight.Y)
				{
					return BoundingBox.BoxFace.None;
				}
				if (coordB < this.BottomLeft.Z || coordB > this.TopRight.Z)
				{
					return BoundingBox.BoxFace.None;
				}
				face = ray.Vector1.X < this.BottomLeft.X ? BoundingBox.BoxFace.Left : BoundingBox.BoxFace.Right;
			}
			else if (tMax == tY)
			{
				double coordA = ray.Vector1.X + direction.X * tMax;
				double coordB = ray.Vector1.Z + direction.Z * tMax;
				if (coordA < this.BottomLeft.X || coordA > this.TopRight.X)
				{
					return BoundingBox.BoxFace.None;
				}
				if (coordB < this.BottomLeft.Z || coordB > this.TopRight.Z)
				{
					return BoundingBox.BoxFace.None;
				}
				face = ray.Vector1.Y < this.BottomLeft.Y ? BoundingBox.BoxFace.Bottom : BoundingBox.BoxFace.Top;
			}
			else
			{
				double coordA = ray.Vector1.X + direction.X * tMax;
				double coordB = ray.Vector1.Y + direction.Y * tMax;
				if (coordA < this.BottomLeft.X || coordA > this.TopRight.X)
				{
					return BoundingBox.BoxFace.None;
				}
				if (coordB < this.BottomLeft.Y || coordB > this.TopRight.Y)
				{
					return BoundingBox.BoxFace.None;
				}
				face = ray.Vector1.Z < this.BottomLeft.Z ? BoundingBox.BoxFace.Back : BoundingBox.BoxFace.Front;
			}
			return face;
		}
	}
}
