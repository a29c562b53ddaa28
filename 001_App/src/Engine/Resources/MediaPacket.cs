/*
 * Base for timed media packets that wrap an unmanaged buffer. It keeps the pointer, byte count,
 * timebase, presentation and decode timestamps and an optional tag. The owner of the buffer
 * supplies a BufferCallback, and Dispose passes the packet to it so the buffer can be released.
 * CopyData copies the buffer into a managed array.
 */
using System;
using App.Geometry;

namespace Engine.Resources
{
	public abstract class MediaPacket
	{
		internal int byteCount;

		internal BufferCallback deleter;

		private object tag;

		private double timeIndex;

		internal Rational timeBaseValue;

		internal ulong decodeTimestamp;

		internal ulong presentationTimestamp;

		internal IntPtr pointer = IntPtr.Zero;

		public IntPtr Pointer
		{
			get
			{
				return this.pointer;
			}
			set
			{
				this.pointer = value;
			}
		}

		public int Count
		{
			get
			{
				return this.byteCount;
			}
		}

		public object Tag
		{
			get
			{
				return this.tag;
			}
		}

		public double TimeIndex
		{
			get
			{
				return this.timeIndex;
			}
		}

		[CLSCompliant(false)]
		public ulong PTS
		{
			get
			{
				return this.presentationTimestamp;
			}
		}

		[CLSCompliant(false)]
		public ulong DTS
		{
			get
			{
				return this.decodeTimestamp;
			}
		}

		public Rational TimeBase
		{
			get
			{
				return this.timeBaseValue;
			}
		}

		[CLSCompliant(false)]
		public MediaPacket(double TimeIndex, Rational timebase, ulong pts, ulong dts, BufferCallback DeleteBuffer, object Tag = null)
		{
			// The decode timestamp is preferred. pts is used only when dts equals
			// TimeConstants.NoTimestamp.
			ulong timestamp = pts;
			if (dts != TimeConstants.NoTimestamp)
			{
				timestamp = dts;
			}
			else
			{
				timestamp = pts;
			}
			// A TimeIndex of 0 is derived from the chosen timestamp. For example, a timebase Value
			// of 0.001 and a timestamp of 2500 give 2.5.
			if (TimeIndex == 0.0)
			{
				double num = timebase.Value;
				TimeIndex = num * timestamp;
			}
			this.presentationTimestamp = pts;
			this.decodeTimestamp = dts;
			this.timeIndex = TimeIndex;
			this.timeBaseValue = timebase;
			this.deleter = DeleteBuffer;
			this.tag = Tag;
		}

		public void Dispose()
		{
			if (!(this.pointer == IntPtr.Zero))
			{
				string text;
				if (this.deleter != null)
				{
					this.deleter(this);
				}
				else
				{
					text = "Unable to delete buffer, no delete method specified.";
					Console.WriteLine(text);
				}
				// Clearing the pointer makes a second Dispose do nothing. It is cleared even when
				// no deleter was set.
				this.pointer = IntPtr.Zero;
			}
		}

		public void CopyData(ref byte[] Output)
		{
			// Output is replaced with a new array of Count bytes. The array it referenced before
			// is left unchanged.
			Output = new byte[this.byteCount];
			System.Runtime.InteropServices.Marshal.Copy(this.pointer, Output, 0, Output.Length);
		}
	}
}
