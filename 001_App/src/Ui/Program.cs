using System;
using System.Windows.Forms;

namespace Ui
{
	static class Program
	{
		/// <summary>
		/// Melvivio Studio [model file]: the main window runs on this thread, the GL window on its own.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Engine.Gl.GlEngine engine = new Engine.Gl.GlEngine(false);
			App.Geometry.SharedResources.ImageSet = engine;
			tangible.Melvivio.Properties.Settings settings = tangible.Melvivio.Properties.Settings.Default;
			Encoding.AppState.PrinterSettings = new Encoding.PrinterSettings { BuildSpaceWidth = settings.BuildSpaceWidth, BuildSpaceDepth = settings.BuildSpaceDepth, BuildSpaceHeight = settings.BuildSpaceHeight };

			Editor.MainPanel panel = new Editor.MainPanel();
			MainWindow window = new MainWindow(panel);
			// The handle exists before the GL thread can post to the window.
			IntPtr handle = window.Handle;
			((App.Graphics.MessageDispatcher)App.Geometry.SharedResources.ModelSet).Target = window;

			if (args.Length > 0)
			{
				// Runs on the GL thread once the panel is loaded.
				string model = System.IO.Path.GetFullPath(args[0]);
				App.Geometry.SharedResources.EffectSet.Post(() => panel.LoadModels(model));
			}
			engine.StartWindowThread(panel);
			Application.Run(window);
		}
	}
}
