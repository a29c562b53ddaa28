using System;

namespace App.Geometry
{
	public partial class BoundingBox
	{
		public Vector3 TopRight
		{
			get
			{
				return this.topRight;
			}
			set
			{
				this.topRight = value;
			}
		}

		/// <summary>
		/// A new vector on each call, so changing it leaves the box as it is.
		/// </summary>
		public Vector3 Center
		{
			get
			{
				return this.GetCenter();
			}
		}

		/// <summary>
		/// Half the diagonal: the distance from the centre to a corner.
		/// </summary>
		public double Radius
		{
			get
			{
				return this.Size.Length / 2.0;
			}
		}

		private Vector3 GetCenter()
		{
			return new Vector3((this.bottomLeft.X + this.topRight.X) / 2.0, (this.bottomLeft.Y + this.topRight.Y) / 2.0, (this.bottomLeft.Z + this.topRight.Z) / 2.0);
		}

		private double GetWidth()
		{
			return this.topRight.X - this.bottomLeft.X;
		}

		private double GetDepth()
		{
			return this.topRight.Z - this.bottomLeft.Z;
		}

		private void SetDepth(double value)
		{
			Vector3 center = this.GetCenter();
			this.bottomLeft.Z = center.Z - value / 2.0;
			this.topRight.Z = center.Z + value / 2.0;
		}

		/// <summary>
		/// Raises each coordinate of the top-right corner, in place, to point's where that is
		/// larger.
		/// </summary>
		private void ExtendTopRight(Vector3 point)
		{
			this.topRight.X = Math.Max(this.topRight.X, point.X);
			this.topRight.Y = Math.Max(this.topRight.Y, point.Y);
			this.topRight.Z = Math.Max(this.topRight.Z, point.Z);
		}

		/// <summary>
		/// Lowers each coordinate of the bottom-left corner, in place, to point's where that is
		/// smaller.
		/// </summary>
		private void ExtendBottomLeft(Vector3 point)
		{
			this.bottomLeft.X = Math.Min(this.bottomLeft.X, point.X);
			this.bottomLeft.Y = Math.Min(this.bottomLeft.Y, point.Y);
			this.bottomLeft.Z = Math.Min(this.bottomLeft.Z, point.Z);
		}
	}
}
