namespace App.Geometry
{
	/// <summary>
	/// Which pieces Triangle.SplitTriangle drops: Front drops those outside the cutter, Back
	/// those inside, None neither.
	/// </summary>
	public enum CullFace2
	{
		None,
		Front,
		Back
	}
}
