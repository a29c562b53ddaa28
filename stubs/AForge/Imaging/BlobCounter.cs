// Stand-in for AForge.NET: finds the connected objects (blobs) of an image's non-zero pixels.
using System.Collections.Generic;
using System.Drawing;

namespace AForge.Imaging
{
  /// <summary>
  /// Pixels belong to one object when they touch by a side or a corner.
  /// </summary>
  public unsafe class BlobCounter
  {
    private int imageWidth;
    private int imageHeight;
    private int[] objectLabels;
    private Rectangle[] rectangles;

    /// <summary>
    /// Labels the objects of the image; GetObjects and GetBlobsEdgePoints then read the labels.
    /// </summary>
    public void ProcessImage(UnmanagedImage image)
    {
      imageWidth = image.Width;
      imageHeight = image.Height;
      objectLabels = new int[imageWidth * imageHeight];

      // First pass: provisional labels from the already labelled neighbours (left, upper left,
      // up, upper right), with equivalences kept in a union-find table.
      List<int> parent = new List<int>();
      parent.Add(0);
      byte* p = image.Pixels;

      for (int y = 0; y < imageHeight; y++)
      {
        for (int x = 0; x < imageWidth; x++)
        {
          int i = y * imageWidth + x;
          if (p[i] == 0)
          {
            continue;
          }

          int label = 0;
          if (x > 0)
          {
            label = Join(parent, label, objectLabels[i - 1]);
          }
          if (y > 0)
          {
            int above = i - imageWidth;
            if (x > 0)
            {
              label = Join(parent, label, objectLabels[above - 1]);
            }
            label = Join(parent, label, objectLabels[above]);
            if (x < imageWidth - 1)
            {
              label = Join(parent, label, objectLabels[above + 1]);
            }
          }
          if (label == 0)
          {
            label = parent.Count;
            parent.Add(label);
          }
          objectLabels[i] = label;
        }
      }

      // Second pass: final labels numbered 1.. in the order objects are first met, and the
      // rectangles around them.
      int[] final = new int[parent.Count];
      List<Rectangle> bounds = new List<Rectangle>();

      for (int y = 0; y < imageHeight; y++)
      {
        for (int x = 0; x < imageWidth; x++)
        {
          int i = y * imageWidth + x;
          if (objectLabels[i] == 0)
          {
            continue;
          }

          int root = Find(parent, objectLabels[i]);
          if (final[root] == 0)
          {
            bounds.Add(new Rectangle(x, y, 1, 1));
            final[root] = bounds.Count;
          }

          int label = final[root];
          objectLabels[i] = label;

          Rectangle r = bounds[label - 1];
          if (x < r.Left || x >= r.Right || y >= r.Bottom)
          {
            bounds[label - 1] = Rectangle.FromLTRB(System.Math.Min(r.Left, x), r.Top, System.Math.Max(r.Right, x + 1), System.Math.Max(r.Bottom, y + 1));
          }
        }
      }
      rectangles = bounds.ToArray();
    }

    /// <summary>
    /// One blob per object of the processed image, in label order. Each blob's image is cut from
    /// the given image (the one that was processed) and holds only that object's pixels.
    /// </summary>
    public Blob[] GetObjects(UnmanagedImage image)
    {
      Blob[] blobs = new Blob[rectangles.Length];
      byte* source = image.Pixels;

      for (int n = 0; n < rectangles.Length; n++)
      {
        Rectangle r = rectangles[n];
        UnmanagedImage blobImage = UnmanagedImage.Create(r.Width, r.Height);
        byte* target = blobImage.Pixels;

        for (int y = 0; y < r.Height; y++)
        {
          for (int x = 0; x < r.Width; x++)
          {
            int i = (r.Top + y) * imageWidth + r.Left + x;
            if (objectLabels[i] == n + 1)
            {
              target[y * r.Width + x] = source[i];
            }
          }
        }
        blobs[n] = new Blob(n + 1, r, blobImage);
      }
      return blobs;
    }

    /// <summary>
    /// The blob's pixels that have a side on something else (another object, the background or
    /// the image border), in image coordinates, row by row from the top.
    /// </summary>
    public List<IntPoint> GetBlobsEdgePoints(Blob blob)
    {
      List<IntPoint> points = new List<IntPoint>();
      Rectangle r = blob.Rectangle;

      for (int y = r.Top; y < r.Bottom; y++)
      {
        for (int x = r.Left; x < r.Right; x++)
        {
          int i = y * imageWidth + x;
          if (objectLabels[i] != blob.ID)
          {
            continue;
          }

          if (x == 0 || objectLabels[i - 1] != blob.ID ||
            x == imageWidth - 1 || objectLabels[i + 1] != blob.ID ||
            y == 0 || objectLabels[i - imageWidth] != blob.ID ||
            y == imageHeight - 1 || objectLabels[i + imageWidth] != blob.ID)
          {
            points.Add(new IntPoint(x, y));
          }
        }
      }
      return points;
    }

    private static int Join(List<int> parent, int label, int neighbour)
    {
      if (neighbour == 0)
      {
        return label;
      }
      if (label == 0)
      {
        return Find(parent, neighbour);
      }

      int a = Find(parent, label);
      int b = Find(parent, neighbour);
      if (a != b)
      {
        if (a < b)
        {
          parent[b] = a;
        }
        else
        {
          parent[a] = b;
          a = b;
        }
      }
      return a;
    }

    private static int Find(List<int> parent, int label)
    {
      while (parent[label] != label)
      {
        parent[label] = parent[parent[label]];
        label = parent[label];
      }
      return label;
    }
  }
}
