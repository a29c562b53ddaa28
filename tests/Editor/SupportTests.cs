/*
 * Checks supports computed by the running editor through the shared StudioRunner fixture. It
 * covers where automatic supports land under an elevated model, that a model on the floor gets
 * none, the size of a base plate, that a manual support survives a change of models, and what
 * removing a model or clearing all leaves. The constructor raises the elevation to 2, sets the
 * first slice height to 0.5 and empties the models and the support index, and Dispose restores
 * both settings. Supports reads the index, Where maps a support's slice pixel to build space, and
 * Within tests a point against a rectangle with a margin.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using App.Geometry;
using OpenTK.Input;
using Segmentation;
using Xunit;
using Settings = tangible.Melvivio.Properties.Settings;

namespace Melvivio.Tests.Studio
{
  public class SupportTests : IClassFixture<StudioRunner>, IDisposable
  {
    readonly StudioRunner studio;
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly double elevation = Settings.Default.SmartSupportElevation;
    /// <summary>
    /// Both settings are global, so their values are kept for Dispose to put back.
    /// </summary>
    readonly string layerHeight = Settings.Default.SupportedSliceHeights[0];
    readonly BoundingBox space;

    public SupportTests(StudioRunner studio)
    {
      this.studio = studio;
      // Few, thick layers keep the support computation short.
      Settings.Default.SmartSupportElevation = 2;
      Settings.Default.SupportedSliceHeights[0] = "0.5";
      studio.Run(() =>
      {
        studio.Panel.Slicing = false;
        studio.Panel.ClearAllModels();
        // The support index is emptied along with the models, so supports from an earlier test on
        // the shared studio are not counted.
        studio.Field<ElementIndex>("supportIndex").Clear(true);
      });
      space = studio.Run(() => studio.Field<BoundingBox>("buildSpace"));
    }

    public void Dispose()
    {
      Settings.Default.SmartSupportElevation = elevation;
      Settings.Default.SupportedSliceHeights[0] = layerHeight;
      Directory.Delete(dir, true);
    }

    /// <summary>
    /// An OBJ file of closed boxes, each given as x0, y0, z0, x1, y1, z1.
    /// </summary>
    string Boxes(string name, params double[][] boxes)
    {
      var lines = new System.Collections.Generic.List<string>();
      for (int b = 0; b < boxes.Length; b++)
      {
        for (int i = 0; i < 8; i++)
          lines.Add(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}", boxes[b][(i & 1) * 3], boxes[b][1 + (i >> 1 & 1) * 3], boxes[b][2 + (i >> 2) * 3]));
        foreach (var face in new[] { "1 3 4 2", "5 6 8 7", "1 2 6 5", "3 7 8 4", "1 5 7 3", "2 4 8 6" })
          lines.Add("f " + string.Join(" ", face.Split(' ').Select(v => int.Parse(v) + b * 8)));
      }
      var path = Path.Combine(dir, name);
      File.WriteAllLines(path, lines);
      return path;
    }

    /// <summary>
    /// A 4 x 4 x 2 mm foot under a 9 x 9 x 1 mm top that juts out towards +X and +Y.
    /// </summary>
    string Ledge()
    {
      // The foot spans 0 to 4 in x and y and 0 to 2 in z, and the top spans 0 to 9 in x and y and
      // 2 to 3 in z.
      return Boxes("Ledge.obj", new double[] { 0, 0, 0, 4, 4, 2 }, new double[] { 0, 0, 2, 9, 9, 3 });
    }

    SliceParameters[] Supports()
    {
      return studio.Run(() => studio.Field<ElementIndex>("supportIndex").GetAllEntries().ToArray());
    }

    /// <summary>
    /// The build-space point below a support's slice pixel; slice row 0 is the back.
    /// </summary>
    Vector3 Where(SliceParameters support)
    {
      // Returns the pixel's centre in millimetres, measured from zero. y is flipped because row 0
      // is the back, and z is always 0.
      return new Vector3((support.Pic_X + 0.5) * space.Width / global::Encoding.ModelDefaults.SliceWidth, space.Height - (support.Pic_Y + 0.5) * space.Height / global::Encoding.ModelDefaults.SliceHeight, 0);
    }

    static bool Within(Vector3 point, double x0, double y0, double x1, double y1, double margin)
    {
      // The comparisons are strict. A negative margin shrinks the rectangle, so a point must lie
      // at least that far inside it.
      return point.X > x0 - margin && point.X < x1 + margin && point.Y > y0 - margin && point.Y < y1 + margin;
    }

    void ClickModelMenu(string item)
    {
      studio.MenuItem("Model", item).PerformClick();
      // The click runs on the test thread, and the frame wait lets the change reach the panel
      // before anything is checked.
      studio.NextFrame();
    }

    [Fact]
    public void AnElevatedModelGetsSupportsUnderItsFootAndItsLedgeAndNowhereElse()
    {
      studio.Run(() => studio.Panel.LoadModels(Ledge()));
      var model = studio.Run(() => studio.Panel.modelsGroup.AABB);
      // With the elevation set to 2, the model's bottom is lifted to z 2.
      double bottom = model.BottomLeft.Z, layer = global::Encoding.ModelDefaults.LayerHeight;
      // Pixels at the edges count when most of them is covered.
      double pixel = space.Width / global::Encoding.ModelDefaults.SliceWidth;
      var supports = Supports();
      // Foot supports end within one layer above the model's bottom, and ledge supports within one
      // layer above the underside of the top, 2 mm higher.
      var foot = supports.Where(s => s.HighZ > bottom && s.HighZ <= bottom + layer).ToArray();
      var ledge = supports.Where(s => s.HighZ > bottom + 2 && s.HighZ <= bottom + 2 + layer).ToArray();
      Assert.Equal(2, bottom);
      Assert.NotEmpty(foot);
      Assert.NotEmpty(ledge);
      // The two groups add up to every support, so no support ends at any other height.
      Assert.Equal(supports.Length, foot.Length + ledge.Length);
      Assert.All(supports, s => Assert.Equal(0, s.LowZ));
      Assert.All(foot, s => Assert.True(Within(Where(s), model.BottomLeft.X, model.BottomLeft.Y, model.BottomLeft.X + 4, model.BottomLeft.Y + 4, pixel)));
      // The foot holds the top above it; only the part that juts out is held by supports.
      Assert.All(ledge, s => Assert.True(Within(Where(s), model.BottomLeft.X, model.BottomLeft.Y, model.TopRight.X, model.TopRight.Y, pixel)
        && !Within(Where(s), model.BottomLeft.X, model.BottomLeft.Y, model.BottomLeft.X + 4, model.BottomLeft.Y + 4, -pixel)));
    }

    [Fact]
    public void AModelOnTheFloorGetsNoSupports()
    {
      studio.Run(() => studio.Panel.LoadModels(Ledge()));
      // After the Elevated item is clicked, the model is expected to stand at z 0 with no supports
      // computed or drawn.
      ClickModelMenu("Elevated");
      Assert.Equal(0, studio.Run(() => studio.Panel.modelsGroup.AABB.BottomLeft.Z));
      Assert.Empty(Supports());
      Assert.Empty(studio.Run(() => studio.Field<Animation.NodeGroup>("supportGroup").ToArray()));
    }

    [Fact]
    public void ABasePlateCoversTheFootprintAndTheMargin()
    {
      studio.Run(() => studio.Panel.LoadModels(Ledge()));
      ClickModelMenu("Base plate");
      var model = studio.Run(() => studio.Panel.modelsGroup.AABB);
      var plate = studio.Run(() => studio.Field<Animation.NodeGroup>("supportGroup").OfType<Primitives.Shapes.Box>().Single().GetBounds());
      // The margin is the larger of the two settings in slice pixels, converted to millimetres.
      // For example, a 100 mm wide space over 1000 pixels with a larger value of 5 gives 0.5 mm.
      double margin = (double)Settings.Default.BuildSpaceWidth / global::Encoding.ModelDefaults.SliceWidth * Math.Max(Settings.Default.SupportLineExtend, Settings.Default.SupportBaseWidth / 2);
      Assert.Equal(model.BottomLeft.X - margin, plate.BottomLeft.X, 3);
      Assert.Equal(model.BottomLeft.Y - margin, plate.BottomLeft.Y, 3);
      Assert.Equal(model.TopRight.X + margin, plate.TopRight.X, 3);
      Assert.Equal(model.TopRight.Y + margin, plate.TopRight.Y, 3);
    }

    [Fact]
    public void AManualSupportOutlivesAChangeOfTheModelsAndTheAutomaticOnesDoNot()
    {
      studio.Run(() => studio.Panel.LoadModels(Ledge()));
      studio.Key(Key.F6);
      // Slicing is switched on, and a frame is drawn so the slice view has a size to click in.
      studio.NextFrame();
      // A slice pixel left of and behind the model, clear of the toolbar.
      var view = studio.Run(() => studio.Field<Input3.ImagePanel>("sliceView").RenderSize);
      // Slice column 450 and row 300 are mapped into the view. Click takes GL pixels measured from
      // the bottom, while slice rows count from the top, so the row offset is taken off the view's
      // top edge.
      studio.Click(view.X + 450 * view.Width / global::Encoding.ModelDefaults.SliceWidth, view.Y + view.Height - 300 * view.Height / global::Encoding.ModelDefaults.SliceHeight);
      var manual = Supports().Single(s => s.IsManual);
      Assert.Equal(new[] { 450, 300 }, new[] { manual.Pic_X, manual.Pic_Y });

      // A block that fills the space below the ledge.
      studio.Run(() => studio.Panel.LoadModels(Boxes("Block.obj", new double[] { 0, 0, 0, 9, 9, 2 })));
      var supports = Supports();
      // After the loaded block makes the supports be computed again, the manual support is still
      // in the index.
      Assert.Contains(manual, supports);
      Assert.Contains(supports, s => !s.IsManual);
      double bottom = studio.Run(() => studio.Panel.modelsGroup.AABB.BottomLeft.Z);
      // With the block filling the space under the ledge, the automatic supports end only within
      // one layer above the models' bottom.
      Assert.All(supports.Where(s => !s.IsManual), s => Assert.True(s.HighZ <= bottom + global::Encoding.ModelDefaults.LayerHeight));
    }

    [Fact]
    public void RemovingAModelOrClearingAllLeavesTheRemainingSupportsDrawnAndNothingSelected()
    {
      studio.Run(() => studio.Panel.LoadModels(Ledge()));
      studio.Run(() => studio.Panel.LoadModels(Boxes("Slab.obj", new double[] { 0, 0, 0, 20, 20, 1 })));
      // Both are centred. The slab, wider than the ledge and selected as the last one loaded,
      // goes; the lines drawn are the ledge's alone.
      studio.Key(Key.ControlLeft, Key.Delete);
      var ledge = studio.Run(() => studio.Panel.modelsGroup.AABB);
      var lines = studio.Run(() => studio.Field<Animation.NodeGroup>("supportGroup").OfType<Primitives.Shapes.Lines>().Single().GetBounds());
      double pixel = space.Width / global::Encoding.ModelDefaults.SliceWidth;
      // Both corners of the remaining support lines fall within the ledge's outline, give or take
      // one slice pixel.
      Assert.True(Within(lines.BottomLeft, ledge.BottomLeft.X, ledge.BottomLeft.Y, ledge.TopRight.X, ledge.TopRight.Y, pixel));
      Assert.True(Within(lines.TopRight, ledge.BottomLeft.X, ledge.BottomLeft.Y, ledge.TopRight.X, ledge.TopRight.Y, pixel));

      studio.MenuItem("Models", "Clear all models").PerformClick();
      studio.NextFrame();
      Assert.Empty(studio.Run(() => studio.Field<Animation.NodeGroup>("supportGroup").ToArray()));
      Assert.Null(studio.Run(() => studio.Panel.SelectedModel));
      // With nothing selected, the Model menu is disabled.
      Assert.False(studio.Window.MainMenuStrip.Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == "Model").Enabled);
      // Ctrl+D with nothing selected adds no model.
      studio.Key(Key.ControlLeft, Key.D);
      Assert.Empty(studio.Run(() => studio.Panel.modelsGroup.ToArray()));
    }
  }
}
