namespace App.Geometry
{
	interface IWindow
	{
		/// <summary>
		/// Runs the window's loop on the calling thread until it closes.
		/// </summary>
		void Run(double updatesPerSecond, double framesPerSecond);
	}
}
