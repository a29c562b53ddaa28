/*
 * Scales an image to fit a square canvas of the given size, keeping its aspect ratio and placing
 * it at the top-left corner. With the style flag set, it also draws a red frame and fills the
 * unused strip below the image with black. The icon handler calls it with the style and the
 * thumbnail handler calls it without.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;

namespace T3DShellExtension
{
  internal static class ImageResizeHelper
  {
    internal static Bitmap GetResizedImage(Image srcImage, int newSize, bool addMelvivioStyle)
    {
      var resizeFacorX = (double)srcImage.Width / newSize;
      var resizeFacorY = (double)srcImage.Height / newSize;
      // The larger ratio wins so the longer side fits exactly: a 400x200 image at size 100 gives
      // factors 4 and 2, so the factor is 4 and the result is 100x50.
      var resizeFactor = Math.Max(resizeFacorX, resizeFacorY);

      var newWidthOnResized = (int)Math.Round(srcImage.Width / resizeFactor);
      var newHeightOnResized = (int)Math.Round(srcImage.Height / resizeFactor);

      var bitmap = new Bitmap(newSize, newSize);
      using (var gr = Graphics.FromImage(bitmap))
      {
        gr.SmoothingMode = SmoothingMode.HighQuality;
        gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
        gr.PixelOffsetMode = PixelOffsetMode.HighQuality;

        if (addMelvivioStyle)
          using (var pen = new Pen(Color.Red, 2))
            gr.DrawRectangle(pen, 0, 0, newSize, newSize);

        // The image is drawn after the frame, so it covers the frame where they overlap; any space
        // to its right stays transparent.
        gr.DrawImage(srcImage, new Rectangle(0, 0, newWidthOnResized, newHeightOnResized));

        if (addMelvivioStyle)
        {
          // For 400x200 at size 100 this is 50, so the lower half turns black; a tall image leaves
          // 0 and nothing is filled.
          var remainingHeight = newSize - newHeightOnResized;
          if (remainingHeight > 0)
            using (var brush = new SolidBrush(Color.Black))
              gr.FillRectangle(brush, 0, newHeightOnResized, newSize, remainingHeight);
        }
      }
      return bitmap;
    }
  }
}
