namespace Primitives
{
	public abstract partial class QualityShape2D
	{
		/// <summary>
		/// The level of detail: the segments in a quarter turn of the sphere and ring. Only a real
		/// change drops the built geometry.
		/// </summary>
		public int Quality {
			get {
				return this.quality;
			}
			set {
				if (value != this.quality) {
					this.InvalidateBuffer();
				}
				this.quality = value;
			}
		}
	}
}
