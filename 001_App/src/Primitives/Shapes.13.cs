using Engine.Resources;
using App.Geometry;


namespace Primitives
{
	public partial class Shapes
	{
		public partial class BezierTube : PrimitiveBase
		{
			// the points that define the path, and control the curve
			private Vector3 point1;
			
			private Vector3 controlPoint1;
			
			private Vector3 controlPoint2;
			
			private Vector3 point2;
			
			// the start and end radii of the tube
			private float startRadius;
			
			private float endRadius;
			
			private Vector3 normal;
			
			private int quality;
			
			private int linearQuality;
			
			public float StartRadius {
				get {
					return startRadius;
				}
				// Like the Shape3D size setters, these setters drop the built geometry.
				set {
					startRadius = value;
					InvalidateBuffer();
				}
			}
			
			public Vector3 Point1 {
				get {
					return point1;
				}
				set {
					point1 = value;
					InvalidateBuffer();
				}
			}
			
			public Vector3 Normal {
				get {
					return normal;
				}
				set {
					normal = value;
					InvalidateBuffer();
				}
			}
			
			public BezierTube(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			/// <summary>
			/// Quality and LinearQuality are stored as given, with no GlobalQuality cap.
			/// </summary>
			public BezierTube(Vector3 Point1, Vector3 ControlPoint1, Vector3 ControlPoint2, Vector3 Point2, Vector3 Normal = null, float StartRadius = 1, float EndRadius = 1, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, int LinearQuality = 3, Switch Style = Switch.On) : base(Coordinates, Texture, Style)
			{
				this.point1 = Point1;
				this.point2 = Point2;
				this.controlPoint1 = ControlPoint1;
				this.controlPoint2 = ControlPoint2;
				this.startRadius = StartRadius;
				this.endRadius = EndRadius;
				this.quality = Quality;
				this.linearQuality = LinearQuality;
				this.normal = Normal;
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildGeometry()
			{
				// BuildGeometry is overridden as well, so the style never picks between filled and
				// line output; every path returns the same tube.
				return (this.BuildTube());
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				return (this.BuildTube());
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildLines()
			{
				return (this.BuildTube());
			}
		}
	}
}
