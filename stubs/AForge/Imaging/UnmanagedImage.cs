// Stand-in for AForge.NET: an 8 bit grey image held in unmanaged memory, one byte a pixel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace AForge.Imaging
{
  public unsafe class UnmanagedImage : IDisposable
  {
    private IntPtr imageData;
    private int width;
    private int height;

    private UnmanagedImage(int width, int height)
    {
      this.width = width;
      this.height = height;
      imageData = Marshal.AllocHGlobal(System.Math.Max(1, width * height));
    }

    ~UnmanagedImage()
    {
      Free();
    }

    public int Width
    {
      get { return width; }
    }

    public int Height
    {
      get { return height; }
    }

    internal byte* Pixels
    {
      get { return (byte*)imageData; }
    }

    /// <summary>
    /// A new image with every pixel 0.
    /// </summary>
    public static UnmanagedImage Create(int width, int height)
    {
      UnmanagedImage image = new UnmanagedImage(width, height);
      byte* p = image.Pixels;

      for (int i = 0, n = width * height; i < n; i++)
      {
        p[i] = 0;
      }
      return image;
    }

    public UnmanagedImage Clone()
    {
      UnmanagedImage image = new UnmanagedImage(width, height);
      byte* source = Pixels;
      byte* target = image.Pixels;

      for (int i = 0, n = width * height; i < n; i++)
      {
        target[i] = source[i];
      }
      return image;
    }

    /// <summary>
    /// The grey value as a colour whose R, G and B are all that value.
    /// </summary>
    public Color GetPixel(int x, int y)
    {
      byte value = Pixels[y * width + x];
      return Color.FromArgb(255, value, value, value);
    }

    public Color GetPixel(IntPoint point)
    {
      return GetPixel(point.X, point.Y);
    }

    public void SetPixel(int x, int y, byte value)
    {
      Pixels[y * width + x] = value;
    }

    /// <summary>
    /// Every pixel that is not 0, row by row from the top.
    /// </summary>
    public List<IntPoint> CollectActivePixels()
    {
      List<IntPoint> points = new List<IntPoint>();
      byte* p = Pixels;

      for (int y = 0; y < height; y++)
      {
        for (int x = 0; x < width; x++, p++)
        {
          if (*p != 0)
          {
            points.Add(new IntPoint(x, y));
          }
        }
      }
      return points;
    }

    public void Dispose()
    {
      Free();
      GC.SuppressFinalize(this);
    }

    private void Free()
    {
      if (imageData != IntPtr.Zero)
      {
        Marshal.FreeHGlobal(imageData);
        imageData = IntPtr.Zero;
      }
    }
  }
}
