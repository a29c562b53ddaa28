/*
 * Produces Explorer thumbnails for .t3d files by reading only the preview PNG from the stream the
 * shell provides and scaling it to the requested width without the frame style; a missing preview
 * or any error returns null.
 */
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using SharpShell.Attributes;
using SharpShell.SharpThumbnailHandler;
using tangible.Melvivio;

namespace T3DShellExtension
{
  [Guid("9651D678-2497-4D13-AA34-433F1A19235A")]
  [ComVisible(true)]
  [COMServerAssociation(AssociationType.FileExtension, ".t3d")]
  public class T3DThumbnailHandler : SharpThumbnailHandler
  {
    protected override Bitmap GetThumbnailImage(uint width)
    {
      Bitmap bmp = null;
      try
      {
        var pngBytes = GetPngBytes(SelectedItemStream);

        if (pngBytes != null)
          using (var iStream = new MemoryStream(pngBytes))
          using (var image = Image.FromStream(iStream))
            bmp = ImageResizeHelper.GetResizedImage(image, (int)width, false);
      }
      catch { }
      return bmp;
    }

    private byte[] GetPngBytes(Stream streamInput)
    {
      // True stops parsing after the preview, so the stream is read only as far as the PNG.
      var fileFormat = new MelvivioFileFormat(streamInput, true);

      return fileFormat.PreviewPng;
    }
  }
}
