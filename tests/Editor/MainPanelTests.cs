/*
 * Checks the studio's main panel through a StudioRunner fixture: code is handed to studio.Run and
 * its result read back, and input is sent with Key, Click, Mouse and MenuItem. xUnit shares one
 * fixture across every test in the class, so camera, lens and menu state carry over from test to
 * test. This is why the zoom test switches back to perspective when it ends.
 */
using System.Collections.Generic;
using System.Linq;
using App.Geometry;
using OpenTK.Input;
using Xunit;

namespace Melvivio.Tests.Studio
{
  public class MainPanelTests : IClassFixture<StudioRunner>
  {
    readonly StudioRunner studio;

    public MainPanelTests(StudioRunner studio)
    {
      this.studio = studio;
    }

    /// <summary>
    /// Depth first, each node before its children: the node itself, then the same walk over every
    /// child it enumerates.
    /// </summary>
    static IEnumerable<Animation.Canvas2> Nodes(Animation.Canvas2 node)
    {
      return new[] { node }.Concat(node.SelectMany(Nodes));
    }

    Vector3 CameraPosition()
    {
      return studio.Run(() => new Vector3(studio.Field<Animation.CameraNode>("camera").Coordinates.Trajectory.Position));
    }

    [Fact]
    public void StartBuildsTheNamedNodes()
    {
      var names = studio.Run(() => Nodes(studio.Panel).Select(n => n.Name).ToList());
      // Contains only asks that each of these names is present; other nodes may exist as well.
      foreach (var name in new[] { "BuildSpace", "Grid", "x-axis", "y-axis", "z-axis", "BuildPlatform", "SlicingPlane", "Models", "SupportLines" })
        Assert.Contains(name, names);
    }

    [Fact]
    public void EachViewCubeFaceTurnsTheCameraToItsView()
    {
      // For each of the six faces, the position set by SetCameraView is taken as the target, the
      // camera is moved off it, and a click on the view cube must bring it back.
      foreach (BoundingBox.BoxFace view in new[] { BoundingBox.BoxFace.Front, BoundingBox.BoxFace.Back, BoundingBox.BoxFace.Left, BoundingBox.BoxFace.Right, BoundingBox.BoxFace.Top, BoundingBox.BoxFace.Bottom })
      {
        studio.Run(() => studio.Panel.SetCameraView(view));
        var expected = CameraPosition();
        // Nudged off the view, the camera still faces the same cube face, whose click brings it back.
        studio.Run(() => studio.Field<Animation.CameraNode>("camera").Coordinates.Trajectory.Position.X += 5);
        studio.NextFrame();
        var cube = studio.Run(() => studio.Field<global::Encoding.ViewCube>("viewCube").RenderSize);
        // Clicks the middle of the cube's screen rectangle, for example (x + 30, y + 30) for a 60
        // by 60 cube.
        studio.Click(cube.X + cube.Width / 2, cube.Y + cube.Height / 2);
        var position = CameraPosition();
        // The camera must return to the recorded position within 1e-6, not merely near it.
        Assert.True(Vector3.Subtract(position, expected).Length < 1e-6, view + ": " + position + " instead of " + expected);
      }
    }

    [Fact]
    public void WheelZoomStopsAtItsLimitsInBothLenses()
    {
      foreach (var orthographic in new[] { false, true })
      {
        studio.Run(() => { if (orthographic) studio.Panel.SwitchToOrthographic(); else studio.Panel.SwitchToPerspective(); });
        double width = studio.Run(() => studio.Field<BoundingBox>("buildSpace").Width), radius = studio.Run(() => studio.Field<BoundingBox>("buildSpace").Radius);
        // The first pass turns the wheel in direction 1 and the second in -1, so the far limit is
        // checked first and then the near one.
        for (int direction = 1; direction >= -1; direction -= 2)
        {
          // Sends 60 wheel notches at (320, 240). The ranges below expect the limit to be reached
          // within that many.
          for (int i = 0; i < 60; i++)
            studio.Mouse(320, 240, (input, x, y) => input.OnMouseWheel(null, new MouseWheelEventArgs(x, y, 0, direction)));
          double size = studio.Run(() => orthographic ? studio.Field<Animation.OrthographicLens>("orthographicLens").Width : studio.Field<Animation.CameraNode>("camera").Coordinates.Trajectory.TargetLength);
          // With a build space 100 wide, the orthographic width must end in 300 to 330 after
          // zooming one way and in 99 to 110 after the other. In perspective, the target length
          // ends in 3 to 3.3 times the radius, or in 9 to 10.
          if (orthographic)
            Assert.InRange(size, direction > 0 ? width * 3 : width * 1.1 * 0.9, direction > 0 ? width * 3 * 1.1 : width * 1.1);
          else
            Assert.InRange(size, direction > 0 ? radius * 3 : 9, direction > 0 ? radius * 3 * 1.1 : 10);
        }
      }
      // Puts the shared panel back into the perspective lens so later tests do not start
      // orthographic.
      studio.Run(() => studio.Panel.SwitchToPerspective());
    }

    [Fact]
    public void F6AndF8ReachTheMainWindowsMenu()
    {
      // F6 checks the View menu's Slicing entry, F8 then checks Hide models and hides the models
      // group, and a second F6 unchecks both.
      studio.Key(Key.F6);
      Assert.True(studio.MenuItem("View", "Slicing").Checked);
      studio.Key(Key.F8);
      Assert.True(studio.MenuItem("View", "Hide models").Checked);
      Assert.False(studio.Run(() => studio.Panel.modelsGroup.Visible));
      studio.Key(Key.F6);
      Assert.False(studio.MenuItem("View", "Slicing").Checked);
      // Leaving slicing shows the models again.
      Assert.False(studio.MenuItem("View", "Hide models").Checked);
    }
  }
}
