namespace App.Geometry
{
	/// <summary>
	/// A rectangle in screen pixels: X and Y place it, Width and Height size it.
	/// </summary>
	public class ScreenRect
	{
		private float x;

		private float y;

		private float width;

		private float height;

		public ScreenRect(float X, float Y, float Width, float Height)
		{
			this.x = X;
			this.y = Y;
			this.width = Width;
			this.height = Height;
		}

		public float X
		{
			get
			{
				return this.x;
			}
		}

		public float Y
		{
			get
			{
				return this.y;
			}
		}

		public float Width
		{
			get
			{
				return this.width;
			}
		}

		public float Height
		{
			get
			{
				return this.height;
			}
		}
	}
}
