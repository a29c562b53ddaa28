using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OpenTK.Input;

namespace Melvivio.Tests.Studio
{
  /// <summary>
  /// Starts the Studio as Program.Main does, without the WinForms message loop: the panel's
  /// events reach the main window on the GL thread. Run executes on the GL thread and waits.
  /// </summary>
  public sealed class StudioRunner : IDisposable
  {
    internal readonly global::Editor.MainPanel Panel;
    internal readonly Ui.MainWindow Window;
    readonly global::Engine.Gl.GlEngine engine;

    public StudioRunner()
    {
      App.Geometry.EngineFlags.Running = true;
      engine = new global::Engine.Gl.GlEngine(false);
      App.Geometry.SharedResources.ImageSet = engine;
      var settings = tangible.Melvivio.Properties.Settings.Default;
      global::Encoding.AppState.PrinterSettings = new global::Encoding.PrinterSettings { BuildSpaceWidth = settings.BuildSpaceWidth, BuildSpaceDepth = settings.BuildSpaceDepth, BuildSpaceHeight = settings.BuildSpaceHeight };
      Panel = new global::Editor.MainPanel();
      Window = new Ui.MainWindow(Panel);
      engine.StartWindowThread(Panel);
      Run(() => { });
    }

    internal void Run(Action action)
    {
      Exception error = null;
      using (var done = new ManualResetEvent(false))
      {
        App.Geometry.SharedResources.EffectSet.Post(() =>
        {
          try { action(); }
          catch (Exception ex) { error = ex; }
          finally { done.Set(); }
        });
        if (!done.WaitOne(120000))
          throw new TimeoutException("The GL thread did not run the action.");
      }
      if (error != null)
        throw new Exception("On the GL thread: " + error.Message, error);
    }

    internal T Run<T>(Func<T> function)
    {
      T result = default(T);
      Run(() => { result = function(); });
      return result;
    }

    /// <summary>
    /// Waits for a frame to be drawn, e.g. so that views and hit tests know the layout.
    /// </summary>
    internal void NextFrame()
    {
      // Posted work runs before the frame it is queued for, so the wait lets a frame be drawn.
      Run(() => { });
      Thread.Sleep(100);
      Run(() => { });
    }

    static KeyboardKeyEventArgs KeyArgs(Key key)
    {
      var args = new KeyboardKeyEventArgs();
      typeof(KeyboardKeyEventArgs).GetProperty("Key").SetValue(args, key);
      return args;
    }

    /// <summary>
    /// Presses the keys in order and releases them in reverse, e.g. ControlLeft, D.
    /// </summary>
    internal void Key(params Key[] keys)
    {
      Run(() =>
      {
        foreach (var key in keys)
          Panel.InputContext.OnKeyDown(null, KeyArgs(key));
        foreach (var key in keys.Reverse())
          Panel.InputContext.OnKeyUp(null, KeyArgs(key));
      });
    }

    /// <summary>
    /// Drags with the first button from one point to another in steps.
    /// </summary>
    internal void Drag(double x, double y, double toX, double toY)
    {
      Mouse(x, y, (input, wx, wy) => input.OnMouseButton(null, new MouseButtonEventArgs(wx, wy, MouseButton.Left, true)));
      int lastX = (int)x, lastY = Panel.Height - (int)y;
      for (int step = 1; step <= 10; step++)
      {
        double px = x + (toX - x) * step / 10, py = y + (toY - y) * step / 10;
        Mouse(px, py, (input, wx, wy) => input.OnMouseMove(null, new MouseMoveEventArgs(wx, wy, wx - lastX, wy - lastY)));
        lastX = (int)px;
        lastY = Panel.Height - (int)py;
      }
      Mouse(toX, toY, (input, wx, wy) => input.OnMouseButton(null, new MouseButtonEventArgs(wx, wy, MouseButton.Left, false)));
    }

    /// <summary>
    /// A mouse action at x, y in GL pixels (origin bottom left), as the window reports it.
    /// </summary>
    internal void Mouse(double x, double y, Action<App.Geometry.InputContext, int, int> action)
    {
      Run(() => action(Panel.InputContext, (int)x, Panel.Height - (int)y));
    }

    internal void Click(double x, double y)
    {
      Mouse(x, y, (input, wx, wy) =>
      {
        input.OnMouseButton(null, new MouseButtonEventArgs(wx, wy, MouseButton.Left, true));
        input.OnMouseButton(null, new MouseButtonEventArgs(wx, wy, MouseButton.Left, false));
      });
    }

    /// <summary>
    /// A private field of the panel, e.g. its camera.
    /// </summary>
    internal T Field<T>(string name)
    {
      return (T)typeof(global::Editor.MainPanel).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Panel);
    }

    internal ToolStripMenuItem MenuItem(string menu, string item)
    {
      var top = Window.MainMenuStrip.Items.Cast<ToolStripItem>().OfType<ToolStripMenuItem>().First(i => i.Text == menu);
      return top.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == item);
    }

    public void Dispose()
    {
      var window = (OpenTK.GameWindow)global::Encoding.AppState.Window;
      App.Geometry.SharedResources.EffectSet.Post(window.Exit);
      for (int i = 0; i < 500 && window.Exists; i++)
        Thread.Sleep(20);
      Window.Dispose();
    }
  }
}
