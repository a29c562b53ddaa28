using System;
using Engine.Resources;
using App.Geometry;


namespace Primitives
{
	public partial class Shapes
	{
		// Creates a Heightmap plane
		public partial class Terrain : Shape3D
		{
			
			private HeightMap heightMap;
			
			private float cellWidth;
			
			private float heightScale;
			
			private float cellDepth;
			
			public Terrain(ElementWrapper element)
			{
				element.ApplyTo(this);
			}
			
			// HeightMap Planes always appear on the X Z axis
			public Terrain(float Width = 1f, float Height = 1f, float Depth = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, Switch Style = Switch.On, HeightMap HeightMap = null) : base(Width, Height, Depth, Coordinates, Texture, Style)
			{
				this.heightMap = HeightMap;
				// A map N samples wide has N-1 cells; a width of 10 over 11 samples gives cells 1
				// unit wide. This needs a non-null HeightMap.
				cellWidth = width / (heightMap.Width - 1);
				cellDepth = depth / (heightMap.Height - 1);
				// heightScale maps the map's MaxValue to the full Height.
				heightScale = height / heightMap.MaxValue;
			}
			
			// Builds the mesh
			internal override RenderBuffer BuildLines()
			{
				return BuildBuffer();
			}
			
			// Builds the render buffer
			internal override RenderBuffer BuildTriangles()
			{
				return BuildBuffer();
			}
			
			// Gets a height value from x and z positions in the internal heightmap array
			// Returns the given fallback value if out of bounds
			public float SampleHeight(float x, int z, int y)
			{
				// Out-of-range indices return the first argument unchanged as the fallback; the
				// non-short-circuit | evaluates all four tests.
				if (z < 0 | y < 0 | z >= heightMap.Width | y >= heightMap.Height)
					return x;
				else
					return this.heightMap[z, y].Combined - 8421504f;
			}
			
			// Gets a heightmap elevation given a position
			public float SampleHeight(float x, float y, float z)
			{
				// The position is offset by half the width and depth so the cell index counts from
				// the grid corner. Math.Truncate rounds toward zero, so an offset just below zero
				// still lands in cell 0.
				float dtoZ = y + Width / 2;
				float dtoY = z + Depth / 2;
				float nY = Height / 2;
				
				float dzX = dtoZ / cellWidth;
				int zX = (int)Math.Truncate(dzX);
				
				float dyX = dtoY / cellDepth;
				int yX = (int)Math.Truncate(dyX);
				
				
				// The scaled sample is raised by half the Height.
				float ezX = SampleHeight(x, zX, yX) * heightScale + nY;
				return ezX;
			}
			
			// Interpolates the heightmap elevation given a position
			public float InterpolateHeight(float x, float y, float z)
			{
				float dtoZ = y + Width / 2;
				float dtoY = z + Depth / 2;
				float nY = Height / 2;
				
				// get the "low" x/z value
				int zX = (int)Math.Truncate(dtoZ / cellWidth);
				int yX = (int)Math.Truncate(dtoY / cellDepth);
				
				// derive the 4 nearest points
				float Q1 = SampleHeight(x, zX, yX) * heightScale + nY;
				float Q2 = SampleHeight(x, zX + 1, yX) * heightScale + nY;
				float Q3 = SampleHeight(x, zX, yX + 1) * heightScale + nY;
				float Q4 = SampleHeight(x, zX + 1, yX + 1) * heightScale + nY;
				
				// get the normalized position (0-1)
				float Xn = dtoZ / cellWidth - zX;
				float Yn = dtoY / cellDepth - yX;
				
				float A = Q1 + (Q2 - Q1) * Xn;
				float B = Q3 + (Q4 - Q3) * Xn;
				
				float V = A + (B - A) * Yn;
				
				return V;
			}
		}
	}
}
