/*
 * Reads a stream in fixed-size chunks and hands out bytes one at a time. Init must supply the
 * stream before reading. FillBuffer refills when pos reaches limit, and after a read returns zero
 * it stays exhausted. processedSize plus pos counts the bytes consumed since Init.
 */
using System;
using System.IO;

namespace Compression.Buffering
{
	[CLSCompliant(false)]
	class InputBuffer
	{
		private byte[] buffer;
		private UInt32 pos;
		private UInt32 limit;

		private UInt32 bufferSize;

		private Stream stream;
		private bool streamWasExhausted;

		private UInt64 processedSize;

		public InputBuffer(UInt32 bufferSize)
		{
			buffer = new byte[bufferSize];
			this.bufferSize = bufferSize;
		}

		public void Init(Stream stream)
		{
			this.stream = stream;
			processedSize = 0;
			limit = 0;
			pos = 0;
			streamWasExhausted = false;
		}

		public bool FillBuffer()
		{
			if (streamWasExhausted)
				return false;
			processedSize += pos;
			int n = stream.Read(buffer, 0, (int)bufferSize);
			pos = 0;
			limit = (UInt32)n;
			streamWasExhausted = (n == 0);
			return !streamWasExhausted;
		}

		public void ReleaseStream()
		{
			stream = null;
		}

		public bool TryReadByte(out byte value)
		{
			value = 0;
			if (pos >= limit)
				if (!FillBuffer())
					return false;
			value = buffer[pos++];
			return true;
		}

		public byte ReadByte()
		{
			if (pos >= limit)
				if (!FillBuffer())
					return 0xFF;
			return buffer[pos++];
		}

		public UInt64 GetTotalPosition()
		{
			return processedSize + pos;
		}
	}
}
