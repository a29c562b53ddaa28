/*
 * PointTransform subclass constructed from a box, a justify axis and an anchor that defaults to
 * Center.
 */
using OpenTK;

using OpenTK.Graphics;

namespace App.Geometry
{
	internal partial class BoxOffsetTransform : PointTransform
	{
		public BoxOffsetTransform(BoundingBox Dimensions, Justify Axis, Anchor Origin = Anchor.Center)
		{
		}
	}
}
