using System.IO;

namespace Encoding
{
    class BinaryStreamWriter
    {
        MemoryStream mMyWriterMemoryStream;
        BinaryWriter mWriter;
        byte[] mBuffer;
        byte[] mHeader;
        byte[] mGraphicControlExtension;
        int mFrameCount;

        /// <summary>
        /// The two byte blocks are kept as fixed arrays in fields. mWriter writes to the caller's
        /// stream, not to mMyWriterMemoryStream.
        /// </summary>
        internal BinaryStreamWriter(Stream stream)
        {
            this.mMyWriterMemoryStream = new MemoryStream();

            byte[] Header = { 0x21, 0xFF, 0xB, 0x4E, 0x45, 0x54,
                              0x53, 0x43, 0x41, 0x50, 0x45, 0x32,
                              0x2E, 0x30,
                              0x03, 0x01,
                              0x00, 0x00, 0x00 };
            byte[] GraphicControlExtension = { 0x21, 0xF9,
                                               0x04, 0x00, 0x01, 0x00, 0x00, 0x00 };

            this.mHeader = Header;
            this.mGraphicControlExtension = GraphicControlExtension;
            this.mWriter = new BinaryWriter(stream);
        }
    }
}
