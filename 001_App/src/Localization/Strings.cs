namespace Localization
{
	/// <summary>
	/// The texts of the user interface.
	/// </summary>
	internal static class Strings
	{
		internal const string Move = "Move";

		internal const string Size = "Size";

		internal const string RotateX = "Rotate X";

		internal const string RotateY = "Rotate Y";

		internal const string RotateZ = "Rotate Z";

		internal const string Remove = "Remove";
	}
}
