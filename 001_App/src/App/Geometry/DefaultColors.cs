namespace App.Geometry
{
	/// <summary>
	/// Shared named colours, all opaque. They are single instances, so copy one before changing
	/// it.
	/// </summary>
	public static class DefaultColors
	{
		public static readonly Color42 White = new Color42(1f, 1f, 1f, 1f);

		public static readonly Color42 Black = new Color42(0f, 0f, 0f, 1f);

		public static readonly Color42 Red = new Color42(1f, 0f, 0f, 1f);

		public static readonly Color42 Green = new Color42(0f, 1f, 0f, 1f);

		public static readonly Color42 Blue = new Color42(0f, 0f, 1f, 1f);

		public static readonly Color42 LightGray = new Color42(0.75f, 0.75f, 0.75f, 1f);

		public static readonly Color42 Gray = new Color42(0.5f, 0.5f, 0.5f, 1f);

		public static readonly Color42 DarkGray = new Color42(0.25f, 0.25f, 0.25f, 1f);
	}
}
