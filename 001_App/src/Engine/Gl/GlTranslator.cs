namespace Engine.Gl
{
	partial class GlTranslator : App.Geometry.TransformBase
	{
		public override void Translate(App.Geometry.Vector3 offset)
		{
			// This multiplies the current fixed-function GL matrix.
			OpenTK.Graphics.OpenGL.GL.Translate(offset.X, offset.Y, offset.Z);
		}
		public override void Translate(double x, double y, double z)
		{
			OpenTK.Graphics.OpenGL.GL.Translate(x, y, z);
		}
	}
}
