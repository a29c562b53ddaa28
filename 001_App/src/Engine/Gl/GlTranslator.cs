/*
 * Carries out the TransformBase matrix operations as direct calls to the fixed-function GL matrix
 * stack. Each call acts on whichever matrix mode SetMatrix chose last.
 */
namespace Engine.Gl
{
	partial class GlTranslator : App.Geometry.TransformBase
	{
		public override void Translate(App.Geometry.Vector3 offset)
		{
			OpenTK.Graphics.OpenGL.GL.Translate(offset.X, offset.Y, offset.Z);
		}
		public override void Translate(double x, double y, double z)
		{
			OpenTK.Graphics.OpenGL.GL.Translate(x, y, z);
		}
		public override void SetMatrix(App.Geometry.RenderMode mode)
		{
			switch (mode)
			{
				case App.Geometry.RenderMode.Projection:
					OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Projection);
					break;
				case App.Geometry.RenderMode.Texture:
					OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Texture);
					break;
				// Any mode other than Projection or Texture selects the modelview matrix.
				default:
					OpenTK.Graphics.OpenGL.GL.MatrixMode(OpenTK.Graphics.OpenGL.MatrixMode.Modelview);
					break;
			}
		}
		public override void Scale(double x, double y, double z)
		{
			OpenTK.Graphics.OpenGL.GL.Scale(x, y, z);
		}
		public override void MultiplyMatrix(App.Geometry.Matrix4 matrix)
		{
			// GL reads the 16 values column by column, so ToArray has to give them in that order.
			OpenTK.Graphics.OpenGL.GL.MultMatrix(matrix.ToArray());
		}
		public override App.Geometry.Matrix4 GetProjectionMatrix()
		{
			double[] values = new double[16];
			// GL writes the current projection matrix into the 16 values column by column.
			OpenTK.Graphics.OpenGL.GL.GetDouble(OpenTK.Graphics.OpenGL.GetPName.ProjectionMatrix, values);
			return new App.Geometry.Matrix4(values);
		}
		public override App.Geometry.Matrix4 GetModelViewMatrix()
		{
			double[] values = new double[16];
			OpenTK.Graphics.OpenGL.GL.GetDouble(OpenTK.Graphics.OpenGL.GetPName.ModelviewMatrix, values);
			return new App.Geometry.Matrix4(values);
		}
		public override void Rotate(double angle, double x, double y, double z)
		{
			// The angle is in degrees, as GL takes it.
			OpenTK.Graphics.OpenGL.GL.Rotate(angle, x, y, z);
		}
		public override void LoadIdentity()
		{
			OpenTK.Graphics.OpenGL.GL.LoadIdentity();
		}
	}
}
