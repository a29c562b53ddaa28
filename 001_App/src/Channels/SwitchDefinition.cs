/*
 * Parses command-line arguments against an array of switch definitions, with one SwitchState per
 * slot kept in step with the definitions array given to Parse. Parse sends every argument after a
 * bare "--" straight to Remainder. It hands each other argument to ParseString, which reads one or
 * more concatenated switches and records presence, sign, a post-character index or string values;
 * arguments ParseString rejects also go to Remainder. MatchSwitch and MatchCharSets are separate
 * static helpers that match a command word against named keys or character-set rules.
 */
using System;
using System.Collections;

namespace Channels
{
	/// <summary>
	/// Decides how ParseString reads the characters after a matched switch id; Flag consumes
	/// nothing more, so "-ab" with flags a and b sets both.
	/// </summary>
	internal enum ChannelKind
	{
		Flag = 0,
		Minus = 1,
		LimitedString = 2,
		UnlimitedString = 3,
		PostChar = 4
	};

	/// <summary>
	/// MinLength is the count of characters required after the id for PostChar and string kinds,
	/// and MaxLength caps a LimitedString value; the shorter constructors use MaxLength 0 and an
	/// empty PostCharSet.
	/// </summary>
	class SwitchDefinition
	{
		public string Id;
		public ChannelKind Type;
		public bool IsMulti;
		public int MinLength;
		public int MaxLength;
		public string PostCharSet;

		public SwitchDefinition(string idString, ChannelKind type, bool multi, int minLen, int maxLen, string postCharSet)
		{
			Id=idString;
			Type=type;
			IsMulti=multi;
			MinLength=minLen;
			MaxLength=maxLen;
			PostCharSet = postCharSet;
		}

		public SwitchDefinition(string idString, ChannelKind type, bool multi, int minLen)
			: this(idString, type, multi, minLen, 0, "")
		{
		}

		public SwitchDefinition(string idString, ChannelKind type, bool multi)
			: this(idString, type, multi, 0)
		{
		}
	};

	class SwitchState
	{
		public bool IsPresent;
		public bool IsNegative;
		public int CharIndex;
		public ArrayList Values = new ArrayList();

		public SwitchState()
		{
			IsPresent=false;
		}
	};

	partial class CommandLineParser
	{
		private const char SwitchPrefix = '-';
		private const char AltSwitchPrefix = '/';
		private const char MinusSign = '-';
		private const string StopParsingMarker = "--";
		public ArrayList Remainder = new ArrayList();
		private SwitchState[] switches;

		public CommandLineParser(int numSwitches)
		{
			switches = new SwitchState[numSwitches];
			for (int i = 0; i < numSwitches; i++)
				switches[i] = new SwitchState();
		}

