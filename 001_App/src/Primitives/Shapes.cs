/*
 * Parameterless constructor of the class that nests the shape types.
 */
namespace Primitives
{
	public partial class Shapes
	{
		public Shapes()
		{
		}
	}
}
