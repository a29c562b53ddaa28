using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using App.Geometry;
using tangible.Melvivio;
using Xunit;
using Settings = tangible.Melvivio.Properties.Settings;

namespace Melvivio.Tests.Studio
{
  public class ExportTests : IClassFixture<StudioRunner>, IDisposable
  {
    readonly StudioRunner studio;
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly double elevation = Settings.Default.SmartSupportElevation;

    public ExportTests(StudioRunner studio)
    {
      this.studio = studio;
      studio.Run(() => studio.Panel.ClearAllModels());
    }

    public void Dispose()
    {
      Settings.Default.SmartSupportElevation = elevation;
      Directory.Delete(dir, true);
    }

    /// <summary>
    /// A tetrahedron with its right angle at the origin: its cut at height z is a right triangle
    /// whose legs shrink with z, so every layer and both image axes differ.
    /// </summary>
    static string Corner(string dir, double size, double height)
    {
      var path = Path.Combine(dir, "Corner.obj");
      File.WriteAllText(path, string.Format(System.Globalization.CultureInfo.InvariantCulture,
        "v 0 0 0\nv {0} 0 0\nv 0 {0} 0\nv 0 0 {1}\nf 1 3 2\nf 1 4 3\nf 1 2 4\nf 2 3 4\n", size, height));
      return path;
    }

    /// <summary>
    /// What ExportSlices does once its save dialog gave a path: renders the preview on the GL
    /// thread, then runs the export job on its own thread. Returns the statuses it reported.
    /// </summary>
    List<string> Export(string path, out byte[] preview)
    {
      var panel = studio.Panel;
      var type = typeof(global::Editor.MainPanel).GetNestedType("ExportJob", BindingFlags.NonPublic);
      var job = Activator.CreateInstance(type);
      type.GetField("owner").SetValue(job, panel);
      preview = studio.Run(() =>
      {
        panel.SelectedModel = null;
        var space = studio.Field<BoundingBox>("buildSpace");
        var view = new Trajectory(
          new Vector3(space.Center.X, space.BottomLeft.Y - space.Width * 3d / 4d, space.TopRight.Z + space.Depth * 3d / 11d),
          new Vector3(space.Center.X, space.Center.Y, space.Center.Z - space.Depth / 12d),
          new Vector3(0d, 0d, 1d));
        float depth = (float)(Vector3.Subtract(space.TopRight, space.BottomLeft).Length * 3d);
        return panel.sliceSurface.RenderPreview(panel.MainCanvas, view, depth, studio.Field<List<Animation.Light>>("lights"),
          new Primitives.PrimitiveBase[] { studio.Field<Primitives.Shapes.Box>("buildSpaceBox"), studio.Field<Primitives.Shapes.Box>("buildPlatform") });
      });
      type.GetField("sliceData").SetValue(job, preview);

      var statuses = new List<string>();
      Action<string, float> progress = (status, done) => statuses.Add(status);
      panel.ProgressChanged += progress;
      var thread = new Thread(() => type.GetMethod("Run").Invoke(job, new object[] { path })) { IsBackground = true };
      thread.Start();
      Assert.True(thread.Join(300000), "The export did not end.");
      panel.ProgressChanged -= progress;
      return statuses;
    }

    /// <summary>
    /// A grey frame's values, row by row.
    /// </summary>
    static byte[] Grey(MemoryStream gif, out Size size)
    {
      using (var image = new Bitmap(gif))
      {
        size = image.Size;
        var data = image.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        var argb = new int[size.Width * size.Height];
        System.Runtime.InteropServices.Marshal.Copy(data.Scan0, argb, 0, argb.Length);
        image.UnlockBits(data);
        return argb.Select(p => (byte)(p >> 16)).ToArray();
      }
    }

