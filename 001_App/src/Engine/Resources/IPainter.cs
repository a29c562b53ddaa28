namespace Engine.Resources
{
	/// <summary>
	/// Something that can be drawn into: a texture used as a render target.
	/// </summary>
	public interface IPainter
	{
	}
}
