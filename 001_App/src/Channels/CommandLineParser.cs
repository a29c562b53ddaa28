/*
 * Tells whether a character matches either of the parser's two switch prefix characters.
 */
namespace Channels
{
	partial class CommandLineParser
	{
		private static bool IsSwitchChar(char c)
		{
			return (c == SwitchPrefix || c == AltSwitchPrefix);
		}
	}
}
