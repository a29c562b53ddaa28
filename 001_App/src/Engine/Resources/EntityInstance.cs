using App.Geometry;
using OpenTK.Graphics.OpenGL;
using PELRIVIK.Core;

namespace Engine.Resources
{
	/// <summary>
	/// One placement of a mesh in a SceneNode: its coordinates, its scale and the material it is
	/// drawn with. A GeometryBase is the placement of its own mesh; an EntityLink places the mesh
	/// of another node.
	/// </summary>
	internal abstract class EntityInstance
	{
		private Coordinates coordinates;

		private Vector3 scale = new Vector3(1d);

		private MaterialDefinition material;

		private BoundingBox bounds;

		private Matrix4 measuredWith;

		/// <summary>
		/// Turns and moves the mesh inside its node. Null leaves it as it is.
		/// </summary>
		public Coordinates Coordinates
		{
			get
			{
				return this.coordinates;
			}
			set
			{
				this.coordinates = value;
			}
		}

		/// <summary>
		/// Scales the mesh along its own axes before the coordinates turn and move it.
		/// </summary>
		public Vector3 Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}

		public MaterialDefinition Material
		{
			get
			{
				return this.material;
			}
			set
			{
				this.material = value;
			}
		}

		/// <summary>
		/// The mesh this instance draws.
		/// </summary>
		internal abstract GeometryBase Geometry { get; }

		/// <summary>
		/// The box round the placed mesh in its node's space. It is measured again only when the
		/// scale and coordinates give another matrix than last time.
		/// </summary>
		public BoundingBox Bounds
		{
			get
			{
				Matrix4 matrix = this.GetMatrix();
				if (this.bounds == null || !SameMatrix(matrix, this.measuredWith))
				{
					this.bounds = this.Geometry.MeasureBounds(matrix);
					this.measuredWith = matrix;
				}
				return this.bounds;
			}
		}

		/// <summary>
		/// The scale, then the coordinates, as one matrix.
		/// </summary>
		private Matrix4 GetMatrix()
		{
			Matrix4 scaling = Matrix4.Identity();
			scaling[0, 0] = this.scale.X;
			scaling[1, 1] = this.scale.Y;
			scaling[2, 2] = this.scale.Z;
			if (this.coordinates == null)
			{
				return scaling;
			}
			return Matrix4.Multiply(this.coordinates.GetMatrix(), scaling);
		}

		private static bool SameMatrix(Matrix4 first, Matrix4 second)
		{
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					if (first[i, j] != second[i, j])
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the mesh with this instance's material, or the mesh's own when it has none.
		/// </summary>
		internal void Render()
		{
			GeometryBase geometry = this.Geometry;
			MaterialBase drawn = this.material != null ? this.material : geometry.Material;
			if (drawn == null)
			{
				drawn = MaterialBase.DefaultMaterial;
			}
			GL.PushMatrix();
			Coordinates.Combine(Matrix4.Identity(), this.coordinates);
			SharedResources.Scene.Scale(this.scale.X, this.scale.Y, this.scale.Z);
			geometry.Draw(drawn);
			GL.PopMatrix();
		}
	}
}
