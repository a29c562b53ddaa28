using System;
using Checksums;

namespace Compression.MatchFinding
{
	partial class BtMatchFinder
	{
		/// <summary>
		/// Sizes the window, the tree links and the hash heads. The window keeps historySize +
		/// keepAddBufferBefore bytes behind the cursor and matchMaxLen + keepAddBufferAfter ahead.
		/// </summary>
		public void Configure(uint historySize, uint keepAddBufferBefore, uint matchMaxLen, uint keepAddBufferAfter)
		{
			maxChainSteps = 16 + (matchMaxLen >> 1);
			uint windowReservSize = (historySize + keepAddBufferBefore + matchMaxLen + keepAddBufferAfter) / 2 + 256;
			Create(historySize + keepAddBufferBefore, matchMaxLen + keepAddBufferAfter, windowReservSize);
			this.matchMaxLen = matchMaxLen;
			uint size = historySize + 1;
			if (cyclicBufferSize != size)
			{
				cyclicBufferSize = size;
				links = new uint[size * 2];
			}
			uint hs = Bt2HashSize;
			if (multiHash)
			{
				// The mask is all ones below the top bit of historySize - 1, at least 0xFFFF and
				// halved once more above 2^24.
				hs = historySize - 1;
				hs |= (hs >> 1);
				hs |= (hs >> 2);
				hs |= (hs >> 4);
				hs |= (hs >> 8);
				hs >>= 1;
				hs |= 0xFFFF;
				if (hs > (1 << 24))
					hs >>= 1;
				hashMask = hs;
				hs++;
			}
			hs += fixHashSize;
			if (hs != hashSizeSum)
				heads = new uint[hashSizeSum = hs];
		}

		/// <summary>
		/// Advances over num positions, inserting each into the hashes and the tree as Combine
		/// does, without reporting matches.
		/// </summary>
		public void Seed(uint num)
		{
			do
			{
				uint lenLimit;
				if (cursor + matchMaxLen <= streamPos)
					lenLimit = matchMaxLen;
				else
				{
					lenLimit = streamPos - cursor;
					if (lenLimit < minMatchCheck)
					{
						Normalize();
						continue;
					}
				}
				uint matchMinPos = (cursor > cyclicBufferSize) ? (cursor - cyclicBufferSize) : 0;
				uint cur = blockStart + cursor;
				uint hashValue;
				if (multiHash)
				{
					uint temp = Crc32.Table[buffer[cur]] ^ buffer[cur + 1];
					heads[temp & (Hash2Size - 1)] = cursor;
					temp ^= (uint)(buffer[cur + 2] << 8);
					heads[Hash3Offset + (temp & (Hash3Size - 1))] = cursor;
					hashValue = (temp ^ (Crc32.Table[buffer[cur + 3]] << 5)) & hashMask;
				}
				else
				{
					hashValue = (uint)(buffer[cur] ^ (buffer[cur + 1] << 8));
				}
				uint curMatch = heads[fixHashSize + hashValue];
				heads[fixHashSize + hashValue] = cursor;
				uint ptr0 = (cyclicBufferPos << 1) + 1;
				uint ptr1 = cyclicBufferPos << 1;
				uint len0 = numHashDirectBytes, len1 = numHashDirectBytes;
				uint count = maxChainSteps;
				while (true)
				{
					if (curMatch <= matchMinPos || count-- == 0)
					{
						links[ptr0] = links[ptr1] = EmptyHashValue;
						break;
					}
					uint delta = cursor - curMatch;
					uint pair = ((delta <= cyclicBufferPos) ? cyclicBufferPos - delta : cyclicBufferPos - delta + cyclicBufferSize) << 1;
					uint pby1 = blockStart + curMatch;
					uint len = Math.Min(len0, len1);
					if (buffer[pby1 + len] == buffer[cur + len])
					{
						while (++len != lenLimit)
							if (buffer[pby1 + len] != buffer[cur + len])
								break;
						if (len == lenLimit)
						{
							links[ptr1] = links[pair];
							links[ptr0] = links[pair + 1];
							break;
						}
					}
					if (buffer[pby1 + len] < buffer[cur + len])
					{
						links[ptr1] = curMatch;
						ptr1 = pair + 1;
						curMatch = links[ptr1];
						len1 = len;
					}
					else
					{
						links[ptr0] = curMatch;
						ptr0 = pair;
						curMatch = links[ptr0];
						len0 = len;
					}
				}
				Normalize();
			}
			while (--num != 0);
		}

		/// <summary>
		/// Shifts every stored position down by cursor - cyclicBufferSize; positions that fall
		/// out of the window become empty.
		/// </summary>
		private void NormalizeLinks()
		{
			uint subValue = cursor - cyclicBufferSize;
			NormalizeLinks(links, cyclicBufferSize * 2, subValue);
			NormalizeLinks(heads, hashSizeSum, subValue);
			ReduceOffsets((int)subValue);
		}

		private static void NormalizeLinks(uint[] items, uint numItems, uint subValue)
		{
			for (uint i = 0; i < numItems; i++)
			{
				uint value = items[i];
				if (value <= subValue)
					value = EmptyHashValue;
				else
					value -= subValue;
				items[i] = value;
			}
		}
	}
}
