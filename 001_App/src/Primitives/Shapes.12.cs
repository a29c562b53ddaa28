/*
 * Holds an ordered run of points for a Shape3D line strip, and sends both draw styles to
 * BuildBuffer.
 */
using System;
using Engine.Resources;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class LineStrip : Shape3D
		{
			
			private Vector3[] points;
			
			// Create an instance
			public LineStrip(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			/// Create an instance
			public LineStrip(ref Vector3[] Points, CoordinatePrimitive2 Coordinates = null) : base(1f, 1f, 1f, Coordinates, (RenderMode)null, Switch.On)
			{
				// Unlike Lines, no point-count check is made, and the array is stored by
				// reference.
				this.points = Points;
			}
			
			// Create an instance
			public LineStrip(System.Collections.Generic.List<Vector3> Points, CoordinatePrimitive2 Coordinates = null) : base(1f, 1f, 1f, Coordinates, (RenderMode)null, Switch.On)
			{
				// The list is copied into a new array, so later list changes do not reach this
				// shape.
				this.points = new Vector3[Points.Count];
				Points.CopyTo(this.points);
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				return(this.BuildBuffer());
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildLines()
			{
				return(this.BuildBuffer());
			}
		}
	}
}