    [Fact]
    public void ExportWritesTheMetadataPreviewAndOneFrameOfTheCutPerLayer()
    {
      // On the floor, so no supports are computed.
      Settings.Default.SmartSupportElevation = 0;
      const double size = 60, height = 2;
      studio.Run(() => studio.Panel.LoadModels(Corner(dir, size, height)));
      Assert.True(studio.Run(() => studio.Panel.CanExport()));
      var corner = studio.Run(() => new Vector3(studio.Panel.modelsGroup.AABB.BottomLeft));
      var space = studio.Run(() => studio.Field<BoundingBox>("buildSpace"));

      var path = Path.Combine(dir, "Corner.t3d");
      byte[] preview;
      var statuses = Export(path, out preview);
      Assert.Equal("Exported Corner.t3d", statuses.Last());

      var settings = Settings.Default;
      using (var stream = File.OpenRead(path))
      {
        var file = new MelvivioFileFormat(stream);
        Assert.Equal(preview, file.PreviewPng);
        using (var image = new Bitmap(new MemoryStream(file.PreviewPng)))
          Assert.Equal(new Size(settings.BeamerResolutionX, settings.BeamerResolutionY), image.Size);

        // 0.1 mm layers over 2 mm; 60 x 60 x 2 / 6 = 1200 mm³ of resin, rounded up to 2 ml.
        var job = file.Metadata;
        Assert.Equal(20, job.SliceCount);
        Assert.Equal(100, job.SliceHeight_In_Micrometers);
        Assert.Equal(2, job.Volume_In_Milliliter);
        Assert.Equal(JobType.Production, job.JobType);
        Assert.Equal(new[] { settings.BeamerResolutionX, settings.BeamerResolutionY, settings.BuildSpaceWidth, settings.BuildSpaceDepth },
          new[] { job.ProjectorResolution_X, job.ProjectorResolution_Y, job.ProjectionArea_MM_X, job.ProjectionArea_MM_Y });

        // Each frame is the cut at its layer's middle: row 0 at the back, column 0 on the left.
        // Pixels within 1.5 pixels of an edge may be partly covered.
        double pixel = space.Width / settings.BeamerResolutionX, slope = Math.Sqrt(2) / size;
        for (int layer = 0; layer < 20; layer++)
        {
          Assert.True(file.HasNextImage(), "Frame " + layer + " is missing.");
          Size frameSize;
          var grey = Grey(file.CurrentImage, out frameSize);
          Assert.Equal(new Size(settings.BeamerResolutionX, settings.BeamerResolutionY), frameSize);
          double left = 1 - (layer + 0.5) * 0.1 / height;
          int wrong = 0;
          for (int row = 0; row < frameSize.Height; row++)
            for (int column = 0; column < frameSize.Width; column++)
            {
              double x = space.BottomLeft.X + (column + 0.5) * pixel - corner.X, y = space.TopRight.Y - (row + 0.5) * pixel - corner.Y;
              double inside = Math.Min(Math.Min(x, y), (left - (x + y) / size) / slope);
              if (Math.Abs(inside) > 1.5 * pixel && (grey[row * frameSize.Width + column] >= 128) != (inside > 0))
                wrong++;
            }
          Assert.True(wrong == 0, "Frame " + layer + " has " + wrong + " pixels that differ from the cut.");
        }
        Assert.False(file.HasNextImage());
      }
    }

    [Fact]
    public void AnElevatedModelWithoutSupportIsNotExported()
    {
      // Loaded models are elevated and get the first support generator.
      Settings.Default.SmartSupportElevation = 1;
      studio.Run(() => studio.Panel.LoadModels(ModelTests.Cube(dir, "Part.obj", 2)));
      var model = studio.Run(() => studio.Panel.SelectedModel);
      Assert.True(studio.Run(() => studio.Panel.CanExport()));
      // The model menu's generator entry takes the generator away and computes the supports anew.
      studio.MenuItem("Model", "Support generator").DropDownItems.OfType<System.Windows.Forms.ToolStripMenuItem>().First(i => i.Text == model.Properties.SupportGenerators[0]).PerformClick();
      studio.Run(() => { });
      Assert.Empty(model.Properties.SupportGenerators);
      Assert.False(studio.Run(() => studio.Panel.CanExport()));

      // Export warns instead of asking for a file: the wheel goes to the message, not the view.
      studio.MenuItem("File", "Export...").PerformClick();
      Assert.True(studio.Run(() => studio.Field<global::Editor.OverlayPanel>("hud").HandleWheel(1)));
      Assert.Null(studio.Field<Thread>("exportThread"));
      // The message takes the next click.
      studio.Click(320, 240);
    }
  }
}
