namespace App.Geometry
{
	/// <summary>
	/// The order in which an Angles2 applies its three rotations. Default turns about X, then Y,
	/// then Z.
	/// </summary>
	public enum ShaderKind
	{
		Default
	}
}
