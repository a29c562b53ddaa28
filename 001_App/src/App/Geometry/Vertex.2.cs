/*
 * Exposes a vertex's position and texture coordinate as plain read-write properties over their
 * fields.
 */
namespace App.Geometry
{
	internal partial class Vertex
	{
		public Vector3 Point
		{
			get
			{
				return this.point;
			}
			set
			{
				this.point = value;
			}
		}

		public TexCoord Texture
		{
			get
			{
				return this.texture;
			}
			set
			{
				this.texture = value;
			}
		}
	}
}
