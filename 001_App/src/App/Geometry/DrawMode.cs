namespace App.Geometry
{
	/// <summary>
	/// The texture environment mode: how a texel combines with the fragment colour.
	/// </summary>
	public enum DrawMode
	{
		Modulate,
		Decal,
		Replace,
		Blend,
		Add,
		Combine
	}
}
