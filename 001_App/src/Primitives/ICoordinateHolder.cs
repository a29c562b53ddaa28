using PELRIVIK.Core;

namespace Primitives
{
	/// <summary>
	/// Anything placed in the scene by its own coordinate frame.
	/// </summary>
	public interface ICoordinateHolder
	{
		Coordinates Coordinates { get; set; }
	}
}
