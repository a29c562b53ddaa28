/*
 * Exercises the shell handlers on .t3d files written to a per-test temporary folder. Thumbnail and
 * icon are drawn from the white PNG preview, with a null or fallback result for broken input. The
 * context menu appears only when every selected path ends in .t3d, in any letter case. The
 * property sheet opens only for a single .t3d file and shows its metadata and frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using T3DShellExtension;
using Xunit;

namespace Melvivio.Tests.ShellExtension
{
  public class ShellHandlerTests : IDisposable
  {
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    static readonly bool[] White = Enumerable.Repeat(true, 12).ToArray(), Black = new bool[12];

    public void Dispose()
    {
      Directory.Delete(dir, true);
    }

    /// <summary>
    /// Writes a valid three-frame job with a 40 by 20 white preview; the name parameter lets a test
    /// write a second file beside it.
    /// </summary>
    string ValidFile(string name = "job.t3d")
    {
      return T3dBuilder.Write(dir, name, T3dBuilder.File(T3dBuilder.Png(40, 20), T3dBuilder.Job(3), T3dBuilder.Gif(White, Black, White)));
    }

    [Fact]
    public void ThumbnailComesFromThePreviewAndNoneForABrokenFile()
    {
      using (var stream = File.OpenRead(ValidFile()))
      using (var thumbnail = new T3DThumbnailHandler().GetThumbnailFor(stream, 64))
      {
        // A 40 by 20 preview asked for at size 64 comes back 64 wide, and the white preview gives
        // red 255 at (10, 10).
        Assert.Equal(64, thumbnail.Width);
        Assert.Equal(255, thumbnail.GetPixel(10, 10).R);
      }
      // Five bytes that are not a job give a null thumbnail instead of an exception.
      using (var broken = new MemoryStream(new byte[] { 1, 2, 3, 4, 5 }))
        Assert.Null(new T3DThumbnailHandler().GetThumbnailFor(broken, 64));
    }

    [Fact]
    public void IconComesFromThePreviewAndFallsBackForABrokenFile()
    {
      using (var icon = new T3DIconHandler().GetIconFor(ValidFile(), false, 32))
      using (var bitmap = icon.ToBitmap())
        Assert.Equal(255, bitmap.GetPixel(10, 8).G);
      // Four bytes, fewer than the six-byte magic alone, so the handler has to fall back.
      var broken = T3dBuilder.Write(dir, "broken.t3d", new byte[] { 84, 51, 68, 9 });
      using (var icon = new T3DIconHandler().GetIconFor(broken, false, 32))
      using (var bitmap = icon.ToBitmap())
      {
        // The fallback icon still has the requested size and is transparent at the sampled pixel.
        Assert.Equal(32, bitmap.Width);
        Assert.Equal(0, bitmap.GetPixel(10, 8).A);
      }
    }

    [Fact]
    public void MenuShowsOnlyWhenEverySelectedFileIsT3d()
    {
      // The extension check ignores case, so B.T3D counts as a .t3d file.
      var menu = new T3DContextMenuHandler().QueryContextMenu(new[] { "a.t3d", "B.T3D" });
      Assert.Equal("Send to Melvivio...", menu.Items[0].Text);
      Assert.Null(new T3DContextMenuHandler().QueryContextMenu(new[] { "a.t3d", "b.gif" }));
    }

    [Fact]
    public void SheetShowsForOneT3dFileWithItsMetadataAndFrames()
    {
      var file = ValidFile();
      // Two files, or a single file with another extension, give no pages.
      Assert.Empty(new T3DPropertySheet().OpenSheet(new[] { file, ValidFile("other.t3d") }));
      Assert.Empty(new T3DPropertySheet().OpenSheet(new[] { Path.ChangeExtension(file, ".gif") }));

      var sheet = new T3DPropertySheet();
      var page = sheet.OpenSheet(new[] { file }).Single();
      // Flattens the page's controls one level deep, keeping both containers and their children,
      // to find the grid, slider and picture.
      var controls = page.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Concat(new[] { c })).ToList();
      var metadata = (tangible.Melvivio.JobDescription)controls.OfType<PropertyGrid>().Single().SelectedObject;
      Assert.Equal(3, metadata.SliceCount);
      Assert.Equal(1920, metadata.ProjectorResolution_X);
      // Three frames give a slider running from 0 to 2.
      Assert.Equal(2, controls.OfType<TrackBar>().Single().Maximum);
      // The picture shows a GIF frame, whose width is T3dBuilder.Width, not the 40-pixel preview.
      Assert.Equal(T3dBuilder.Width, controls.OfType<PictureBox>().Single().Image.Width);
      sheet.CloseSheet(DialogResult.OK);
    }
  }
}
