using System;

namespace Melvivio.Tests.Engine
{
  /// <summary>
  /// A GL context current on the test's thread with the engine set up on it, as the program's
  /// window does on load. Dispose shuts the engine down (which disposes every texture) and closes
  /// the window.
  /// </summary>
  sealed class GlContext : IDisposable
  {
    readonly OpenTK.GameWindow window;
    readonly global::Engine.Gl.GlEngine engine;

    public GlContext()
    {
      window = new OpenTK.GameWindow(64, 64);
      window.MakeCurrent();
      App.Geometry.EngineFlags.Running = true;
      engine = new global::Engine.Gl.GlEngine(false);
      App.Geometry.SharedResources.ImageSet = engine;
      engine.Initialize();
    }

    public void Dispose()
    {
      engine.Shutdown();
      window.Dispose();
    }
  }
}
