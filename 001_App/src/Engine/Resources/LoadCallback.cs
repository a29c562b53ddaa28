namespace Engine.Resources
{
	/// <summary>
	/// A queued piece of loading work, run on the resource loader thread when there is one.
	/// </summary>
	public delegate void LoadCallback();
}
