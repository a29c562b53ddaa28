/*
 * Builds an animated GIF by letting System.Drawing encode each greyscale frame as a single GIF in
 * memory, then splicing parts of those bytes into the output stream. AddFrame parses the encoded
 * bytes to find the image descriptor and LZW data. The first call also writes the signature,
 * screen descriptor, global palette and the mHeader bytes. Every call writes the fixed
 * mGraphicControlExtension bytes before its frame. Finish must come last: it writes the trailer
 * and flushes without closing the stream.
 */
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
        /// <summary>
        /// Zero until the first frame is written; it decides whether the file header goes out.
        /// </summary>
        int mFrameCount;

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

        /// <summary>
        /// Appends one frame of one byte per pixel (0 black to 255 white, top row first). The
        /// first frame also writes the GIF header with a grey global palette and the loop block.
        /// </summary>
        internal void AddFrame(byte[] pixels, int width, int height)
        {
            using (var bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
            {
                var palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = System.Drawing.Color.FromArgb(255, i, i, i);
                bitmap.Palette = palette;
                var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                // Rows are copied one at a time because the bitmap stride can be wider than width;
                // pixels must hold at least width*height bytes.
                for (int row = 0; row < height; row++)
                    System.Runtime.InteropServices.Marshal.Copy(pixels, row * width, data.Scan0 + row * data.Stride, width);
                bitmap.UnlockBits(data);
                // Truncating first keeps bytes of a longer earlier frame out of ToArray.
                this.mMyWriterMemoryStream.SetLength(0);
                bitmap.Save(this.mMyWriterMemoryStream, System.Drawing.Imaging.ImageFormat.Gif);
            }
            this.mBuffer = this.mMyWriterMemoryStream.ToArray();

            // Past the header and the global palette, any extension blocks come before the image.
            int position = 13 + ((this.mBuffer[10] & 0x80) != 0 ? 3 << ((this.mBuffer[10] & 7) + 1) : 0);
            // Byte 10 holds the screen-descriptor flags: with 0xF7 the global palette holds 3 << 8
            // = 768 bytes, so the scan starts at 781. Each extension is 0x21, a label byte, then
            // length-prefixed sub-blocks ending in a zero byte.
            while (this.mBuffer[position] == 0x21)
            {
                position += 2;
                while (this.mBuffer[position] != 0)
                    position += this.mBuffer[position] + 1;
                position++;
            }
            if (this.mFrameCount == 0)
            {
                this.mWriter.Write(System.Text.Encoding.ASCII.GetBytes("GIF89a"));
                // Bytes 6 to 12 are the screen descriptor, so the first frame fixes the canvas
                // size and palette for the whole file.
                this.mWriter.Write(this.mBuffer, 6, 7);
                if ((this.mBuffer[10] & 0x80) != 0)
                    this.mWriter.Write(this.mBuffer, 13, position - 13);
                this.mWriter.Write(this.mHeader);
            }
            this.mWriter.Write(this.mGraphicControlExtension);
            // The frame uses the global palette, so its own palette is left out.
            this.mWriter.Write(this.mBuffer, position, 9);
            int flags = this.mBuffer[position + 9];
            // Only the interlace bit survives; clearing the local-palette bit and size sends
            // decoders to the global palette.
            this.mWriter.Write((byte)(flags & 0x40));
            // Skips the 10-byte descriptor and any local palette to reach the LZW data.
            position += 10 + ((flags & 0x80) != 0 ? 3 << ((flags & 7) + 1) : 0);
            // The LZW data runs to the trailer.
            this.mWriter.Write(this.mBuffer, position, this.mBuffer.Length - 1 - position);
            this.mFrameCount++;
        }

        internal void Finish()
        {
            this.mWriter.Write((byte)0x3B);
            this.mWriter.Flush();
        }
    }
}
