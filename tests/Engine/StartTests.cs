/*
 * Starts a GL engine window thread with a panel that counts its lifecycle calls and clears every
 * frame to opaque green. The test then checks three things: frames are drawn, the engine was ready
 * when the panel loaded, and the pixel read back is green. It then closes the window and checks
 * that load, subscribe and unsubscribe each ran exactly once.
 */
using System.Threading;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Melvivio.Tests.Engine
{
  public class StartTests
  {
    /// <summary>
    /// Counts each lifecycle callback, so the test can check how many times the window thread
    /// called each one during a single run.
    /// </summary>
    class CountingPanel : Animation.Panel
    {
      public int Loads, Subscribes, Unsubscribes, Frames;
      public bool EngineReady;
      public byte[] Pixel = new byte[4];

      public CountingPanel() : base("Panel", 64, 48, "Test") { }

      public override void OnLoad()
      {
        Loads++;
        // Records whether the engine assigned as ImageSet already reports ready at the moment the
        // panel loads.
        EngineReady = App.Geometry.SharedResources.ImageSet.IsReady();
      }

      public override void SubscribeInput() { Subscribes++; }

      public override void UnsubscribeInput() { Unsubscribes++; }

      public override void Render()
      {
        base.Render();
        GL.ClearColor(0f, 1f, 0f, 1f);
        App.Geometry.SharedResources.ImageSet.Clear(true, true, false, false);
        // Reads the bottom-left pixel after clearing to green, so a working context yields RGBA 0,
        // 255, 0, 255.
        GL.ReadPixels(0, 0, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, Pixel);
        // Interlocked because the window thread increments while the test thread polls the count.
        Interlocked.Increment(ref Frames);
      }
    }

    [Fact]
    public void WindowThreadRunsThePanelUntilItCloses()
    {
      App.Geometry.EngineFlags.Running = true;
      var engine = new global::Engine.Gl.GlEngine(false);
      App.Geometry.SharedResources.ImageSet = engine;
      var panel = new CountingPanel();
      engine.StartWindowThread(panel);

      // Polls at most 500 times 20 ms, about ten seconds, for three frames.
      for (int i = 0; i < 500 && panel.Frames < 3; i++)
        Thread.Sleep(20);
      Assert.True(panel.Frames >= 3);
      Assert.True(panel.EngineReady);
      Assert.Equal(new byte[] { 0, 255, 0, 255 }, panel.Pixel);

      var window = (OpenTK.GameWindow)Encoding.AppState.Window;
      // Exit is handed to EffectSet.Post rather than called from the test thread; the loop below
      // waits for UnsubscribeInput as the sign that the window has closed.
      App.Geometry.SharedResources.EffectSet.Post(window.Exit);
      for (int i = 0; i < 500 && panel.Unsubscribes == 0; i++)
        Thread.Sleep(20);
      Assert.Equal(1, panel.Loads);
      Assert.Equal(1, panel.Subscribes);
      Assert.Equal(1, panel.Unsubscribes);
    }
  }
}
