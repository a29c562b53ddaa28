namespace App.Geometry
{
	/// <summary>
	/// AABB - MinMax Axis-Align-Bounding-Box
	/// </summary>
	public partial class BoundingBox
	{
		/// <summary>
		/// The hit tests return None for a miss and Inside for a ray that starts within the box.
		/// </summary>
		public enum BoxFace
		{
			None,
			NegativeY,
			PositiveY,
			NegativeX,
			PositiveX,
			NegativeZ,
			PositiveZ,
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

		public BoundingBox(BoundingBox existing, double Scale)
		{
			this.bottomLeft = Vector3.aso(existing.BottomLeft, Scale);
			this.topRight = Vector3.aso(existing.TopRight, Scale);
		}

		/// <summary>
		/// This is a cube centred on the origin with side 2 × Radius.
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
		/// The box is centred on the origin. Width 4, Height 2 and Depth 6 give corners (-2,-1,-3)
		/// and (2,1,3).
		/// </summary>
		public BoundingBox(double Width, double Height, double Depth)
		{
			double num = Width / 2.0;
			double num2 = Height / 2.0;
			double num3 = Depth / 2.0;
			this.bottomLeft = new Vector3(-num, -num2, -num3);
			this.topRight = new Vector3(num, num2, num3);
		}

		public Vector3 Size
		{
			get
			{
				return Vector3.asm(this.topRight, this.bottomLeft);
			}
		}

		public double Width
		{
			get
			{
				return this.jse();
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
				return this.jsg();
			}
			set
			{
				this.jsj(value);
			}
		}

		private double GetHeight()
		{
			return this.topRight.arj - this.bottomLeft.arj;
		}

		/// <summary>
		/// The width is resized about the x of the point from jrs. If that x is 5 and value is 4, x
		/// spans 3 to 7.
		/// </summary>
		private void SetWidth(double value)
		{
			Vector3 center = this.jrs();
			this.bottomLeft.ari = center.ari - value / 2.0;
			this.topRight.ari = center.ari + value / 2.0;
		}

		private void SetHeight(double value)
		{
			Vector3 center = this.jrs();
			this.bottomLeft.arj = center.arj - value / 2.0;
			this.topRight.arj = center.arj + value / 2.0;
		}

		public static BoundingBox op_Union(BoundingBox first, BoundingBox second)
		{
			// The first box's corners are copied, so first is left unchanged.
			BoundingBox result = new BoundingBox();
			result.BottomLeft = new Vector3(first.BottomLeft);
			result.TopRight = new Vector3(first.TopRight);
			result.jrt(second.TopRight);
			result.jrv(second.BottomLeft);
			return result;
		}

		/// <summary>
		/// All bounds are inclusive, so points on a face count as contained. A NaN coordinate gives
		/// false.
		/// </summary>
		public bool ContainsPoint(Vector3 point)
		{
			return point.ari >= this.bottomLeft.ari & point.ari <= this.TopRight.ari
				& point.arj >= this.bottomLeft.arj & point.arj <= this.TopRight.arj
				& point.ark >= this.bottomLeft.ark & point.ark <= this.TopRight.ark;
		}

		/// <summary>
		/// In stage one, each face plane's hit point is kept if the box contains it, and the one
		/// nearest ray.Vector1 decides the face. Strict &lt; means the earlier plane wins a tie.
		/// </summary>
		public BoundingBox.BoxFace IntersectRay(Segment ray)
		{
			Vector3 center = this.Center;
			double halfWidth = this.Width / 2.0;
			double halfHeight = this.Height / 2.0;
			double halfDepth = this.Depth / 2.0;
			Vector3 c000 = new Vector3(center.ari - halfWidth, center.arj - halfHeight, center.ark - halfDepth);
			Vector3 c100 = new Vector3(center.ari + halfWidth, center.arj - halfHeight, center.ark - halfDepth);
			Vector3 c010 = new Vector3(center.ari - halfWidth, center.arj + halfHeight, center.ark - halfDepth);
			Vector3 c110 = new Vector3(center.ari + halfWidth, center.arj + halfHeight, center.ark - halfDepth);
			Vector3 c001 = new Vector3(center.ari - halfWidth, center.arj - halfHeight, center.ark + halfDepth);
			Vector3 c101 = new Vector3(center.ari + halfWidth, center.arj - halfHeight, center.ark + halfDepth);
			Vector3 c111 = new Vector3(center.ari + halfWidth, center.arj + halfHeight, center.ark + halfDepth);
			ClipEquation plane1 = new ClipEquation(c000, c100, c101);
			ClipEquation plane2 = new ClipEquation(c010, c110, c111);
			ClipEquation plane3 = new ClipEquation(c001, c000, c010);
			ClipEquation plane4 = new ClipEquation(c101, c100, c110);
			ClipEquation plane5 = new ClipEquation(c000, c100, c110);
			ClipEquation plane6 = new ClipEquation(c001, c101, c111);
			Vector3 hit1 = plane1.jjw(ray);
			Vector3 hit2 = plane2.jjw(ray);
			Vector3 hit3 = plane3.jjw(ray);
			Vector3 hit4 = plane4.jjw(ray);
			Vector3 hit5 = plane6.jjw(ray);
			Vector3 hit6 = plane5.jjw(ray);
			BoundingBox.BoxFace face = BoundingBox.BoxFace.None;
			double nearest = double.MaxValue;
			if (this.ContainsPoint(hit1))
			{
				double length = Vector3.asm(ray.Vector1, hit1).Length;
				if (length < nearest)
				{
					nearest = length;
					face = BoundingBox.BoxFace.PositiveZ;
				}
			}
			if (this.ContainsPoint(hit2))
			{
				double length2 = Vector3.asm(ray.Vector1, hit2).Length;
				if (length2 < nearest)
				{
					nearest = length2;
					face = BoundingBox.BoxFace.NegativeZ;
				}
			}
			if (this.ContainsPoint(hit3))
			{
				double length3 = Vector3.asm(ray.Vector1, hit3).Length;
				if (length3 < nearest)
				{
					nearest = length3;
					face = BoundingBox.BoxFace.NegativeX;
				}
			}
			if (this.ContainsPoint(hit4))
			{
				double length4 = Vector3.asm(ray.Vector1, hit4).Length;
				if (length4 < nearest)
				{
					nearest = length4;
					face = BoundingBox.BoxFace.PositiveX;
				}
			}
			if (this.ContainsPoint(hit5))
			{
				double length5 = Vector3.asm(ray.Vector1, hit5).Length;
				if (length5 < nearest)
				{
					nearest = length5;
					face = BoundingBox.BoxFace.NegativeY;
				}
			}
			if (this.ContainsPoint(hit6))
			{
				double length6 = Vector3.asm(ray.Vector1, hit6).Length;
				if (length6 < nearest)
				{
					nearest = length6;
					face = BoundingBox.BoxFace.PositiveY;
				}
			}
			if (face != BoundingBox.BoxFace.None)
			{
				return face;
			}
			// If no plane hit lies in the box, a per-axis slab test follows. An axis whose origin
			// lies within the slab gets t = -1 and cannot become tMax unless the others are also
			// negative.
			Vector3 direction = Vector3.aso(ray.Direction(), 100.0);
			bool inside = true;
			double tX;
			if (ray.Vector1.ari < this.bottomLeft.ari)
			{
				// Example: origin x = -5, box min x = 0 and direction x = 10 give tX = 5 / 10 =
				// 0.5.
				tX = this.BottomLeft.ari - ray.Vector1.ari;
				if (tX > direction.ari)
				{
					return BoundingBox.BoxFace.None;
				}
				tX /= direction.ari;
				inside = false;
			}
			else if (ray.Vector1.ari > this.TopRight.ari)
			{
				tX = this.TopRight.ari - ray.Vector1.ari;
				if (tX < direction.ari)
				{
					return BoundingBox.BoxFace.None;
				}
				tX /= direction.ari;
				inside = false;
			}
			else
			{
				tX = -1.0;
			}
			double tY;
			if (ray.Vector1.arj < this.BottomLeft.arj)
			{
				tY = this.BottomLeft.arj - ray.Vector1.arj;
				if (tY > direction.arj)
				{
					return BoundingBox.BoxFace.None;
				}
				tY /= direction.arj;
				inside = false;
			}
			else if (ray.Vector1.arj > this.TopRight.arj)
			{
				tY = this.TopRight.arj - ray.Vector1.arj;
				if (tY < direction.arj)
				{
					return BoundingBox.BoxFace.None;
				}
				tY /= direction.arj;
				inside = false;
			}
			else
			{
				tY = -1.0;
			}
			double tZ;
			if (ray.Vector1.ark < this.BottomLeft.ark)
			{
				tZ = this.BottomLeft.ark - ray.Vector1.ark;
				if (tZ > direction.ark)
				{
					return BoundingBox.BoxFace.None;
				}
				tZ /= direction.ark;
				inside = false;
			}
			else if (ray.Vector1.ark > this.TopRight.ark)
			{
				tZ = this.TopRight.ark - ray.Vector1.ark;
				if (tZ < direction.ark)
				{
					return BoundingBox.BoxFace.None;
				}
				tZ /= direction.ark;
				inside = false;
			}
			else
			{
				tZ = -1.0;
			}
			// An origin inside the slabs on all three axes is reported as Inside.
			if (inside)
			{
				return BoundingBox.BoxFace.Inside;
			}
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
			// result is None.
			if (tMax == tX)
			{
				double coordA = ray.Vector1.arj + direction.arj * tMax;
				double coordB = ray.Vector1.ark + direction.ark * tMax;
				if (coordA < this.BottomLeft.arj || coordA > this.TopRight.arj)
				{
					return BoundingBox.BoxFace.None;
				}
				if (coordB < this.BottomLeft.ark || coordB > this.TopRight.ark)
				{
					return BoundingBox.BoxFace.None;
				}
			}
			else if (tMax == tY)
			{
				double coordA = ray.Vector1.ari + direction.ari * tMax;
				double coordB = ray.Vector1.ark + direction.ark * tMax;
				if (coordA < this.BottomLeft.ari || coordA > this.TopRight.ari)
				{
					return BoundingBox.BoxFace.None;
				}
				if (coordB < this.BottomLeft.ark || coordB > this.TopRight.ark)
				{
					return BoundingBox.BoxFace.None;
				}
			}
			else
			{
				double coordA = ray.Vector1.ari + direction.ari * tMax;
				double coordB = ray.Vector1.arj + direction.arj * tMax;
				if (coordA < this.BottomLeft.ari || coordA > this.TopRight.ari)
				{
					return BoundingBox.BoxFace.None;
				}
				if (coordB < this.BottomLeft.arj || coordB > this.TopRight.arj)
				{
					return BoundingBox.BoxFace.None;
				}
			}
			return BoundingBox.BoxFace.Inside;
		}
	}
}
