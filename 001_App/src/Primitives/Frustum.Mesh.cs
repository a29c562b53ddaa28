using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Frustum
		{
			// Builds a cut cone along Z: Width by Height across at -Depth/2, Width2 by Height2 at +Depth/2
			internal override RenderBuffer BuildSolid()
			{
				return this.BuildRoundSection(Width / 2d, Height / 2d, width2 / 2d, height2 / 2d, startCap, true, endCap);
			}
		}
	}
}
