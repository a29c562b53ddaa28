// Stand-in for AForge.NET: one connected object that BlobCounter found.
using System.Drawing;

namespace AForge.Imaging
{
  public class Blob
  {
    internal Blob(int id, Rectangle rectangle, UnmanagedImage image)
    {
      ID = id;
      Rectangle = rectangle;
      Image = image;
    }

    /// <summary>
    /// The label BlobCounter gave the object, counted from 1.
    /// </summary>
    internal int ID { get; private set; }

    /// <summary>
    /// The smallest rectangle holding every pixel of the object, in the counted image.
    /// </summary>
    public Rectangle Rectangle { get; private set; }

    /// <summary>
    /// The object alone, the size of Rectangle: its pixels keep their values, all others are 0.
    /// </summary>
    public UnmanagedImage Image { get; private set; }
  }
}
