namespace App.Geometry
{
	/// <summary>
	/// Where the pointer was when a widget got a pointer event, in the same window coordinates as
	/// InputContext.Mouse (from the bottom left corner).
	/// </summary>
	public class PointerInfo
	{
		public PointerInfo(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; private set; }

		public double Y { get; private set; }
	}
}
