using System;
using System.Collections.Generic;
using System.IO;

namespace Encoding
{
    internal class GifFrameReader : T3dFile
    {
        protected List<long> FrameOffsets = new List<long>();

        public GifFrameReader(Stream randomAccessStream)
            : base(randomAccessStream, false)
        {
            if (!randomAccessStream.CanSeek)
            {
                throw new InvalidOperationException("Stream must provide seek operations");
            }

            //Create index and read each frame from source stream
            FrameOffsets = new List<long>();
            // Position is recorded before each attempt, so the failed last attempt leaves one
            // extra offset.
            do
            {
                FrameOffsets.Add(AnimatedGif.Position);
            } while (TryExtractImage());

            // Starts at the first frame, or at the trailer if there is none, then drops that offset.
            AnimatedGif.Position = FrameOffsets[0];
            FrameOffsets.RemoveAt(FrameOffsets.Count - 1);
        }

        public int FrameCount
        {
            get { return FrameOffsets.Count; }
        }

        // Just get one frame and does not disturb global variables
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public MemoryStream GetFrame(int index)
        {
            // Saved so sequential reading resumes where it was after this lookup.
            long gifPosition = AnimatedGif.Position;
            MemoryStream previousImage = CurrentImage;

            //Go to destined frame
            AnimatedGif.Position = FrameOffsets[index];
            TryExtractImage();
            MemoryStream frameImage = CurrentImage;

            //Just read one frame and does not change everything
            AnimatedGif.Position = gifPosition;
            CurrentImage = previousImage;
            return frameImage;
        }
    }
}
