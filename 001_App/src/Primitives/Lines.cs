/*
 * Holds line-segment endpoints, read two at a time as one segment, for a Shape3D, and sends both
 * draw styles to BuildBuffer.
 */
using System;
using Engine.Resources;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Lines groping
		public partial class Lines : Shape3D
		{
			private Vector3[] points;
			
			// Create an instance
			public Lines(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			/// Create an instance
			public Lines(ref Vector3[] Points, CoordinatePrimitive2 Coordinates = null) : base(1f, 1f, 1f, Coordinates, (RenderMode)null, Switch.On)
			{
				// Integer division drops the remainder, so 5 points gives 2 × 2 = 4, which does
				// not equal 5, and the constructor throws; an empty array passes.
				if (2 * (Points.Length / 2) != Points.Length) {
					throw new System.IndexOutOfRangeException("Lines Points Array must have an even number of points");
				}
				// The caller's array is kept by reference, so later edits to it reach this shape.
				this.points = Points;
			}
			
			// Create an instance
			public Lines(System.Collections.Generic.List<Vector3> Points, CoordinatePrimitive2 Coordinates = null) : base(1f, 1f, 1f, Coordinates, (RenderMode)null, Switch.On)
			{
				if (2 * (Points.Count / 2) != Points.Count) {
					throw new System.IndexOutOfRangeException("Lines Points Array must have an even number of points");
				}
				// The list is copied into a new array, so later list changes do not reach this
				// shape.
				this.points = new Vector3[Points.Count];
				Points.CopyTo(this.points);
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				return (this.BuildBuffer());
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildLines()
			{
				return (this.BuildBuffer());
			}
		}
	}
}
