/*
 * Finds earlier occurrences of the bytes at the cursor, on top of the sliding window kept by
 * MatchFinderBase, using hash heads and a binary tree stored in the cyclic links array. Combine
 * hashes the upcoming bytes, records short matches from the 2- and 3-byte heads, then walks the
 * tree from the main head. It writes (length, distance minus one) pairs of growing length into the
 * caller's array and relinks the tree around the current position. Each Combine or Normalize call
 * advances one byte, and Reset must run first.
 */
using System;
using System.IO;
using Checksums;

namespace Compression.MatchFinding
{
	[CLSCompliant(false)]
	partial class BtMatchFinder : MatchFinderBase, IRandomSource, IExtendedRandomSource
	{
		private const uint Hash2Size = ((uint)1 << 10);
		private const uint Hash3Size = ((uint)1 << 16);
		private const uint Bt2HashSize = Hash3Size;

		private const uint StartMaxLen = 1;
		private const uint Hash3Offset = Hash2Size;
		private const uint EmptyHashValue = 0;
		private const uint MaxValForNormalize = 0x7FFFFFFF;

		private uint cyclicBufferPos;
		private uint cyclicBufferSize;
		private uint matchMaxLen;

		private uint[] links;
		private uint[] heads;

		private uint maxChainSteps = 255;

		private uint hashMask;
		private bool multiHash = true;
		private uint hashSizeSum;
		private uint numHashDirectBytes;
		private uint minMatchCheck = 4;
		/// <summary>
		/// heads holds three tables back to back: Hash2Size entries for the 2-byte hash, Hash3Size
		/// for the 3-byte hash, then the main hash from this offset, which equals 1024 + 65536.
		/// </summary>
		private uint fixHashSize = 66560;

		public void ReadFrom(Stream stream)
		{
			SetStream(stream);
		}

		public void CloseStream()
		{
			ReleaseStream();
		}

		public void Reset()
		{
			Init();
			for (uint i = 0; i < hashSizeSum; i++)
				heads[i] = 0;
			cyclicBufferPos = 0;
			// Shifts offsets by one so the first position is 1, leaving 0 in heads to mean empty.
			ReduceOffsets(-1);
		}

		public void Normalize()
		{
			if (++cyclicBufferPos >= cyclicBufferSize)
				cyclicBufferPos = 0;
			MovePos();
			if (cursor == MaxValForNormalize)
				NormalizeLinks();
		}

		public byte NextByte(int index)
		{
			return PeekByte(index);
		}

		public uint Mix(int index, uint distance, uint limit)
		{
			return CountMatch(index, distance, limit);
		}

		public uint GetAvailableBytes()
		{
			return RemainingBytes();
		}

		public uint Combine(uint[] distances)
		{
			uint lenTemp;
			{
				// lenTemp is the longest match allowed; with fewer than minMatchCheck bytes left,
				// the position is skipped and no match is reported.
				if (cursor + matchMaxLen > streamPos)
				{
					lenTemp = streamPos - cursor;
					if (lenTemp < minMatchCheck)
					{
						Normalize();
						return 0;
					}
				}
				else
				{
					lenTemp = matchMaxLen;
				}
			}
			uint num = 0;
			// Positions at or below this have left the cyclic buffer: cursor 1000 with a 256-entry
			// buffer gives 744.
			uint currentPos0Mod = (uint)((cursor > cyclicBufferSize) ? (int)(cursor - cyclicBufferSize) : 0);
			uint ed = blockStart + cursor;
			uint len = 1;
			uint delta;
			uint pos0 = 0;
			uint hash3Value = 0;
			if (multiHash)
			{
				uint temp = Crc32.Table[buffer[ed]] ^ buffer[ed + 1];
				pos0 = temp & (Hash2Size - 1);
				temp ^= (uint)(buffer[ed + 2] << 8);
				hash3Value = temp & (Hash3Size - 1);
				delta = (temp ^ (Crc32.Table[buffer[ed + 3]] << 5)) & hashMask;
			}
			else
			{
				delta = (uint)(buffer[ed] ^ (buffer[ed + 1] << 8));
			}
			uint curMatch = heads[fixHashSize + delta];
			if (multiHash)
			{
				uint pos1Match = heads[pos0];
				uint pos1Match2 = heads[Hash2Size + hash3Value];
				heads[pos0] = cursor;
				heads[Hash2Size + hash3Value] = cursor;
				if (pos1Match > currentPos0Mod && buffer[blockStart + pos1Match] == buffer[ed])
				{
					distances[num++] = len = 2;
					distances[num++] = cursor - pos1Match - 1;
				}
				if (pos1Match2 > currentPos0Mod && buffer[blockStart + pos1Match2] == buffer[ed])
				{
					if (pos1Match2 == pos1Match)
						num -= 2;
					distances[num++] = len = 3;
					distances[num++] = cursor - pos1Match2 - 1;
					pos1Match = pos1Match2;
				}
				// When the last hash candidate is also the tree head, its pair is dropped and len
				// reset, so the tree walk reports it at full length.
				if (num != 0 && pos1Match == curMatch)
				{
					num -= 2;
					len = 1;
				}
			}
			heads[fixHashSize + delta] = cursor;
			uint maxComp = maxChainSteps;
			// Slots 2k and 2k+1 of links hold the smaller and larger subtrees of cyclic slot k;
			// ptr1 and ptr0 are the open slots still to fill.
			uint ptr0 = (cyclicBufferPos << 1) + 1;
			uint ptr1 = cyclicBufferPos << 1;
			uint len0 = numHashDirectBytes, len1 = numHashDirectBytes;
			if (numHashDirectBytes != 0 && curMatch > currentPos0Mod && buffer[blockStart + curMatch + numHashDirectBytes] != buffer[ed + numHashDirectBytes])
			{
				distances[num++] = len = numHashDirectBytes;
				distances[num++] = cursor - curMatch - 1;
			}
			while (true)
			{
				if (curMatch <= currentPos0Mod || maxComp-- == 0)
				{
					links[ptr0] = links[ptr1] = 0;
					break;
				}
				uint curPosTemp = cursor - curMatch;
				// Wraps to curMatch's slot: cyclicBufferPos 3 and distance 5 with size 256 give
				// 254.
				uint cyc = (curPosTemp <= cyclicBufferPos) ? cyclicBufferPos - curPosTemp : cyclicBufferPos - curPosTemp + cyclicBufferSize;
				uint pair = cyc << 1;
				uint pby1 = blockStart + curMatch;
				uint len2 = Math.Min(len0, len1);
				if (buffer[pby1 + len2] == buffer[ed + len2])
				{
					while (++len2 != lenTemp)
						if (buffer[pby1 + len2] != buffer[ed + len2])
							break;
					if (len < len2)
					{
						distances[num++] = len = len2;
						distances[num++] = curPosTemp - 1;
						if (len2 == lenTemp)
						{
							// At a full-length match the current node takes over curMatch's
							// subtrees, replacing it in the tree.
							links[ptr1] = links[pair];
							links[ptr0] = links[pair + 1];
							break;
						}
					}
				}
				if ((buffer[pby1 + len2]) < (buffer[ed + len2]))
				{
					links[ptr1] = curMatch;
					ptr1 = pair + 1;
					curMatch = links[ptr1];
					len1 = len2;
				}
				else
				{
					links[ptr0] = curMatch;
					ptr0 = pair;
					curMatch = links[ptr0];
					len0 = len2;
				}
			}
			Normalize();
			return num;
		}
	}
}
