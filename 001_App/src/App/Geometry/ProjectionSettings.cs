/*
 * Reads the scene's model-view and projection matrices and the viewport from SharedResources once,
 * at construction, and exposes the projection and the Viewport array.
 */
namespace App.Geometry
{
	internal class ProjectionSettings
	{
		private Matrix4 baseMatrix;

		private Matrix4 projection;

		public int[] Viewport = new int[4];

		public ProjectionSettings()
		{
			this.baseMatrix = SharedResources.Scene.GetModelViewMatrix();
			this.projection = SharedResources.Scene.GetProjectionMatrix();
			this.Viewport = SharedResources.Primitives.GetViewport();
		}

		public Matrix4 Projection
		{
			get
			{
				return this.projection;
			}
		}
	}
}
