namespace App.Geometry
{
	/// <summary>
	/// The axis an offset is applied along.
	/// </summary>
	public enum Justify
	{
		X,
		Y,
		Z
	}
}
