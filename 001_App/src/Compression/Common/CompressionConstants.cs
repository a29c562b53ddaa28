/*
 * Groups numeric constants used by the compression code, plus a Slot struct wrapping one uint that
 * Reset sets to zero. The class is abstract and holds only constants, so it cannot be
 * instantiated.
 */
using System;

namespace Compression.Common
{
	abstract class CompressionConstants
	{
		public const UInt32 NumPosStatesBitsMax = 4;
		public const UInt32 NumStates = 12;

		public const int NumPosSlotBits = 6;
		public const int EndPosModelIndex = 0;

		public const int NumAlignBits = 2;
		public const UInt32 AlignTableSize = 4;

		public const UInt32 MatchMinLen = 2;

		public const int NumLenToPosStates = 4;
		public const UInt32 LowLenSymbols = 16;
		/// <summary>
		/// Equals LowLenSymbols minus one, so ANDing a value with it keeps its low four bits.
		/// </summary>
		public const UInt32 LowLenMask = 15;
		public const UInt32 NumStatesShort = 4;
		public const UInt32 StateLitLimit = 14;
		public const UInt32 StateMatchLimit = 10;
		public const UInt32 EndPosModelStart = 128;
		public const UInt32 PosSlotMin = 4;
		public const UInt32 MidLenSymbols = 8;
		public const int NumPosStatesMax = 4;
		public const UInt32 HighLenSymbols = 16;
		public const int LenStatesCount = 4;
		public const UInt32 MidLenMask = 16;
		public const int LiteralContextBits = 3;
		public const int LiteralPosBits = 3;
		public const int LiteralBits = 8;

		public const UInt32 LiteralSymbols = 8;
		public const UInt32 PosSlotSymbols = 8;
		public const UInt32 LenSymbolsTotal = 272;
		public const uint MaxMatchLen = 273;

		public struct Slot
		{
			public void Reset()
			{
				Value = 0;
			}

			public uint Value;
		};
	}
}
