using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A frame at Position looking at Target, with Normal as the up direction. ToMatrix places an
	/// object there (its -Z axis toward Target, +Y toward Normal); ToInverse is the matching
	/// gluLookAt view matrix.
	/// </summary>
	public class Trajectory : CoordinatePrimitive2
	{
		private Vector3 position;

		private Vector3 target;

		private Vector3 normal;

		/// <summary>
		/// At the origin, looking down -Z with +Y up.
		/// </summary>
		public Trajectory()
		{
			this.position = new Vector3(0.0, 0.0, 0.0);
			this.target = new Vector3(0.0, 0.0, -1.0);
			this.normal = new Vector3(0.0, 1.0, 0.0);
		}

		/// <summary>
		/// The three vectors are stored by reference, so later changes to them move the frame.
		/// </summary>
		public Trajectory(Vector3 Position, Vector3 Target, Vector3 Normal)
		{
			this.position = Position;
			this.target = Target;
			this.normal = Normal;
		}

		public Vector3 Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public Vector3 Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}

		public Vector3 Normal
		{
			get
			{
				return this.normal;
			}
			set
			{
				this.normal = value;
			}
		}

		/// <summary>
		/// The distance from Position to Target. Setting it moves Position, in place, along the
		/// line from Target, so a length of 0 puts Position on Target.
		/// </summary>
		public double TargetLength
		{
			get
			{
				return Vector3.Subtract(this.target, this.position).Length;
			}
			set
			{
				Vector3 away = Vector3.Subtract(this.position, this.target);
				away.Normalize();
				this.position.Set(Vector3.Add(this.target, Vector3.Multiply(away, value)));
			}
		}

		/// <summary>
		/// The unit view direction, from Position toward Target.
		/// </summary>
		private Vector3 GetForward()
		{
			return Vector3.Subtract(this.target, this.position).Normalized();
		}

		/// <summary>
		/// The unit vector to the right of the view direction.
		/// </summary>
		public Vector3 GetRight()
		{
			return Vector3.Multiply(this.GetForward(), this.normal).Normalized();
		}

		/// <summary>
		/// The unit up vector square to the view direction, Normal straightened.
		/// </summary>
		public Vector3 GetUp()
		{
			return Vector3.Multiply(this.GetRight(), this.GetForward());
		}

		public override Matrix4 ToMatrix()
		{
			Vector3 forward = this.GetForward();
			Vector3 right = this.GetRight();
			Vector3 up = Vector3.Multiply(right, forward);
			Matrix4 m = new Matrix4(1.0);
			m[0, 0] = right.X;
			m[0, 1] = right.Y;
			m[0, 2] = right.Z;
			m[1, 0] = up.X;
			m[1, 1] = up.Y;
			m[1, 2] = up.Z;
			m[2, 0] = -forward.X;
			m[2, 1] = -forward.Y;
			m[2, 2] = -forward.Z;
			m[3, 0] = this.position.X;
			m[3, 1] = this.position.Y;
			m[3, 2] = this.position.Z;
			return m;
		}

		public override Matrix4 ToInverse()
		{
			Vector3 forward = this.GetForward();
			Vector3 right = this.GetRight();
			Vector3 up = Vector3.Multiply(right, forward);
			Matrix4 m = new Matrix4(1.0);
			m[0, 0] = right.X;
			m[1, 0] = right.Y;
			m[2, 0] = right.Z;
			m[0, 1] = up.X;
			m[1, 1] = up.Y;
			m[2, 1] = up.Z;
			m[0, 2] = -forward.X;
			m[1, 2] = -forward.Y;
			m[2, 2] = -forward.Z;
			m[3, 0] = -right.Dot(this.position);
			m[3, 1] = -up.Dot(this.position);
			m[3, 2] = forward.Dot(this.position);
			return m;
		}

		/// <summary>
		/// Writes the children Position, Target and Normal, so the element has three child nodes.
		/// </summary>
		public override void WriteXml(XmlElement element)
		{
			XmlElement child = element.OwnerDocument.CreateElement("Position");
			this.position.WriteXml(child);
			element.AppendChild(child);
			child = element.OwnerDocument.CreateElement("Target");
			this.target.WriteXml(child);
			element.AppendChild(child);
			child = element.OwnerDocument.CreateElement("Normal");
			this.normal.WriteXml(child);
			element.AppendChild(child);
		}

		public override void LoadXml(XmlElement element)
		{
			this.position = new Vector3();
			this.position.LoadXml((XmlElement)element.GetElementsByTagName("Position")[0]);
			this.target = new Vector3();
			this.target.LoadXml((XmlElement)element.GetElementsByTagName("Target")[0]);
			this.normal = new Vector3();
			this.normal.LoadXml((XmlElement)element.GetElementsByTagName("Normal")[0]);
		}
	}
}
