using System.Collections.Generic;
using Animation;
using App.Geometry;
using Engine.Resources;
using OpenTK.Graphics.OpenGL;
using Picking;

namespace Primitives
{
	public abstract partial class PrimitiveBase
	{
		private StandardMaterial material;
		
		/// <summary>
		/// The material the shape is drawn with; without one it takes the default material.
		/// </summary>
		public StandardMaterial Material {
			get {
				return this.material;
			}
			set {
				this.material = value;
			}
		}
		
		/// <summary>
		/// Releases the built geometry, so the next render builds it again from the current sizes.
		/// </summary>
		public void InvalidateBuffer()
		{
			if (this.renderBuffer != null) {
				this.renderBuffer.Dispose();
				this.renderBuffer = null;
			}
			this.renderHandle = null;
		}
		
		/// <summary>
		/// Draws the shape in its own coordinates, building its geometry first when there is none.
		/// </summary>
		public override void Render(Canvas canvas)
		{
			if (!Visible || this.disposed) {
				return;
			}
			if (this.renderBuffer == null) {
				this.renderBuffer = this.BuildGeometry();
			}
			GL.PushMatrix();
			PELRIVIK.Core.Coordinates.Combine(Matrix4.Identity(), this.coordinates);
			MaterialBase drawn = this.material != null ? (MaterialBase)this.material : MaterialBase.DefaultMaterial;
			drawn.Apply();
			this.renderBuffer.Draw();
			drawn.Restore();
			GL.PopMatrix();
		}
		
		/// <summary>
		/// The box round the built geometry in the shape's parent space.
		/// </summary>
		public override BoundingBox GetBounds()
		{
			return TransformBounds(this.GetLocalBounds(), this.GetMatrix());
		}
		
		public override void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			if (!Visible || !Collidable || this.disposed) {
				return;
			}
			HitTestBounds(this.GetLocalBounds(), ray, Matrix4.Multiply(world, this.GetMatrix()), hits);
		}
		
		// The box round the built geometry in the shape's own space, kept until the next build
		private BoundingBox GetLocalBounds()
		{
			if (this.renderHandle == null) {
				if (this.renderBuffer == null) {
					this.renderBuffer = this.BuildGeometry();
				}
				BoundingBox dimensions = this.renderBuffer.Dimensions;
				if (dimensions.BottomLeft == null || dimensions.TopRight == null) {
					return null;
				}
				this.renderHandle = new BoundingBox(dimensions.BottomLeft, dimensions.TopRight);
			}
			return this.renderHandle;
		}
		
		private Matrix4 GetMatrix()
		{
			return this.coordinates != null ? this.coordinates.GetMatrix() : Matrix4.Identity();
		}
	}
}
