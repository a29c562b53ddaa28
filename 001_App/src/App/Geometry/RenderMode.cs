namespace App.Geometry
{
	/// <summary>
	/// The matrix stack that matrix calls act on.
	/// </summary>
	public enum RenderMode
	{
		ModelView,
		Projection,
		Texture
	}
}
