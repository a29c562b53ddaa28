/*
 * A MediaPacket over an unmanaged data buffer that stores the buffer pointer and byte count next
 * to the base timing fields.
 */
using System;
using App.Geometry;

namespace Engine.Resources
{
	internal class DataPacket : MediaPacket
	{
		[CLSCompliant(false)]
		public DataPacket(IntPtr Buffer, double TimeIndex, int bytes, Rational timebase, ulong pts, ulong dts, BufferCallback DeleteBuffer, object Tag = null) : base(TimeIndex, timebase, pts, dts, DeleteBuffer, Tag)
		{
			this.pointer = Buffer;
			this.byteCount = bytes;
		}
	}
}
