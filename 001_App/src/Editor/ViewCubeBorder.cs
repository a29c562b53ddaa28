using App.Geometry;
using OpenTK.Graphics.OpenGL;

namespace Editor
{
	/// <summary>
	/// The look of a ViewCube: every face shows the whole of the Material's texture, upright
	/// when seen from outside with world Z up (the top face with +Y up), at Opacity percent.
	/// Only the faces turned toward the viewer are drawn.
	/// </summary>
	internal class ViewCubeBorder : Input3.Border
	{
		/// <summary>
		/// Outward normal, right and up of each face as seen from outside.
		/// </summary>
		private static readonly Vector3[][] faces = new Vector3[][]
		{
			new Vector3[] { new Vector3(0d, -1d, 0d), new Vector3(1d, 0d, 0d), new Vector3(0d, 0d, 1d) },
			new Vector3[] { new Vector3(0d, 1d, 0d), new Vector3(-1d, 0d, 0d), new Vector3(0d, 0d, 1d) },
			new Vector3[] { new Vector3(-1d, 0d, 0d), new Vector3(0d, -1d, 0d), new Vector3(0d, 0d, 1d) },
			new Vector3[] { new Vector3(1d, 0d, 0d), new Vector3(0d, 1d, 0d), new Vector3(0d, 0d, 1d) },
			new Vector3[] { new Vector3(0d, 0d, 1d), new Vector3(1d, 0d, 0d), new Vector3(0d, 1d, 0d) },
			new Vector3[] { new Vector3(0d, 0d, -1d), new Vector3(1d, 0d, 0d), new Vector3(0d, -1d, 0d) }
		};

		private int opacity;

		public ViewCubeBorder(int Opacity)
		{
			this.opacity = Opacity;
		}

		internal override void Draw(Input3.Widget widget)
		{
			Matrix4 cube = ((Encoding.ViewCube)widget).GetCubeMatrix();
			Material.Apply(this.opacity / 100f);
			SharedResources.Textures.SetTextureEnabled(0, TextureParameter.Texture2D, true);
			GL.PushMatrix();
			GL.MultMatrix(cube.ToArray());
			GL.Begin(PrimitiveType.Quads);
			foreach (Vector3[] face in faces)
			{
				Vector3 normal = face[0];
				if (Vector3.Multiply(cube, new Vector3(normal.X, normal.Y, normal.Z, 0d)).Z <= 0d)
				{
					continue;
				}
				Vector3 right = face[1];
				Vector3 up = face[2];
				for (int corner = 0; corner < 4; corner++)
				{
					// Counter-clockwise from the bottom left, the texture's first row at the top.
					double s = corner == 1 || corner == 2 ? 0.5d : -0.5d;
					double t = corner >= 2 ? 0.5d : -0.5d;
					GL.TexCoord2(s + 0.5d, 0.5d - t);
					GL.Vertex3(normal.X / 2d + right.X * s + up.X * t, normal.Y / 2d + right.Y * s + up.Y * t, normal.Z / 2d + right.Z * s + up.Z * t);
				}
			}
			GL.End();
			GL.PopMatrix();
			SharedResources.Textures.SetTextureEnabled(0, TextureParameter.Texture2D, false);
			Material.Restore();
		}
	}
}
