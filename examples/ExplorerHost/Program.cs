/*
 * A console host that drives the shell extension's handlers the way Explorer would. It builds the
 * context menu for all the files, then saves the first file's icon and thumbnail as PNGs. It opens
 * the property sheet and prints each page's metadata, slider range and first frame. With --send it
 * clicks the first menu item. It returns 1 when no file is given.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using T3DShellExtension;

namespace ExplorerHost
{
  /// <summary>
  /// Does Explorer's part for the shell extension: usage ExplorerHost [--send] file.t3d [file.t3d ...]
  /// </summary>
  static class Program
  {
    [STAThread]
    static int Main(string[] args)
    {
      var send = args.Contains("--send");
      // --send may appear anywhere; every other argument is taken as a file.
      var files = args.Where(a => a != "--send").ToArray();
      if (files.Length == 0)
      {
        Console.WriteLine("usage: ExplorerHost [--send] file.t3d [file.t3d ...]");
        return 1;
      }

      var menu = new T3DContextMenuHandler().QueryContextMenu(files);
      Console.WriteLine("Context menu: " + (menu == null ? "not shown" :
        string.Join(", ", menu.Items.Cast<ToolStripItem>().Select(i => i.Text))));

      var first = files[0];
      using (var icon = new T3DIconHandler().GetIconFor(first, false, 48))
      using (var bitmap = icon.ToBitmap())
        bitmap.Save("icon.png", ImageFormat.Png);
      Console.WriteLine("Icon: icon.png");

      using (var stream = File.OpenRead(first))
      using (var thumbnail = new T3DThumbnailHandler().GetThumbnailFor(stream, 256))
      {
        if (thumbnail == null)
          Console.WriteLine("Thumbnail: none");
        else
        {
          thumbnail.Save("thumbnail.png", ImageFormat.Png);
          Console.WriteLine("Thumbnail: thumbnail.png");
        }
      }

      var sheet = new T3DPropertySheet();
      var pages = sheet.OpenSheet(new[] { first });
      Console.WriteLine("Property pages: " + pages.Count);
      foreach (var page in pages)
      {
        Console.WriteLine("Page: " + page.PageTitle);
        var controls = AllControls(page).ToList();
        // Each page must hold exactly one PropertyGrid, one TrackBar and one PictureBox, or Single
        // throws.
        var metadata = controls.OfType<PropertyGrid>().Single().SelectedObject;
        if (metadata != null)
          foreach (var property in metadata.GetType().GetProperties())
            Console.WriteLine("  " + property.Name + " = " + property.GetValue(metadata, null));
        var slider = controls.OfType<TrackBar>().Single();
        Console.WriteLine("  Slider: " + slider.Minimum + " to " + slider.Maximum);
        var picture = controls.OfType<PictureBox>().Single();
        if (picture.Image != null)
        {
          picture.Image.Save("frame0.png", ImageFormat.Png);
          Console.WriteLine("  First frame: frame0.png");
        }
      }
      sheet.CloseSheet(DialogResult.OK);

      // The first menu item is clicked only when --send was given and the handler returned a menu.
      if (send && menu != null)
        menu.Items[0].PerformClick();
      return 0;
    }

    /// <summary>
    /// Walks the control tree depth-first, each control before its children, so that controls
    /// nested inside containers on a page are found.
    /// </summary>
    static IEnumerable<Control> AllControls(Control parent)
    {
      foreach (Control child in parent.Controls)
      {
        yield return child;
        foreach (var grandChild in AllControls(child))
          yield return grandChild;
      }
    }
  }
}
