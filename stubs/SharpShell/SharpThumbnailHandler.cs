// Stand-in for SharpShell: the thumbnail handler base, driven by Explorer's stand-in host.
using System.Drawing;
using System.IO;

namespace SharpShell.SharpThumbnailHandler
{
  public abstract class SharpThumbnailHandler
  {
    public Stream SelectedItemStream { get; private set; }

    protected abstract Bitmap GetThumbnailImage(uint width);

    /// <summary>
    /// Explorer's part: the thumbnail of the file's stream, or null when the handler gives none.
    /// </summary>
    public Bitmap GetThumbnailFor(Stream stream, uint width)
    {
      SelectedItemStream = stream;
      return GetThumbnailImage(width);
    }
  }
}
