/*
 * Drives the running editor through the shared StudioRunner fixture. Key presses switch slicing on
 * and move the slicing plane, and the test then reads the rendered slice, the plane's height and
 * the overlay's layer back from private fields on the GL thread. The constructor zeroes the
 * smart-support elevation and clears the models, and Dispose switches both slice modes off, clears
 * the models again, restores the setting and removes the temporary folder. Step writes an L-shaped
 * OBJ, and AssertSliceIs compares every slice pixel with a rectangle given in build-space
 * millimetres.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Geometry;
using OpenTK.Input;
using Xunit;

namespace Melvivio.Tests.Studio
{
  public class SliceTests : IClassFixture<StudioRunner>, IDisposable
  {
    readonly StudioRunner studio;
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    /// <summary>
    /// The setting is global and outlives the test, so its value is kept for Dispose to restore.
    /// </summary>
    readonly double elevation = tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation;
    static readonly double layerHeight = global::Encoding.ModelDefaults.LayerHeight;

    public SliceTests(StudioRunner studio)
    {
      this.studio = studio;
      // Models stand on the floor, so no supports are computed for them.
      tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation = 0;
      // The studio is shared by every test in the class, so models left by an earlier test are
      // cleared first.
      studio.Run(() => studio.Panel.ClearAllModels());
    }

    public void Dispose()
    {
      // Both slice modes are switched off, so the next test on the shared studio starts with
      // neither active.
      studio.Run(() => { studio.Panel.Slicing = false; studio.Panel.Slicing3D = false; studio.Panel.ClearAllModels(); });
      tangible.Melvivio.Properties.Settings.Default.SmartSupportElevation = elevation;
      Directory.Delete(dir, true);
    }

    /// <summary>
    /// An L step as an OBJ file: a 40 x 20 x 10 block with a 20 x 10 x 10 block on its corner at the origin.
    /// </summary>
    string Step()
    {
      var lines = new List<string>();
      int first = 0;
      foreach (var box in new[] { new[] { 40, 20, 0 }, new[] { 20, 10, 10 } })
      {
        for (int i = 0; i < 8; i++)
          lines.Add(string.Format("v {0} {1} {2}", (i & 1) * box[0], (i >> 1 & 1) * box[1], box[2] + (i >> 2) * 10));
        foreach (var face in new[] { "1 3 4 2", "5 6 8 7", "1 2 6 5", "3 7 8 4", "1 5 7 3", "2 4 8 6" })
          lines.Add("f " + string.Join(" ", Array.ConvertAll(face.Split(' '), v => (int.Parse(v) + first).ToString())));
        first += 8;
      }
      var path = Path.Combine(dir, "Step.obj");
      File.WriteAllLines(path, lines);
      return path;
    }

    void Keys(Key key, int times)
    {
      for (int i = 0; i < times; i++)
        studio.Key(key);
    }

    /// <summary>
    /// Every slice pixel a pixel or more inside the rectangle (in build space millimetres) is filled, every one a pixel or more outside is empty.
    /// </summary>
    void AssertSliceIs(double left, double front, double right, double back)
    {
      int width = global::Encoding.ModelDefaults.SliceWidth, height = global::Encoding.ModelDefaults.SliceHeight;
      var space = studio.Run(() => studio.Field<BoundingBox>("buildSpace"));
      // The slice is copied into a byte per pixel on the GL thread, with rows running from the
      // back of the plate to the front.
      var slice = studio.Run(() => { var pixels = new byte[width * height]; studio.Field<global::Editor.SliceRenderer>("sliceSurface").ReadSlice(pixels); return pixels; });
      double px = space.Width / width, py = space.Height / height;
      int filled = 0;
      for (int row = 0; row < height; row++)
        for (int column = 0; column < width; column++)
        {
          // x and y are the pixel's centre. Row 0 lies at the back edge, so y falls as the row
          // number grows.
          double x = space.BottomLeft.X + (column + 0.5) * px, y = space.TopRight.Y - (row + 0.5) * py;
          // Each test keeps one pixel of margin, so pixels within a pixel of the rectangle's edge
          // are neither inside nor outside and are not checked.
          bool inside = x > left + px && x < right - px && y > front + py && y < back - py;
          bool outside = x < left - px || x > right + px || y < front - py || y > back + py;
          byte pixel = slice[row * width + column];
          if (inside) filled++;
          Assert.False(inside && pixel != 255 || outside && pixel != 0, "pixel " + column + ", " + row + " is " + pixel);
        }
      // Requiring more than 1000 inside pixels means the check could not pass on a rectangle that
      // covers almost nothing.
      Assert.True(filled > 1000);
    }

    [Fact]
    public void TheSliceFillsTheModelsOutlineAtEachDepthAlsoWithModelsHidden()
    {
      studio.Run(() => studio.Panel.LoadModels(Step()));
      var space = studio.Run(() => studio.Field<BoundingBox>("buildSpace"));
      // The 40 x 20 model is centred on the plate.
      double left = space.Center.X - 20, front = space.Center.Y - 10;
      studio.Key(Key.F6);
      studio.Key(Key.End);
      // The layer test shows End giving layer 0 and PageUp moving ten layers. Five PageUps are
      // expected to leave the plane in the 40 x 20 lower block, and fifteen in all to reach the 20
      // x 10 upper block.
      Keys(Key.PageUp, 5);
      AssertSliceIs(left, front, left + 40, front + 20);

      Keys(Key.PageUp, 10);
      // By the test's name F8 hides the models, and the slice must still show the upper block's
      // outline.
      studio.Key(Key.F8);
      AssertSliceIs(left, front, left + 20, front + 10);
    }

    [Fact]
    public void MovingTheSliceKeepsItHalfALayerInsideTheBuildSpaceAndShowsItsLayer()
    {
      var space = studio.Run(() => studio.Field<BoundingBox>("buildSpace"));
      // Rounding the depth divided by the layer height gives the layer count, and subtracting one
      // gives the index of the highest layer.
      int top = (int)Math.Round(space.Depth / layerHeight) - 1;
      studio.Key(Key.F6);
      var moves = new[] { Key.End, Key.Up, Key.PageUp, Key.Home, Key.Up };
      // End goes to layer 0, Up to 1, PageUp ten layers on to 11, and Home to the top. A further
      // Up at the top stays there.
      var layers = new[] { 0, 1, 11, top, top };
      for (int i = 0; i < moves.Length; i++)
      {
        studio.Key(moves[i]);
        double z = studio.Run(() => studio.Field<Primitives.Shapes.Box>("slicingPlane").Coordinates.Position.Z);
        int layer = studio.Run(() => (int)typeof(global::Editor.OverlayPanel).GetField("layer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(studio.Field<global::Editor.OverlayPanel>("hud")));
        // The plane sits in the middle of its layer. For example, layer 1 puts it 1.5 layer
        // heights above the build space's bottom.
        Assert.Equal(space.BottomLeft.Z + (layers[i] + 0.5) * layerHeight, z, 9);
        Assert.Equal(layers[i], layer);
      }
    }

    [Fact]
    public void Slicing3DShowsThePlaneUpToTheLastFrameAndNoneAbove()
    {
      studio.Run(() => studio.Panel.LoadModels(ModelTests.Cube(dir, "Part.obj", 1)));
      studio.Key(Key.F7);
      studio.Key(Key.End);
      Keys(Key.Up, 9);
      // Layer 9 is the top one of the 1 mm cube.
      var plane = studio.Run(() => studio.Field<Primitives.Shapes.Quads>("slicing3DPlane"));
      Assert.True(studio.Run(() => plane.Visible));
      // Nine Ups from End reach layer 9, whose middle is 9.5 layer heights up.
      Assert.Equal(9.5 * layerHeight, studio.Run(() => plane.Coordinates.Position.Z), 9);

      studio.Key(Key.Up);
      Assert.False(studio.Run(() => studio.Field<Primitives.Shapes.Quads>("slicing3DPlane").Visible));
    }
  }
}
