/*
 * Supplies Explorer icons for .t3d files from the preview PNG embedded in the file, scaled and
 * given the red-frame style. If there is no preview or any step throws, the built-in resource icon
 * at the requested size is returned instead.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using SharpShell.Attributes;
using SharpShell.SharpIconHandler;
using tangible.Melvivio;

namespace T3DShellExtension
{
  [ComVisible(true)]
  [COMServerAssociation(AssociationType.ClassOfExtension, ".t3d")]
  [Guid("DBD107E7-2A63-4B6F-9C13-3EB2E24CC512")]
  public class T3DIconHandler : SharpIconHandler
  {
    protected override Icon GetIcon(bool smallIcon, uint iconSize)
    {
      Icon ico = null;
      try
      {
        var pngBytes = GetPngBytes(SelectedItemPath);

        // A null preview skips to the resource icon; an empty one makes Image.FromStream throw,
        // which also ends there.
        if (pngBytes != null)
          using (var iStream = new MemoryStream(pngBytes))
          using (var image = Image.FromStream(iStream))
          {
            var bmp = ImageResizeHelper.GetResizedImage(image, (int)iconSize, true);

            // The icon wraps a separate HICON created from the bitmap, so disposing the bitmap
            // right after leaves the icon usable.
            ico = Icon.FromHandle(bmp.GetHicon());
            bmp.Dispose();
            return ico;
          }
      }
      catch { }

      return GetIconSpecificSize(Properties.Resources.Melvivio, new Size((int)iconSize, (int)iconSize));
    }

    private byte[] GetPngBytes(string file)
    {
      // FileShare.ReadWrite allows reading while another program has the file open for writing;
      // true makes parsing stop after the preview, so metadata and frames are not read.
      using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        var fileFormat = new MelvivioFileFormat(fs, true);

        return fileFormat.PreviewPng;
      }
    }
  }
}
