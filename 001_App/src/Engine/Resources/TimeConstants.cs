namespace Engine.Resources
{
	internal static class TimeConstants
	{
		/// <summary>
		/// A timestamp that was not given (the top bit alone, as a signed value the smallest
		/// 64-bit number).
		/// </summary>
		public const ulong NoTimestamp = 0x8000000000000000uL;
	}
}
