namespace Engine.Resources
{
	/// <summary>
	/// Hands a queued load to whoever runs loads (the engine passes it to its loader thread).
	/// </summary>
	public delegate void LoadNotifier(LoadCallback load);
}
