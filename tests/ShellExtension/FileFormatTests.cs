/*
 * Checks reading and writing of the .t3d container: preview, metadata and GIF frames survive a
 * round trip, and bad headers and lengths are refused with specific messages. It also covers the
 * older preview-less layout, which is read and rewritten in the current form. Finally it checks
 * that random frame access leaves the sequential reader where it was.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using tangible.Melvivio;
using Xunit;

namespace Melvivio.Tests.ShellExtension
{
  public class FileFormatTests
  {
    /// <summary>
    /// Twelve entries match the 4 by 3 frame T3dBuilder writes; White lights every pixel, Black
    /// none.
    /// </summary>
    static readonly bool[] White = Enumerable.Repeat(true, 12).ToArray(), Black = new bool[12];

    /// <summary>
    /// Decodes one frame stream as a bitmap and samples pixel (1, 1), which is enough to tell an
    /// all-white frame from an all-black one.
    /// </summary>
    static Color Pixel(MemoryStream frame)
    {
      using (var image = new Bitmap(frame))
        return image.GetPixel(1, 1);
    }

    [Fact]
    public void WriteThenReadGivesTheSamePreviewMetadataAndFrames()
    {
      var png = T3dBuilder.Png(8, 8);
      var read = new MelvivioFileFormat(new MemoryStream(T3dBuilder.File(png, T3dBuilder.Job(2), T3dBuilder.Gif(White, Black))));
      Assert.Equal(png, read.PreviewPng);
      Assert.Equal(2, read.Metadata.SliceCount);
      Assert.Equal(JobType.DisplayOnly, read.Metadata.JobType);
      // HasNextImage advances to the next frame and exposes it as CurrentImage; after the second
      // of two frames it returns false.
      Assert.True(read.HasNextImage());
      Assert.Equal(255, Pixel(read.CurrentImage).R);
      Assert.True(read.HasNextImage());
      Assert.Equal(0, Pixel(read.CurrentImage).R);
      Assert.False(read.HasNextImage());

      // A file read from a stream writes back byte for byte, also after its frames were read.
      var bytes = T3dBuilder.File(png, T3dBuilder.Job(2), T3dBuilder.Gif(White, Black));
      var copy = new MemoryStream();
      new MelvivioFileFormat(new MemoryStream(bytes)).Write(copy);
      Assert.Equal(bytes, copy.ToArray());
      var viewed = new MelvivioFileFormat(new MemoryStream(bytes));
      Assert.True(viewed.HasNextImage());
      copy = new MemoryStream();
      viewed.Write(copy);
      Assert.Equal(bytes, copy.ToArray());
    }

    [Fact]
    public void BadHeadersAndLengthsAreRefused()
    {
      var bytes = T3dBuilder.File(T3dBuilder.Png(8, 8), T3dBuilder.Job(1), T3dBuilder.Gif(White));
      // Returns the message of the plain Exception the constructor throws for the given bytes.
      Func<byte[], string> error = b => Assert.Throws<Exception>(() => new MelvivioFileFormat(new MemoryStream(b))).Message;

      // The offsets below rely on this layout: six magic bytes, a version byte at offset 6, a
      // four-byte preview length at offset 7, the PNG, then the metadata length at 11 plus the PNG
      // length.
      var wrong = (byte[])bytes.Clone(); wrong[0] = (byte)'X';
      Assert.Equal("Wrong File!", error(wrong));
      var newer = (byte[])bytes.Clone(); newer[6] = 2;
      Assert.Equal("Unknown File Version!", error(newer));
      // A preview length of uint.MaxValue is far larger than the file that follows it.
      var longPreview = (byte[])bytes.Clone(); BitConverter.GetBytes(uint.MaxValue).CopyTo(longPreview, 7);
      Assert.Equal("Invalid Preview Length!", error(longPreview));
      var pngLength = BitConverter.ToInt32(bytes, 7);
      var longMetadata = (byte[])bytes.Clone(); BitConverter.GetBytes(uint.MaxValue).CopyTo(longMetadata, 11 + pngLength);
      Assert.Equal("Invalid MetaData Length!", error(longMetadata));
      // A zero metadata length gets its own message, separate from an oversized one.
      var noMetadata = (byte[])bytes.Clone(); BitConverter.GetBytes(0).CopyTo(noMetadata, 11 + pngLength);
      Assert.Equal("Missing MetaData!", error(noMetadata));

      // Version 1.0.0.0 files have no preview: the metadata follows the version directly.
      var older = bytes.Take(6).Concat(new byte[] { 0 }).Concat(bytes.Skip(11 + pngLength)).ToArray();
      var read = new MelvivioFileFormat(new MemoryStream(older));
      Assert.Null(read.PreviewPng);
      Assert.Equal(1, read.Metadata.SliceCount);
      // It writes back as the current version with an empty preview.
      var rewritten = new MemoryStream();
      read.Write(rewritten);
      read = new MelvivioFileFormat(new MemoryStream(rewritten.ToArray()));
      // After rewriting, the preview reads back as an empty array rather than null.
      Assert.Empty(read.PreviewPng);
      Assert.Equal(1, read.Metadata.SliceCount);
      Assert.True(read.HasNextImage());
    }

    [Fact]
    public void GetFrameLeavesTheSequentialPositionAsItWas()
    {
      // Three frames, white, black, white, so FrameCount and GetFrame can be checked against the
      // sequential reader.
      var file = new RandomAccessMelvivioFileFormat(new MemoryStream(T3dBuilder.File(T3dBuilder.Png(8, 8), T3dBuilder.Job(3), T3dBuilder.Gif(White, Black, White))));
      Assert.Equal(3, file.FrameCount);
      Assert.True(file.HasNextImage());
      var position = file.AnimatedGif.Position;
      // GetFrame(1) returns the black second frame while the AnimatedGif position stays where
      // HasNextImage left it, so sequential reading still goes on from frame 0 to frame 1.
      Assert.Equal(0, Pixel(file.GetFrame(1)).R);
      Assert.Equal(position, file.AnimatedGif.Position);
      Assert.Equal(255, Pixel(file.CurrentImage).R);
      Assert.True(file.HasNextImage());
      Assert.Equal(0, Pixel(file.CurrentImage).R);
    }
  }
}
