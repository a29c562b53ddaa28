/*
 * Sets up a box with rounded edges on QualityShape3D, with a bevel size and a quality cap, plus a
 * helper that places one bevel vertex.
 */
using System;
using App.Geometry;


namespace Primitives
{
	public partial class Shapes
	{
		public partial class BeveledBox : QualityShape3D
		{
			// the amount to bevel
			float bevelSize = 0.1f;
			
			
			public BeveledBox(ElementWrapper element) : base(1f, 1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			public BeveledBox(float Width = 1f, float Height = 1f, float Depth = 1f, float BevelSize = 0.1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				bevelSize = BevelSize;
				// need to limit the quality since it'll get crazy
				if (Quality > 10f * EngineBase.GlobalQuality) {
					this.Quality = (int)(10f * EngineBase.GlobalQuality);
				}
			}
			
			// add a bevelled vertex
			private void AddBevelVertex(float azimuth, float inclination, double side, RenderBuffer buffer, float radiusX, float radiusY, float radiusZ)
			{
				double dirX = Math.Sin(azimuth * 0.017453292519943295) * Math.Sin(inclination * 0.017453292519943295);
				double dirY = Math.Cos(azimuth * 0.017453292519943295) * Math.Sin(inclination * 0.017453292519943295);
				double dirZ = Math.Cos(inclination * 0.017453292519943295);
				
				float o = 2f * inclination / 360f;
				float p = azimuth / 360f;
				double v = bevelSize;
				// Half-extents are shrunk by the bevel to give an inner corner; for example, Width
				// 1 and bevel 0.1 give x = 0.4.
				double x = Width / 2d - v;
				double aa = Height / 2d - v;
				double acd = Depth / 2d - v;
				
				// The signs of the direction pick the corner; a zero component keeps the positive
				// side. Continuing the example, dirX = −0.5 gives x = −0.4 and a final X of −0.4 −
				// 0.05 = −0.45.
				if (dirX < 0) {
					x = -x;
				}
				if (dirY < 0) {
					aa = -aa;
				}
				
				// side > 0 uses the −Z corner. With side = 0, the corner stays at +Z and the Z
				// offset is multiplied by zero.
				if (side > 0) {
					acd = -acd;
				}
				
				if (side < 0) {
					// Unlike Prism, the normal multiplies by Width, Height and Depth instead of
					// dividing.
					buffer.AddVertex(new Vector3(x + dirX * v, aa + dirY * v, acd + dirZ * v * -side), UvHelper.MapU(p), UvHelper.MapV(1f - o), new Vector3(dirX * Width, dirY * Height, dirZ * -side * Depth).Normalized());
				} else {
					buffer.AddVertex(new Vector3(x + dirX * v, aa + dirY * v, acd + dirZ * v * -side), UvHelper.MapU(p), UvHelper.MapV(o), new Vector3(dirX * Width, dirY * Height, dirZ * -side * Depth).Normalized());
				}
			}
		}
	}
}
