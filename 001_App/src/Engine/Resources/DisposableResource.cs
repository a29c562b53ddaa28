using System;

namespace Engine.Resources
{
	/// <summary>
	/// A named resource that holds something to be freed (a GL object, for a texture).
	/// </summary>
	public abstract class DisposableResource : IDisposable
	{
		public string Name { get; set; }

		public virtual void Dispose()
		{
		}
	}
}
