/*
 * Sets up a prism on QualityShape3D, with optional top and bottom flags and a quality cap, plus a
 * helper that emits one vertex from angles given in degrees.
 */
using System;
using App.Geometry;

namespace Primitives
{
	public partial class Shapes
	{
		public partial class Prism : QualityShape3D
		{
			
			/// <summary>
			/// top and bottom are set only by the constructor that takes them; otherwise they stay
			/// true.
			/// </summary>
			private bool top = true;
			
			private bool bottom = true;
			
			
			public Prism(ElementWrapper element) : base(1f, 1f, 1f, null, (RenderMode)null, 3, Switch.On)
			{
				element.ApplyTo(this);
			}
			
			public Prism(float Width = 1f, float Height = 1f, float Depth = 1f, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				// need to limit the quality since it'll get crazy
				if (Quality > 9f * EngineBase.GlobalQuality) {
					this.Quality = (int)(9f * EngineBase.GlobalQuality);
				}
			}
			
			public Prism(float Width, float Height, float Depth, bool Top = true, bool Bottom = true, CoordinatePrimitive2 Coordinates = null, RenderMode Texture = null, int Quality = 3, Switch Style = Switch.On) : base(Width, Height, Depth, Coordinates, Texture, Quality, Style)
			{
				top = Top;
				bottom = Bottom;
				// need to limit the quality since it'll get crazy
				if (Quality > 9f * EngineBase.GlobalQuality) {
					this.Quality = (int)(9f * EngineBase.GlobalQuality);
				}
			}
			
			// add a vertex
			private void AddFaceVertex(float azimuth, float inclination, double side, RenderMode region, RenderBuffer buffer, float radiusX, float radiusY, float radiusZ)
			{
				// Degrees become radians through π/180. Azimuth turns about Z, starting from +Y
				// toward +X, and inclination is measured from +Z, so inclination 0 points along
				// +Z.
				double dirX = Math.Sin(azimuth * 0.017453292519943295) * Math.Sin(inclination * 0.017453292519943295);
				double dirY = Math.Cos(azimuth * 0.017453292519943295) * Math.Sin(inclination * 0.017453292519943295);
				double dirZ = Math.Cos(inclination * 0.017453292519943295);
				
				// vFraction is inclination / 180, for example 90° gives 0.5, and uFraction is
				// azimuth / 360.
				double vFraction = 2 * inclination / 360d;
				double uFraction = azimuth / 360d;
				double vSpan = region.V2 - region.V1;
				double uSpan = region.U2 - region.U1;
				
				// When side < 0, V counts down from V2; otherwise it counts up from V1. For
				// example, with V1 = 0, V2 = 1 and inclination 45°, vFraction is 0.25, so V is
				// 0.75 for side < 0 and 0.25 for side ≥ 0.
				if (side < 0) {
					// The position scales the direction per axis by the radii, with -side flipping
					// Z. The normal divides by Width, Height and Depth instead, then normalises.
					buffer.AddVertex(new Vector3(dirX * radiusX, dirY * radiusY, dirZ * radiusZ * -side), uFraction * uSpan + region.U1, region.V2 - vFraction * vSpan, new Vector3(dirX / Width, dirY / Height, dirZ * -side / Depth).Normalized());
				} else {
					buffer.AddVertex(new Vector3(dirX * radiusX, dirY * radiusY, dirZ * radiusZ * -side), uFraction * uSpan + region.U1, region.V1 + vFraction * vSpan, new Vector3(dirX / Width, dirY / Height, dirZ * -side / Depth).Normalized());
				}
			}
		}
	}
}
