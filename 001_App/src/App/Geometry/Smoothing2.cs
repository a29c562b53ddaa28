namespace App.Geometry
{
	/// <summary>
	/// Where a triangle lies against a cutter triangle's plane. Outside is the side the cutter's
	/// normal points to.
	/// </summary>
	public enum Smoothing2
	{
		Coplanar,
		Outside,
		Inside,
		Spanning
	}
}
