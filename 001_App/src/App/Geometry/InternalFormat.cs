namespace App.Geometry
{
	/// <summary>
	/// The pixel layout of uploaded image data. The values are OpenGL's, because the upload casts
	/// them to PixelFormat.
	/// </summary>
	public enum InternalFormat
	{
		Rgb = 0x1907,
		Rgba = 0x1908,
		Bgr = 0x80E0
	}
}
