namespace App.Geometry
{
	/// <summary>
	/// Four edge values: insets of a panel in pixels, or the bounds of an atlas tile in texture
	/// coordinates.
	/// </summary>
	public class Margins
	{
		private double left;

		private double right;

		private double top;

		private double bottom;

		/// <summary>
		/// All four edges take the same value.
		/// </summary>
		public Margins(double value)
		{
			this.left = value;
			this.right = value;
			this.top = value;
			this.bottom = value;
		}

		public Margins(double Left, double Right, double Top, double Bottom)
		{
			this.left = Left;
			this.right = Right;
			this.top = Top;
			this.bottom = Bottom;
		}

		public double Left
		{
			get
			{
				return this.left;
			}
			set
			{
				this.left = value;
			}
		}

		public double Right
		{
			get
			{
				return this.right;
			}
			set
			{
				this.right = value;
			}
		}

		public double Top
		{
			get
			{
				return this.top;
			}
			set
			{
				this.top = value;
			}
		}

		public double Bottom
		{
			get
			{
				return this.bottom;
			}
			set
			{
				this.bottom = value;
			}
		}
	}
}
