namespace App.Geometry
{
	/// <summary>
	/// The polygon faces a ShadeMode applies to.
	/// </summary>
	public enum Projection
	{
		FrontAndBack,
		Front,
		Back
	}
}
