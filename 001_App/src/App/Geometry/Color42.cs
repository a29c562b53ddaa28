namespace App.Geometry
{
	/// <summary>
	/// An RGBA colour with float channels, normally 0 to 1.
	/// </summary>
	public class Color42
	{
		private float red;

		private float green;

		private float blue;

		private float alpha = 1f;

		/// <summary>
		/// Opaque black.
		/// </summary>
		public Color42()
		{
		}

		public Color42(float Red, float Green, float Blue, float Alpha)
		{
			this.red = Red;
			this.green = Green;
			this.blue = Blue;
			this.alpha = Alpha;
		}

		public Color42(Color42 source)
		{
			this.red = source.red;
			this.green = source.green;
			this.blue = source.blue;
			this.alpha = source.alpha;
		}

		public float Red
		{
			get
			{
				return this.red;
			}
		}

		public float Green
		{
			get
			{
				return this.green;
			}
		}

		public float Blue
		{
			get
			{
				return this.blue;
			}
		}

		public float Alpha
		{
			get
			{
				return this.alpha;
			}
			set
			{
				this.alpha = value;
			}
		}

		/// <summary>
		/// Returns a new colour with red, green and blue multiplied by factor and the same alpha.
		/// Results are not clamped, so 1.5 × 0.8 gives 1.2.
		/// </summary>
		public static Color42 Scale(Color42 color, double factor)
		{
			return new Color42((float)(color.red * factor), (float)(color.green * factor), (float)(color.blue * factor), color.alpha);
		}

		public static Color42 operator +(Color42 a, Color42 b)
		{
			return new Color42(a.red + b.red, a.green + b.green, a.blue + b.blue, a.alpha + b.alpha);
		}

		/// <summary>
		/// All four channels are multiplied, alpha included.
		/// </summary>
		public static Color42 operator *(float factor, Color42 c)
		{
			return new Color42(factor * c.red, factor * c.green, factor * c.blue, factor * c.alpha);
		}
	}
}
