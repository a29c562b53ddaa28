namespace App.Geometry
{
	/// <summary>
	/// The colour channel a blend factor is taken from. Blue and Alpha are the defaults of
	/// CameraStore.SetBlendChannels and StandardMaterial, standing for the usual source and
	/// destination factors (source alpha, one minus source alpha).
	/// </summary>
	public enum ChannelIndex
	{
		Red,
		Green,
		Blue,
		Alpha
	}
}
