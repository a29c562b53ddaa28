/*
 * Abstract base for transforms whose subclasses map one point to another in Apply.
 */
using OpenTK;

namespace App.Geometry
{
	internal abstract class PointTransform
	{
		public abstract Vector3 Apply(Vector3 point);
	}
}
