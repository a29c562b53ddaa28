namespace App.Geometry
{
	/// <summary>
	/// A fraction, such as a stream time base of 1/25 seconds.
	/// </summary>
	public struct Rational
	{
		private int numerator;

		private int denominator;

		public Rational(int Numerator, int Denominator)
		{
			this.numerator = Numerator;
			this.denominator = Denominator;
		}

		/// <summary>
		/// Numerator / Denominator as a double, so 1/1000 gives 0.001 and 0/0 gives NaN.
		/// </summary>
		public double Value
		{
			get
			{
				return (double)this.numerator / (double)this.denominator;
			}
		}
	}
}
