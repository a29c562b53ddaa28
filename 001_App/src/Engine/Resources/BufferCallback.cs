namespace Engine.Resources
{
	/// <summary>
	/// Frees the buffer a packet points to; MediaPacket.Dispose calls it.
	/// </summary>
	public delegate void BufferCallback(MediaPacket packet);
}
