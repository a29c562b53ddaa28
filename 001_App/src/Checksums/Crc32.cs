/*
 * Builds the reflected CRC-32 lookup table once for shared use and keeps a running value that
 * Reset returns to all ones.
 */
using System;

namespace Checksums
{
	[CLSCompliant(false)]
	class Crc32
	{
		public static readonly uint[] Table;

		static Crc32()
		{
			Table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint r = i;
				for (int j = 0; j < 8; j++)
					if ((r & 1) != 0)
						r = (r >> 1) ^ 0xEDB88320;
					else
						r >>= 1;
				Table[i] = r;
			}
		}

		private uint crcValue = 0xFFFFFFFF;

		public void Reset()
		{
			crcValue = 0xFFFFFFFF;
		}
	}
}
