namespace Primitives
{
	/// <summary>
	/// The region of a texture a shape maps onto, from (U1, V1) to (U2, V2).
	/// </summary>
	public class RenderMode
	{
		private double u1;
		
		private double v1;
		
		private double u2;
		
		private double v2;
		
		public double U1 {
			get {
				return u1;
			}
			set {
				u1 = value;
			}
		}
		
		public double V1 {
			get {
				return v1;
			}
			set {
				v1 = value;
			}
		}
		
		public double U2 {
			get {
				return u2;
			}
			set {
				u2 = value;
			}
		}
		
		public double V2 {
			get {
				return v2;
			}
			set {
				v2 = value;
			}
		}
		
		public RenderMode(double U1, double V1, double U2, double V2)
		{
			this.u1 = U1;
			this.v1 = V1;
			this.u2 = U2;
			this.v2 = V2;
		}
		
		// Maps a fraction 0..1 across the region's width; 0.5 in a region from 0.5 to 1 gives 0.75
		public double MapU(double fraction)
		{
			return u1 + fraction * (u2 - u1);
		}
		
		// Maps a fraction 0..1 across the region's height
		public double MapV(double fraction)
		{
			return v1 + fraction * (v2 - v1);
		}
	}
}
