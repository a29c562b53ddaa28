/*
 * Reads and writes a container of a three-character ASCII signature, four version bytes, an
 * optional length-prefixed preview, length-prefixed metadata, two fixed-size blocks and trailing
 * image data. The stream constructor parses the header and keeps the rest of the stream as
 * AnimatedGif. TryExtractImage then pulls one frame per call from it into CurrentImage, and Save
 * writes the same layout back at the current version. The synchronized members share the read
 * position of AnimatedGif.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using tangible.Melvivio;
using tangible;

namespace Encoding
{
  internal class T3dFile
  {
    internal const string FileExtension = ".t3d";
    private const string Signature = "T3D";
    /// <summary>
    /// Newer files are rejected, and only files of exactly this version carry a preview section.
    /// </summary>
    private static readonly Version CurrentVersion = new Version("1.0.0.1");
    internal static byte DefaultByteOne = 44;
    internal static byte DefaultByteTwo = 33;
    /// <summary>
    /// Read right after the metadata and placed at the start of every image TryExtractImage builds.
    /// </summary>
    internal byte[] PaletteBlock = new byte[781];
    internal byte[] FooterBlock = new byte[19];
    /// <summary>
    /// True only for instances read from a stream; Save writes the two blocks only when it is set.
    /// </summary>
    internal bool HasExtraBlocks = false;

    public tangible.Melvivio.JobDescription Metadata { get; set; }

    public Stream AnimatedGif { get; set; }

    public byte[] PreviewPng { get; set; }

    /// <summary>
    /// Offset where the palette block starts; stays 0 when the source stream cannot seek.
    /// </summary>
    internal long GifStartPosition { get; private set; }

    public T3dFile()
    {
    }

    /// <summary>
    /// The stream is kept as AnimatedGif, so it must stay open for TryExtractImage and Save. With
    /// onlyPreview, reading stops after the preview, leaving Metadata and AnimatedGif null.
    /// </summary>
    public T3dFile(Stream stream, bool onlyPreview = false)
    {
      HasExtraBlocks = true;

      byte[] signatureBytes = new byte[3];
      stream.Read(signatureBytes, 0, signatureBytes.Length);

      string signature = System.Text.Encoding.ASCII.GetString(signatureBytes);

      if (signature != Signature)
        throw new Exception("Wrong File!");

      byte[] versionBytes = new byte[4];
      stream.Read(versionBytes, 0, versionBytes.Length);

      // Each byte is one version part; bytes 1,0,0,1 give 1.0.0.1.
      Version fileVersion = new Version(versionBytes[0], versionBytes[1], versionBytes[2], versionBytes[3]);

      if (fileVersion > CurrentVersion)
        throw new Exception("Unknown File Version!");

      // Older versions have no preview length field, so PreviewPng stays null for them.
      if (fileVersion == CurrentVersion)
      {
        byte[] previewLengthBytes = new byte[4];
        stream.Read(previewLengthBytes, 0, previewLengthBytes.Length);

        uint previewLength = BitConverter.ToUInt32(previewLengthBytes, 0);

        if (ExceedsStream(stream, previewLength))
          throw new Exception("Invalid Preview Length!");

        PreviewPng = new byte[previewLength];
        if (previewLength > 0)
          stream.Read(PreviewPng, 0, (int)previewLength);
      }

      if (onlyPreview)
        return;

      byte[] metadataLengthBytes = new byte[4];
      stream.Read(metadataLengthBytes, 0, metadataLengthBytes.Length);

      uint metadataLength = BitConverter.ToUInt32(metadataLengthBytes, 0);

      if (metadataLength == 0)
        throw new Exception("Missing MetaData!");

      if (ExceedsStream(stream, metadataLength))
        throw new Exception("Invalid MetaData Length!");

      Metadata = JobDescription.Load(stream, metadataLength);

      if (stream.CanSeek)
        GifStartPosition = stream.Position;

      AnimatedGif = stream;
      AnimatedGif.Read(PaletteBlock, 0, PaletteBlock.Length);
      AnimatedGif.Read(FooterBlock, 0, FooterBlock.Length);
    }

    /// <summary>
    /// A length above int.MaxValue always counts as too long. Seekable streams are also checked
    /// against the bytes left; length 100 at Position 450 of 500 exceeds the 50 remaining.
    /// </summary>
    private static bool ExceedsStream(Stream stream, uint length)
    {
      if (length > int.MaxValue)
        return true;
      return stream.CanSeek && length > stream.Length - stream.Position;
    }

    // Write Method

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(Stream stream)
    {
      byte[] header = new byte[4];
      header[0] = (byte)CurrentVersion.Major;
      header[1] = (byte)CurrentVersion.Minor;
      header[2] = (byte)CurrentVersion.Build;
      header[3] = (byte)CurrentVersion.Revision;


      stream.Write(System.Text.Encoding.ASCII.GetBytes(Signature), 0, Signature.Length);
      stream.Write(header, 0, header.Length);

      // A file of an older version has no preview, which is written as an empty one.
      byte[] preview = PreviewPng ?? new byte[0];
      stream.Write(BitConverter.GetBytes((uint)preview.Length), 0, 4);
      stream.Write(preview, 0, preview.Length);

      using (var metadataStream = new MemoryStream())
      {
        // Serialized to memory first so its length can be written before it.
        Metadata.Save(metadataStream);

        stream.Write(BitConverter.GetBytes((uint)metadataStream.Length), 0, 4);
        metadataStream.Position = 0;
        metadataStream.CopyTo(stream);
      }

      if (HasExtraBlocks)
      {
        stream.Write(PaletteBlock, 0, PaletteBlock.Length);
        stream.Write(FooterBlock, 0, FooterBlock.Length);
      }

      // Frames start after the fixed blocks, so those already taken by TryExtractImage are written
      // too.
      if (HasExtraBlocks && AnimatedGif.CanSeek)
        AnimatedGif.Position = GifStartPosition + PaletteBlock.Length + FooterBlock.Length;
      AnimatedGif.CopyTo(stream);
    }

    /// <summary>
    /// Copies the palette block, then the next frame: its first byte and 7 more, then 10, then 1,
    /// then size-prefixed sub-blocks. Returns false at end of stream or at byte 0x3B, leaving
    /// CurrentImage null.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool TryExtractImage()
    {
      CurrentImage = null;

      var image = new MemoryStream();
      image.Write(PaletteBlock, 0, PaletteBlock.Length);

      int firstByte = AnimatedGif.ReadByte();
      if (firstByte > -1 && firstByte != 0x3B)
      {
        image.WriteByte((byte)firstByte);

        for (int i = 0; i < 7; i++)
          image.WriteByte((byte)AnimatedGif.ReadByte());

        for (int i = 0; i < 10; i++)
          image.WriteByte((byte)AnimatedGif.ReadByte());

        image.WriteByte((byte)AnimatedGif.ReadByte());

        int blockSize;
        // Stops on a zero size or at end of stream (-1); sizes 255, 40, 0 copy 256 then 41 bytes.
        while (0 < (blockSize = AnimatedGif.ReadByte()))
        {
          image.WriteByte((byte)blockSize);
          for (int i = 0; i < blockSize; i++)
            image.WriteByte((byte)AnimatedGif.ReadByte());
        }
        // Written explicitly because the loop does not copy the zero size.
        image.WriteByte((byte)0);

        image.WriteByte((byte)0x3B);

        CurrentImage = image;
        CurrentImage.Position = 0;
      }

      return CurrentImage != null;
    }



    /// <summary>
    /// Both accessors lock on the instance, like Save and TryExtractImage.
    /// </summary>
    public MemoryStream CurrentImage
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      get;

      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      protected set;
    }
  }
}
