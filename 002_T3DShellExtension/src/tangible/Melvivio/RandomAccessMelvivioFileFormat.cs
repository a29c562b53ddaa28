/*
 * Extends the t3d reader with random access to GIF frames. The constructor scans the stream once
 * and records where each frame starts. GetFrame seeks to a recorded offset, extracts that frame,
 * then restores the previous position and current image so sequential reading continues
 * undisturbed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace tangible.Melvivio
{
  public class RandomAccessMelvivioFileFormat: MelvivioFileFormat
  {
    
    protected List<long> ImageIndex = new List<long>();

    public RandomAccessMelvivioFileFormat(Stream randomAccessStream)
      : base(randomAccessStream)
    {
      if (!randomAccessStream.CanSeek)
       throw new InvalidOperationException("Stream must provide seek operations");

     ImageIndex = new List<long>();
     // The position is recorded before each HasNextImage call, so the last entry is where the
     // trailer or end was met: three frames yield four offsets and the last is dropped.
     do
       ImageIndex.Add(AnimatedGif.Position);
     while (HasNextImage());
     AnimatedGif.Position = ImageIndex[0]; // start at first image, or at the trailer if there is none
     ImageIndex.RemoveAt(ImageIndex.Count - 1); // and remove the last index pointing to trailer
    }

    public int FrameCount
    {
      get { return ImageIndex.Count; }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public MemoryStream GetFrame(int index)
    {
     var oldPos = AnimatedGif.Position;
     var oldCurImg = CurrentImage;

     // An index outside 0 to FrameCount-1 makes the list throw.
     AnimatedGif.Position = ImageIndex[index];
     HasNextImage();
     var ret = CurrentImage;

     AnimatedGif.Position = oldPos;
     CurrentImage = oldCurImg;
     
     return ret;
    }
  }
}