		private bool ParseString(string srcString, SwitchDefinition[] definitions)
		{
			int len = srcString.Length;
			if (len == 0)
				return false;
			int pos = 0;
			if (!IsSwitchChar(srcString[pos]))
				return false;
			while (pos < len)
			{
				if (IsSwitchChar(srcString[pos]))
					pos++;
				int delimiterPos = 0;
				int maxLen = -1;
				// Picks the longest id that matches at pos, ignoring case: with ids "a" and "ab",
				// "-abc" selects "ab". The loop runs over switches.Length, so definitions needs at
				// least that many entries.
				for (int i = 0; i < switches.Length; i++)
				{
					int id = definitions[i].Id.Length;
					if (id > maxLen && pos + id <= len)
					{
						if (String.Compare(definitions[i].Id, 0, srcString, pos, id, true) == 0)
						{
							delimiterPos = i;
							maxLen = id;
						}
					}
				}
				if (maxLen == -1)
					throw new Exception("maxLen == kNoLen");
				SwitchState currentSwitch = switches[delimiterPos];
				SwitchDefinition info = definitions[delimiterPos];
				// State lives on the parser, so a single switch repeated in a later argument also
				// throws.
				if (!info.IsMulti && currentSwitch.IsPresent)
					throw new Exception("switch must be single");
				currentSwitch.IsPresent = true;
				pos += maxLen;
				int remainLen = len - pos;
				ChannelKind type = info.Type;
				switch (type)
				{
				case ChannelKind.Minus:
				{
					if (remainLen == 0)
						currentSwitch.IsNegative = false;
					else
					{
						// For "-x-" the trailing minus sets IsNegative and is consumed; any other
						// character is left for the next switch.
						currentSwitch.IsNegative = srcString[pos] == '-';
						if (currentSwitch.IsNegative)
							pos++;
					}
					break;
				}
				case ChannelKind.PostChar:
					if (remainLen < info.MinLength)
						throw new Exception("switch is not full");
					{
						string set = info.PostCharSet;
						if (remainLen == 0)
							currentSwitch.CharIndex = -1;
						else
						{
							// CharIndex is the next character's position in PostCharSet, or -1
							// when it is absent; the character is consumed only when found.
							int index = set.IndexOf(srcString[pos]);
							if (index < 0)
								currentSwitch.CharIndex = -1;
							else
							{
								currentSwitch.CharIndex = index;
								pos++;
							}
						}
					}
					break;
				case ChannelKind.LimitedString:
				case ChannelKind.UnlimitedString:
				{
					int minLen = info.MinLength;
					if (remainLen < minLen)
						throw new Exception("switch is not full");
					if (type == ChannelKind.UnlimitedString)
					{
						currentSwitch.Values.Add(srcString.Substring(pos));
						return true;
					}
					// Takes exactly MinLength characters, then more up to MaxLength in total,
					// stopping at a switch character: MinLength 1, MaxLength 3 and remainder
					// "abc-d" yield "abc", and the outer loop resumes at '-'.
					string s = srcString.Substring(pos, minLen);
					pos += minLen;
					int index = minLen;
					while (index < info.MaxLength && pos < len)
					{
						char c2 = srcString[pos];
						if (IsSwitchChar(c2))
							break;
						s += c2;
						pos++;
						index++;
					}
					currentSwitch.Values.Add(s);
					break;
				}
				}
			}
			return true;
		}

		public void Parse(SwitchDefinition[] definitions, string[] args)
		{
			int count = args.Length;
			bool stopSwitch = false;
			for (int i = 0; i < count; i++)
			{
				string s = args[i];
				if (stopSwitch)
					Remainder.Add(s);
				else if (s == "--")
					stopSwitch = true;
				else if (!ParseString(s, definitions))
					Remainder.Add(s);
			}
		}

		public static int MatchSwitch(SwitchKey[] keys, string command, out string postString)
		{
			for (int i = 0; i < keys.Length; i++)
			{
				string s = keys[i].Name;
				if (keys[i].AcceptsPostString)
				{
					if (command.IndexOf(s) == 0)
					{
						postString = command.Substring(s.Length);
						return i;
					}
				}
				else
				{
					if (command == s)
					{
						postString = "";
						return i;
					}
				}
			}
			postString = "";
			return -1;
		}

		/// <summary>
		/// Each of the first numOptions rules may have at most one of its characters in command,
		/// and that character only once; indices gets its place in the rule, or -1. With rules "ab"
		/// and optional "c", "bc" gives [1, 0], while "bb" fails.
		/// </summary>
		private static bool MatchCharSets(int numOptions, CharSetRule[] rules, string command, ArrayList indices)
		{
			indices.Clear();
			int numUsedChars = 0;
			for (int i = 0; i < numOptions; i++)
			{
				CharSetRule rule = rules[i];
				int found = -1;
				int len = rule.Characters.Length;
				for (int j = 0; j < len; j++)
				{
					char ch = rule.Characters[j];
					int k = command.IndexOf(ch);
					if (k >= 0)
					{
						if (found >= 0)
							return false;
						if (command.IndexOf(ch, k + 1) >= 0)
							return false;
						found = j;
						numUsedChars++;
					}
				} // for characters
				if (found == -1 && !rule.IsOptional)
					return false;
				indices.Add(found);
			} // for options
			return (numUsedChars == command.Length);
		}
	}

	class SwitchKey
	{
		public bool AcceptsPostString;
		public string Name = "";

		public SwitchKey(string idString, bool postStringMode)
		{
			Name=idString;
			AcceptsPostString=postStringMode;
		}
	}

	class CharSetRule
	{
		public bool IsOptional;
		public string Characters = "";

		public CharSetRule()
		{
		}
	}
}
