/*
 * A MediaPacket with only a time index: it has no buffer, zero timestamps and no deleter.
 */
using App.Geometry;

namespace Engine.Resources
{
	internal class EmptyPacket : MediaPacket
	{
		public EmptyPacket(double TimeIndex) : base(TimeIndex, new Rational(0, 0), 0uL, 0uL, null, null)
		{
		}
	}
}
