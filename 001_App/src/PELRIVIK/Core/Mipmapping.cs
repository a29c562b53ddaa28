namespace PELRIVIK.Core
{
	/// <summary>
	/// How a texture is filtered when minified. Linear uses the base level only; the others build
	/// mip levels after upload.
	/// </summary>
	public enum Mipmapping
	{
		None,
		Linear,
		Nearest,
		Bilinear,
		Trilinear
	}
}
