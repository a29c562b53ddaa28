namespace Editor
{
	/// <summary>
	/// Colours of the editor's scene.
	/// </summary>
	internal static class Palette
	{
		internal static readonly App.Geometry.Color42 BasePlateColor = new App.Geometry.Color42(0.3f, 0.5f, 0.8f, 1f);
	}
}
