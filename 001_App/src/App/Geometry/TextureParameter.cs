namespace App.Geometry
{
	/// <summary>
	/// The texture target. The GL_ names are the same values under the names the texture
	/// operations use.
	/// </summary>
	public enum TextureParameter
	{
		Texture1D,
		Texture2D,
		Texture3D,
		GL_TEXTURE_1D = Texture1D,
		GL_TEXTURE_2D = Texture2D,
		GL_TEXTURE_3D = Texture3D
	}
}
