namespace Engine.Resources
{
	/// <summary>
	/// Told by a texture when a queued image has been uploaded into it.
	/// </summary>
	internal interface IDrawable
	{
		void OnImageUploaded(ImagePacket image);
	}
}
