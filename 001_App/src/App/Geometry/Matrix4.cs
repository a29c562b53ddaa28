using System;
using System.Xml;

namespace App.Geometry
{
	/// <summary>
	/// A 4×4 matrix kept in OpenGL's column-major order: this[i, j] is element i·4 + j of
	/// ToArray(), so this[i, j] is row j of column i in OpenGL terms and this[3, 0..2] holds the
	/// translation. Multiply(a, b) is the OpenGL product a·b, which applies b first.
	/// </summary>
	public class Matrix4 : CoordinatePrimitive2
	{
		private double[] values = new double[16];

		public Matrix4()
		{
		}

		/// <summary>
		/// The diagonal takes value and every other element is 0, so Matrix4(0) is the zero
		/// matrix and Matrix4(1) the identity.
		/// </summary>
		public Matrix4(double value)
		{
			this.values[0] = value;
			this.values[5] = value;
			this.values[10] = value;
			this.values[15] = value;
		}

		/// <summary>
		/// Takes 16 values in OpenGL order, as glGetDouble returns them.
		/// </summary>
		public Matrix4(double[] values)
		{
			Array.Copy(values, this.values, 16);
		}

		public Matrix4(float[] values)
		{
			for (int i = 0; i < 16; i++)
			{
				this.values[i] = (double)values[i];
			}
		}

		public Matrix4(Matrix4 source)
		{
			Array.Copy(source.values, this.values, 16);
		}

		public double this[int i, int j]
		{
			get
			{
				return this.values[i * 4 + j];
			}
			set
			{
				this.values[i * 4 + j] = value;
			}
		}

		public static Matrix4 Identity()
		{
			return new Matrix4(1.0);
		}

		public static Matrix4 FromTranslation(Vector3 offset)
		{
			Matrix4 result = new Matrix4(1.0);
			result[3, 0] = offset.X;
			result[3, 1] = offset.Y;
			result[3, 2] = offset.Z;
			return result;
		}

		/// <summary>
		/// Returns a·b as OpenGL composes matrices: a point is transformed by b, then by a.
		/// </summary>
		public static Matrix4 Multiply(Matrix4 a, Matrix4 b)
		{
			Matrix4 result = new Matrix4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					double sum = 0.0;
					for (int k = 0; k < 4; k++)
					{
						sum += b[i, k] * a[k, j];
					}
					result[i, j] = sum;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a new matrix with rows and columns swapped.
		/// </summary>
		public Matrix4 Transpose()
		{
			Matrix4 result = new Matrix4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					result[j, i] = this[i, j];
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the inverse as a new matrix, or null when the matrix is singular. Gauss-Jordan
		/// elimination with partial pivoting.
		/// </summary>
		public Matrix4 Invert()
		{
			double[,] a = new double[4, 8];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					a[i, j] = this[i, j];
				}
				a[i, i + 4] = 1.0;
			}
			for (int column = 0; column < 4; column++)
			{
				int pivot = column;
				for (int row = column + 1; row < 4; row++)
				{
					if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
					{
						pivot = row;
					}
				}
				if (a[pivot, column] == 0.0)
				{
					return null;
				}
				if (pivot != column)
				{
					for (int k = 0; k < 8; k++)
					{
						double swap = a[column, k];
						a[column, k] = a[pivot, k];
						a[pivot, k] = swap;
					}
				}
				double divisor = a[column, column];
				for (int k = 0; k < 8; k++)
				{
					a[column, k] /= divisor;
				}
				for (int row = 0; row < 4; row++)
				{
					if (row != column && a[row, column] != 0.0)
					{
						double factor = a[row, column];
						for (int k = 0; k < 8; k++)
						{
							a[row, k] -= factor * a[column, k];
						}
					}
				}
			}
			Matrix4 result = new Matrix4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					result[i, j] = a[i, j + 4];
				}
			}
			return result;
		}

		/// <summary>
		/// A copy of the 16 values in OpenGL order, ready for glMultMatrix or glLoadMatrix.
		/// </summary>
		public double[] ToArray()
		{
			double[] result = new double[16];
			Array.Copy(this.values, result, 16);
			return result;
		}

		/// <summary>
		/// The four values this[index, 0..3].
		/// </summary>
		public double[] GetRow(int index)
		{
			double[] result = new double[4];
			Array.Copy(this.values, index * 4, result, 0, 4);
			return result;
		}

		public override Matrix4 ToMatrix()
		{
			return new Matrix4(this);
		}

		public override Matrix4 ToInverse()
		{
			return this.Invert();
		}

		/// <summary>
		/// The 16 values go into one Values attribute, separated by spaces, in OpenGL order.
		/// </summary>
		public override void WriteXml(XmlElement element)
		{
			string[] text = new string[16];
			for (int i = 0; i < 16; i++)
			{
				text[i] = XmlConvert.ToString(this.values[i]);
			}
			element.SetAttribute("Values", string.Join(" ", text));
		}

		public override void LoadXml(XmlElement element)
		{
			string[] text = element.GetAttribute("Values").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < 16; i++)
			{
				this.values[i] = XmlConvert.ToDouble(text[i]);
			}
		}
	}
}
