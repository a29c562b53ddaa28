namespace Animation
{
	/// <summary>
	/// Something that advances once per frame.
	/// </summary>
	public interface IAnimation
	{
		/// <summary>
		/// elapsed is in seconds. Returns false once the animation has ended; its parent then
		/// removes it.
		/// </summary>
		bool Animate(Canvas canvas, double elapsed);
	}
}
