namespace Engine.Resources
{
	/// <summary>
	/// A resource whose owner releases it with Dispose.
	/// </summary>
	internal interface IReleasable
	{
		void Dispose();
	}
}
