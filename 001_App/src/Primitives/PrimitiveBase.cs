using Engine.Resources;
using App.Geometry;
using Animation;
using PELRIVIK.Core;


namespace Primitives
{
	/// <summary>
	/// A unique mesh
	/// </summary>
	public abstract partial class PrimitiveBase : Control, ICoordinateHolder
	{
		/// <summary>
		/// The primitive defining the coordinate mapping of the uvw's
		/// </summary>
		public CoordinatePrimitive2 Primitive {
			get {
				return coordinates.Primitive;
			}
			set {
				this.coordinates.Primitive = value;
			}
		}
		
		/// <summary>
		/// The coordinate system that determines how the x,y,z values get mapped
		/// </summary>
		public Coordinates Coordinates {
			get {
				return this.coordinates;
			}
			set {
				this.coordinates = value;
			}
		}
		
		/// <summary>
		/// The texture applied to the shape
		/// </summary>
		public RenderMode Icon {
			get {
				return (this.UvHelper);
			}
			set {
				// The texture region is passed into vertex UVs when building, so a new one needs a
				// rebuild.
				this.UvHelper = value;
				this.InvalidateBuffer();
			}
		}
		
		// The texture
		protected RenderMode UvHelper = new RenderMode(0d, 0d, 1d, 1d);
		
		// Whether the shape is drawn filled with triangles or as lines
		protected Switch style = Switch.On;
		
		/// <summary>
		/// This leaves coordinates null, so Primitive cannot be read until Coordinates is set.
		/// </summary>
		protected PrimitiveBase()
		{
		}
		
		protected PrimitiveBase(CoordinatePrimitive2 CoordinatePrimitive = null, RenderMode Texture = null, Switch Style = Switch.On) : base()
		{
			this.style = Style;
			this.coordinates = new Coordinates(CoordinatePrimitive);
			// A null texture means the whole image, from 0,0 to 1,1.
			if (Texture == null) {
				this.UvHelper = new RenderMode(0d, 0d, 1d, 1d);
			} else {
				this.UvHelper = Texture;
			}
		}
		
		public override void Dispose()
		{
			// The buffer is released before the disposed flag is set and the base disposal runs.
			this.InvalidateBuffer();
			
			this.disposed = true;
			base.Dispose();
		}
		
		~PrimitiveBase()
		{
		}
		
		// Builds the buffer that matches the drawing style
		internal virtual RenderBuffer BuildGeometry()
		{
			// renderHandle is reset on every build, whichever style is chosen.
			this.renderHandle = null;
			// Switch.On builds filled triangles; any other value builds lines.
			if (this.style == Switch.On) {
				return (this.BuildTriangles());
			}
			return (this.BuildLines());
		}
		
		// The coordinate format/mapping
		protected Coordinates coordinates;
		
		protected BoundingBox renderHandle;
		
		// render buffer
		protected RenderBuffer renderBuffer;
		
		private bool disposed;
		
		public Vector3 origin;
		
		public double tolerance;
		
		// Builds the filled triangle buffer
		abstract internal RenderBuffer BuildTriangles();
		
		// Builds the line buffer
		abstract internal RenderBuffer BuildLines();
	}
}
