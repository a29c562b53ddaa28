using App.Geometry;

namespace Engine.Resources
{
	/// <summary>
	/// A mesh that a SceneNode owns, drawn through a render buffer that it builds on first use.
	/// It is also the mesh's first placement in its owner; other nodes place it through an
	/// EntityLink.
	/// </summary>
	internal abstract class GeometryBase : EntityInstance
	{
		private SceneNode owner;

		private string name;

		private RenderBuffer renderBuffer;

		private bool built;

		protected GeometryBase(SceneNode Owner)
		{
			this.owner = Owner;
		}

		/// <summary>
		/// The node the mesh belongs to.
		/// </summary>
		public SceneNode Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		internal override GeometryBase Geometry
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Builds the render buffer the first time the mesh is drawn.
		/// </summary>
		internal abstract RenderBuffer BuildRenderBuffer();

		/// <summary>
		/// Builds the render buffer again after ReleaseBuffer.
		/// </summary>
		internal abstract RenderBuffer RebuildRenderBuffer();

		/// <summary>
		/// The box round the mesh's points taken through the matrix, or null without points.
		/// </summary>
		internal abstract BoundingBox MeasureBounds(Matrix4 transform);

		/// <summary>
		/// Draws the mesh where the current matrix puts it.
		/// </summary>
		internal void Draw(MaterialBase material)
		{
			if (this.renderBuffer == null)
			{
				this.renderBuffer = this.built ? this.RebuildRenderBuffer() : this.BuildRenderBuffer();
				this.built = true;
			}
			material.Apply();
			this.renderBuffer.Draw();
			material.Restore();
		}

		/// <summary>
		/// Frees the render buffer. The mesh itself stays, so another node that links it still
		/// draws it; its buffer is then built again.
		/// </summary>
		internal void ReleaseBuffer()
		{
			if (this.renderBuffer != null)
			{
				this.renderBuffer.Dispose();
				this.renderBuffer = null;
			}
		}
	}
}
