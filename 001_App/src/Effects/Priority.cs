namespace Effects
{
	/// <summary>
	/// The order in which a TileGrid numbers the tiles of an atlas.
	/// </summary>
	internal enum Priority
	{
		/// <summary>
		/// Row by row from the top row down, left to right.
		/// </summary>
		XBounded,

		/// <summary>
		/// Column by column from the left, each from the top down.
		/// </summary>
		YBounded,

		/// <summary>
		/// Column by column from the left, each from the bottom up, every tile flipped upside
		/// down.
		/// </summary>
		XBoundedFlipTopToBottom
	}
}
