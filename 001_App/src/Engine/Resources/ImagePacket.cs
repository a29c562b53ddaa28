/*
 * A MediaPacket that describes an unmanaged image buffer. Next to the base timing data it records
 * the pixel format, width, height and byte count. Width and Height can be changed after
 * construction, but the pixel format is fixed once the packet is built.
 */
using Diagnostics;
using System;
using App.Geometry;

namespace Engine.Resources
{
	public class ImagePacket : MediaPacket
	{
		private StatusCode pixelFormat;

		private int width;

		private int height;

		public int Width
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		public int Height
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		public StatusCode PixelFormat
		{
			get
			{
				return this.pixelFormat;
			}
		}

		[CLSCompliant(false)]
		public ImagePacket(IntPtr Buffer, double TimeIndex, StatusCode PixelFormat, int Width, int Height, int Bytes, Rational timebase, ulong pts, ulong dts, BufferCallback DeleteBuffer, object Tag = null) : base(TimeIndex, timebase, pts, dts, DeleteBuffer, Tag)
		{
			this.pointer = Buffer;
			this.pixelFormat = PixelFormat;
			this.width = Width;
			this.height = Height;
			this.byteCount = Bytes;
			this.deleter = DeleteBuffer;
		}
	}
}
