/*
 * Holds quad corners, four per quad, plus optional per-vertex normals and texture coordinates, for
 * a Shape3D. Both constructors check the counts up front, and both draw styles go to BuildBuffer,
 * so the style switch does not pick a different method here.
 */
using System;
using Engine.Resources;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Quads groping
		public partial class Quads : Shape3D
		{
			private Vector3[] points;
			
			private Vector3[] normals;
			
			private TexCoord[] textureCoords;
			public Vector3[] Normals {
				get {
					return normals;
				}
				set {
					normals = value;
				}
			}
			
			public TexCoord[] TextureCoords {
				get {
					return textureCoords;
				}
				set {
					textureCoords = value;
				}
			}
			
			// Create an instance
			public Quads(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			/// Create an instance
			public Quads(ref Vector3[] Points, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, Switch Style = Switch.On) : base(1f, 1f, 1f, Coordinates, Texture, Style)
			{
				// 4 × (n / 4) equals n only when n is a multiple of 4; for example, 6 points gives
				// 4 and throws, while 0 points passes.
				if (4 * (Points.Length / 4) != Points.Length) {
					throw new System.IndexOutOfRangeException("Quads Points Array must have number of points divisible by 4");
				}
				// The array is stored by reference, not copied.
				this.points = Points;
			}
			
			/// Create an instance
			public Quads(ref Vector3[] Points, ref TexCoord[] TextureCoords, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, Switch Style = Switch.On) : base(1f, 1f, 1f, Coordinates, Texture, Style)
			{
				if (4 * (Points.Length / 4) != Points.Length) {
					throw new System.IndexOutOfRangeException("Quads Points Array must have number of points divisible by 4");
				}
				// This checks one texture coordinate per point, checked only after the
				// divisible-by-4 test.
				if (TextureCoords.Length != Points.Length) {
					throw new System.IndexOutOfRangeException("Quads Texture Coordinate array must have same length as the Points");
				}
				this.points = Points;
				this.textureCoords = TextureCoords;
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
