namespace App.Geometry
{
	/// <summary>
	/// The point of a box that is kept in place along an axis: its low side, its centre or its
	/// high side.
	/// </summary>
	public enum Anchor
	{
		Minimum,
		Center,
		Maximum
	}
}
