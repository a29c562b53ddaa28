using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Tube
		{
			// Builds the parts asked for of a tube along Z, Width and Height across and Depth long
			internal override RenderBuffer BuildSolid()
			{
				return this.BuildRoundSection(Width / 2d, Height / 2d, Width / 2d, Height / 2d, startCap, body, endCap);
			}
		}
	}
}
