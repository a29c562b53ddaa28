/*
 * Keeps a sliding window of stream bytes in buffer, with blockStart as the window's offset in the
 * array and cursor and streamPos relative to it. Create sizes the array from the bytes to keep
 * before and after the cursor, and Init resets and fills it. MovePos advances the cursor and, once
 * it passes posLimit, shifts kept bytes to the front and reads more. PeekByte and CountMatch read
 * relative to the cursor.
 */
using System;
using System.IO;

namespace Compression.MatchFinding
{
	[CLSCompliant(false)]
	class MatchFinderBase
	{
		public byte[] buffer;
		private Stream stream;
		private uint posLimit;
		private bool streamEndWasReached;
		private uint pointerToLastSafePosition;

		public uint blockStart;

		public uint dictionarySize;
		public uint cursor;

		private uint keepSizeBefore;
		private uint keepSizeAfter;
		public uint streamPos;

		public void MoveBlock()
		{
			// Keeps keepSizeBefore bytes behind the cursor, less one; lowering blockStart by the
			// same amount keeps blockStart + cursor on the same byte.
			uint num_backward = blockStart + cursor - keepSizeBefore;
			if (num_backward > 0)
				num_backward--;
			uint bytes_to_move = blockStart + streamPos - num_backward;
			for (uint i = 0; i < bytes_to_move; i++)
				buffer[i] = buffer[(int)(num_backward + i)];
			blockStart -= num_backward;
		}

		public virtual void ReadBlock()
		{
			if (streamEndWasReached)
				return;
			while (true)
			{
				// Free space left in the array: dictionarySize 100, blockStart 10 and streamPos 60
				// allow 30 bytes.
				int size = -(int)blockStart + (int)dictionarySize - (int)streamPos;
				if (size == 0)
					return;
				int n = stream.Read(buffer, (int)(blockStart + streamPos), size);
				if (n == 0)
				{
					posLimit = streamPos;
					uint pointerToPosition = blockStart + posLimit;
					if (pointerToPosition > pointerToLastSafePosition)
						posLimit = pointerToLastSafePosition - blockStart;
					streamEndWasReached = true;
					return;
				}
				streamPos += (uint)n;
				// posLimit trails streamPos by keepSizeAfter, so that many bytes of lookahead stay
				// loaded.
				if (streamPos >= cursor + keepSizeAfter)
					posLimit = streamPos - keepSizeAfter;
			}
		}

		public void Create(uint keepSizeBefore, uint keepSizeAfter, uint keepSizeReserv)
		{
			this.keepSizeBefore = keepSizeBefore;
			this.keepSizeAfter = keepSizeAfter;
			uint blockSize = keepSizeBefore + keepSizeAfter + keepSizeReserv;
			if (buffer == null || dictionarySize != blockSize)
			{
				dictionarySize = blockSize;
				buffer = new byte[blockSize];
			}
			pointerToLastSafePosition = dictionarySize - keepSizeAfter;
		}

		public void SetStream(Stream stream)
		{
			this.stream = stream;
		}

		public void ReleaseStream()
		{
			stream = null;
		}

		public void Init()
		{
			blockStart = cursor = streamPos = 0;
			streamEndWasReached = false;
			ReadBlock();
		}

		public void MovePos()
		{
			cursor++;
			if (cursor <= posLimit)
				return;
			uint pointerToPosition = blockStart + cursor;
			if (pointerToPosition > pointerToLastSafePosition)
			{
				MoveBlock();
			}
			ReadBlock();
		}

		public byte PeekByte(int index)
		{
			return buffer[blockStart + cursor + index];
		}

		public uint CountMatch(int index, uint distance, uint limit)
		{
			if (streamEndWasReached && cursor + index + limit > streamPos)
				limit = streamPos - ((uint)(cursor + index));
			// Distances arrive minus one, so the increment restores the real gap before comparing
			// bytes.
			distance++;
			int to = (int)(blockStart + cursor) + index;
			uint i = 0;
			while (i < limit && buffer[to + i] == buffer[to + i - distance])
				i++;
			return i;
		}

		public uint RemainingBytes()
		{
			return streamPos - cursor;
		}

		public void ReduceOffsets(int subValue)
		{
			// blockStart and cursor move in opposite directions, so blockStart + cursor keeps its
			// value.
			blockStart += (uint)subValue;
			posLimit -= (uint)subValue;
			cursor -= (uint)subValue;
			streamPos -= (uint)subValue;
		}
	}
}
