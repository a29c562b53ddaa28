/*
 * Builds .t3d test content in memory: a fixed job description, a white PNG and a hand-assembled
 * GIF89a. File joins them with MelvivioFileFormat.Write, so the bytes match what the product
 * writes. Write stores the bytes in a folder and returns the path.
 */
using System.Collections.Generic;
using System.IO;
using tangible.Melvivio;

namespace Melvivio.Tests.ShellExtension
{
  /// <summary>
  /// Makes .t3d input for the tests: a small black and white animated GIF, one frame per entry.
  /// </summary>
  static class T3dBuilder
  {
    public const int Width = 4, Height = 3;

    /// <summary>
    /// Every value except the slice count is fixed; the tests rely on ProjectorResolution_X 1920
    /// and JobType.DisplayOnly.
    /// </summary>
    public static JobDescription Job(int sliceCount)
    {
      return new JobDescription { ProjectorResolution_X = 1920, ProjectorResolution_Y = 1080, SliceCount = sliceCount, SliceHeight_In_Micrometers = 50, JobType = JobType.DisplayOnly, Volume_In_Milliliter = 7 };
    }

    // Each frame lists which pixels are white, row by row.
    public static byte[] Gif(params bool[][] frames)
    {
      var gif = new MemoryStream();
      var w = new BinaryWriter(gif);
      w.Write("GIF89a".ToCharArray());
      w.Write((ushort)Width); w.Write((ushort)Height);
      // Packed field 0xF7 declares a 256-entry global colour table with 8-bit colour resolution,
      // followed by background index 0 and aspect ratio 0.
      w.Write((byte)0xF7); w.Write((byte)0); w.Write((byte)0);
      // Entry 1 is white and all others black, so code 1 paints white and code 0 paints black.
      for (var i = 0; i < 256; i++)
        w.Write(new[] { (byte)(i == 1 ? 255 : 0), (byte)(i == 1 ? 255 : 0), (byte)(i == 1 ? 255 : 0) });
      // NETSCAPE2.0 application extension with loop count 0, so viewers repeat the animation.
      w.Write(new byte[] { 0x21, 0xFF, 11 }); w.Write("NETSCAPE2.0".ToCharArray()); w.Write(new byte[] { 3, 1, 0, 0, 0 });
      foreach (var frame in frames)
      {
        // Graphic control extension giving each frame a delay of 10 hundredths of a second.
        w.Write(new byte[] { 0x21, 0xF9, 4, 0, 10, 0, 0, 0 });
        // Image descriptor covering the whole 4 by 3 canvas with no local colour table.
        w.Write((byte)0x2C); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)Width); w.Write((ushort)Height); w.Write((byte)0);
        // An LZW minimum code size of 8 makes clear 256 and end 257, with codes starting 9 bits
        // wide.
        w.Write((byte)8);
        // 9-bit codes: clear, one literal per pixel, end; few enough that the code size never grows.
        var codes = new List<int> { 256 };
        foreach (var white in frame) codes.Add(white ? 1 : 0);
        codes.Add(257);
        var data = new List<byte>();
        int acc = 0, bits = 0;
        foreach (var code in codes)
        {
          // Codes are packed least significant bit first; for 12 pixels, 14 codes of 9 bits give
          // 126 bits, which is 15 full bytes with 6 bits left over for a 16th.
          acc |= code << bits; bits += 9;
          while (bits >= 8) { data.Add((byte)acc); acc >>= 8; bits -= 8; }
        }
        if (bits > 0) data.Add((byte)acc);
        // All data goes in one sub-block, whose length must fit in the single count byte; the 0
        // after it ends the image data.
        w.Write((byte)data.Count); w.Write(data.ToArray()); w.Write((byte)0);
      }
      // GIF trailer byte.
      w.Write((byte)0x3B);
      return gif.ToArray();
    }

    public static byte[] File(byte[] previewPng, JobDescription job, byte[] gif)
    {
      var format = new MelvivioFileFormat { PreviewPng = previewPng, Metadata = job, AnimatedGif = new MemoryStream(gif) };
      var file = new MemoryStream();
      format.Write(file);
      return file.ToArray();
    }

    /// <summary>
    /// An opaque white PNG of the given size; the tests look for its white pixels in thumbnails and
    /// icons.
    /// </summary>
    public static byte[] Png(int width, int height)
    {
      using (var bitmap = new System.Drawing.Bitmap(width, height))
      using (var png = new MemoryStream())
      {
        using (var g = System.Drawing.Graphics.FromImage(bitmap))
          g.Clear(System.Drawing.Color.White);
        bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
        return png.ToArray();
      }
    }

    public static string Write(string directory, string name, byte[] bytes)
    {
      var path = Path.Combine(directory, name);
      System.IO.File.WriteAllBytes(path, bytes);
      return path;
    }
  }
}
