namespace Input3
{
	/// <summary>
	/// The icon an IconPanel or IconMiddlePanel holds.
	/// </summary>
	internal class Icon
	{
	}
}
