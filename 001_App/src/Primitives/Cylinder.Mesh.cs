using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Cylinder
		{
			// Builds a cylinder along Z, Width and Height across and Depth long, centred on the origin
			internal override RenderBuffer BuildSolid()
			{
				return this.BuildRoundSection(Width / 2d, Height / 2d, Width / 2d, Height / 2d, capped, true, capped);
			}
		}
	}
}
