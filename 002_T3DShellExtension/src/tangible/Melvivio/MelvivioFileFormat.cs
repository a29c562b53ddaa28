using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

namespace tangible.Melvivio
{
  /**
   * 
   * Reads a custom t3d File Format containing an animated gif and XML metadata
   * 
   */
  public class MelvivioFileFormat
  {
    internal const string FILE_EXTENSION = ".t3d";
    private const string FILE_HEADER = "T3D";
    private static readonly Version FILE_VERSION = new Version("1.0.0.1");
    internal bool IsInitializedFromStream = false;
    internal static byte ImageSeparator = 44;
    internal static byte ExtensionIntroducer = 33;

    public JobDescription Metadata { get; set; }
    public Stream AnimatedGif { get; set; }
    public byte[] PreviewPng { get; set; }

    internal long GifStartPosition { get; private set; }
    internal byte[] GifHeader = new byte[13 + 768];
    internal byte[] GifApplicationExtension = new byte[19];

    public MelvivioFileFormat() { }

    public MelvivioFileFormat(Stream stream, bool onlyPreview = false)
    {


      IsInitializedFromStream = true;

      var header = new byte[3];
      stream.Read(header, 0, header.Length);
#if !SILVERLIGHT

      if (Encoding.ASCII.GetString(header) != FILE_HEADER)
        throw new Exception("Wrong File!");
#endif

      var version = new byte[4];
      stream.Read(version, 0, version.Length);
      var currentVersion = new Version(version[0], version[1], version[2], version[3]);
      if (currentVersion > FILE_VERSION)
        throw new Exception("Unknown File Version!");


      if (currentVersion == FILE_VERSION)
      {
        var pngLengthBytes = new byte[4];
        stream.Read(pngLengthBytes, 0, pngLengthBytes.Length);
        var pngLength = BitConverter.ToUInt32(pngLengthBytes, 0);

        if (stream.CanSeek && pngLength > stream.Length - stream.Position)
          throw new Exception("Invalid Preview Length!");

        PreviewPng = new byte[pngLength];
        if (pngLength > 0)
        {
          stream.Read(PreviewPng, 0, (int) pngLength);
        }
      }

      if (onlyPreview)
        return;

      var metaDataLengthBytes = new byte[4];
      stream.Read(metaDataLengthBytes, 0, metaDataLengthBytes.Length);
      var metadataLength = BitConverter.ToUInt32(metaDataLengthBytes, 0);

      if (metadataLength == 0)
        throw new Exception("Missing MetaData!");

      Metadata = JobDescription.Load(stream, metadataLength);

      if (stream.CanSeek)
        GifStartPosition = stream.Position;

      AnimatedGif = stream;
      AnimatedGif.Read(GifHeader, 0, GifHeader.Length);
      AnimatedGif.Read(GifApplicationExtension, 0, GifApplicationExtension.Length);

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Write(Stream stream)
    {
      var version = new Byte[] { (byte)FILE_VERSION.Major, 
        (byte)FILE_VERSION.Minor, 
        (byte)FILE_VERSION.Build, 
        (byte)FILE_VERSION.Revision 
      };
#if !SILVERLIGHT
      stream.Write(Encoding.ASCII.GetBytes(FILE_HEADER), 0, FILE_HEADER.Length);
#endif
      stream.Write(version, 0, version.Length);
      // A file of an older version has no preview, which is written as an empty one.
      var preview = PreviewPng ?? new byte[0];
      stream.Write(BitConverter.GetBytes((uint)preview.Length), 0, 4);
      stream.Write(preview, 0, preview.Length);

      using (var str = new MemoryStream())
      {
        Metadata.Save(str);
        stream.Write(BitConverter.GetBytes((uint)str.Length), 0, 4);
        str.Position = 0;
        str.CopyTo(stream);
      }

      if (IsInitializedFromStream)
      {
        stream.Write(GifHeader, 0, GifHeader.Length);
        stream.Write(GifApplicationExtension, 0, GifApplicationExtension.Length);
      }

      // Frames start after the GIF header, so those already taken by HasNextImage are written too.
      if (IsInitializedFromStream && AnimatedGif.CanSeek)
        AnimatedGif.Position = GifStartPosition + GifHeader.Length + GifApplicationExtension.Length;
      AnimatedGif.CopyTo(stream);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasNextImage()
    {
      CurrentImage = null;

      var outStream = new MemoryStream();
      outStream.Write(GifHeader, 0, GifHeader.Length);

      int by;
      while (-1 < (by = AnimatedGif.ReadByte()) && by != 0x3B)
      {
        outStream.WriteByte((byte) by);

        for (var i = 0; i < 7; i++)
          outStream.WriteByte((byte) AnimatedGif.ReadByte());

        for (var i = 0; i < 10; i++)
          outStream.WriteByte((byte) AnimatedGif.ReadByte());

        outStream.WriteByte((byte) AnimatedGif.ReadByte());

        int numOfBytes;

        while (0 < (numOfBytes = AnimatedGif.ReadByte()))
        {
          outStream.WriteByte((byte) numOfBytes);

          for (var i = 0; i < numOfBytes; i++)
            outStream.WriteByte((byte) AnimatedGif.ReadByte());
        }

        outStream.WriteByte(0);
        outStream.WriteByte(0x3B);

        CurrentImage = outStream;
        CurrentImage.Position = 0;
        return true;
      }

      return false;
    }

    public MemoryStream CurrentImage { 
      [MethodImpl(MethodImplOptions.Synchronized)]
      get; 
      [MethodImpl(MethodImplOptions.Synchronized)]
      protected set;
    }
  }
}
