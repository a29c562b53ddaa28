namespace App.Geometry
{
	/// <summary>
	/// How polygons are rasterised: filled, as outlines or as points.
	/// </summary>
	public enum ShadeMode
	{
		Fill,
		Line,
		Point
	}
}
