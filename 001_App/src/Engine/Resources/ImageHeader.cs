namespace Engine.Resources
{
	/// <summary>
	/// ShaderProgram keeps one per shader stage (vertex, fragment); they stay at their default.
	/// </summary>
	public struct ImageHeader
	{
	}
}
