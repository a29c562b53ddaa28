using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A position plus rotation angles. By default the rotation turns the object about its own
	/// origin and the position then places it (T·R). With RotateFirst the rotation is applied
	/// first in OpenGL call order (R·T), so the position itself is turned about the parent origin.
	/// </summary>
	public class Pose : CoordinatePrimitive2
	{
		private Vector3 position;

		private Angles2 angles;

		private bool rotateFirst;

		public Pose()
		{
			this.position = new Vector3();
			this.angles = new Angles2();
		}

		/// <summary>
		/// Both are stored by reference. Null angles start as no rotation.
		/// </summary>
		public Pose(Vector3 Position, Angles2 Angles)
		{
			this.position = Position;
			this.angles = Angles ?? new Angles2();
		}

		public Pose(double X, double Y, double Z, double AngleX, double AngleY, double AngleZ)
		{
			this.position = new Vector3(X, Y, Z);
			this.angles = new Angles2(AngleX, AngleY, AngleZ, ShaderKind.Default);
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

		public Angles2 Angles
		{
			get
			{
				return this.angles;
			}
			set
			{
				this.angles = value;
			}
		}

		public bool RotateFirst
		{
			get
			{
				return this.rotateFirst;
			}
			set
			{
				this.rotateFirst = value;
			}
		}

		public override Matrix4 ToMatrix()
		{
			Matrix4 translation = this.position.ToMatrix();
			if (this.angles == null)
			{
				return translation;
			}
			if (this.rotateFirst)
			{
				return Matrix4.Multiply(this.angles.ToMatrix(), translation);
			}
			return Matrix4.Multiply(translation, this.angles.ToMatrix());
		}

		public override Matrix4 ToInverse()
		{
			Matrix4 translation = this.position.ToInverse();
			if (this.angles == null)
			{
				return translation;
			}
			if (this.rotateFirst)
			{
				return Matrix4.Multiply(translation, this.angles.ToInverse());
			}
			return Matrix4.Multiply(this.angles.ToInverse(), translation);
		}

		/// <summary>
		/// Writes a Position child and an Angles child, so the element has two child nodes.
		/// RotateFirst is not stored; the reader sets it.
		/// </summary>
		public override void WriteXml(XmlElement element)
		{
			XmlElement child = element.OwnerDocument.CreateElement("Position");
			this.position.WriteXml(child);
			element.AppendChild(child);
			Angles2 written = this.angles;
			if (written == null)
			{
				written = new Angles2();
			}
			written.WriteXml(element);
		}

		public override void LoadXml(XmlElement element)
		{
			this.position = new Vector3();
			this.position.LoadXml((XmlElement)element.GetElementsByTagName("Position")[0]);
			this.angles = new Angles2();
			this.angles.LoadXml(element);
		}
	}
}
