namespace Primitives
{
	/// <summary>
	/// How a shape is drawn: On fills it with triangles, Off draws its outline as lines.
	/// </summary>
	public enum Switch
	{
		Off,
		On
	}
}
