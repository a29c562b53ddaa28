using System.Collections.Generic;
using System.Linq;

using AForge;
using AForge.Imaging;
using tangible.Melvivio.Properties;

namespace Segmentation
{
    /// <summary>
    /// Supports only what the layer below does not already hold: the parts of a blob farther than
    /// mMinDistance from held pixels get points along their outlines and on a raster inside;
    /// small loose parts get one point, or a thickener where they touch the layer.
    /// </summary>
    partial class SmartRasterFilter
    {
        public override string Name
        {
            get { return Title; }
        }

        public override string Label
        {
            get { return Title; }
        }

        /// <summary>
        /// Material this far below the layer, the step down to the layer below, holds a pixel.
        /// </summary>
        double ThicknessScanner
        {
            get { return upperThreshold - lowerThreshold; }
        }

        ElementIndex mFeaturePoints
        {
            get { return elementIndex; }
        }

        Vector2D[,] mPreprocessedImage
        {
            get { return vectors; }
        }

        byte[] mLayerMask
        {
            get { return pixels; }
        }

        UnmanagedImage mLayerImage
        {
            get { return layerImage; }
        }

        /// <summary>
        /// Blobs take the held pixels that touch loose ones: held pixels count as inset points
        /// only where the loose area rests against them, not across a gap.
        /// </summary>
        protected override int Reach
        {
            get { return 1; }
        }

        /// <summary>
        /// Takes the raster size and the support line's extent from the settings for the layer.
        /// </summary>
        public override void Reset()
        {
            mMinDistance = (int)Settings.Default.SmartSupportRasterSize;
            mHatchingOffset = Settings.Default.SupportLineExtend;
        }

        /// <summary>
        /// rows[y][x] is true where the blob image, smoothed by the Gauss filter, is solid. The
        /// smoothing drops lone pixels and lines one pixel wide, so a thin blob can have none.
        /// </summary>
        bool[][] CollectRowPixels(UnmanagedImage blobImage)
        {
            using (var smoothed = mFilterGausse.Apply(blobImage))
            {
                var rows = new bool[smoothed.Height][];
                for (int y = 0; y < smoothed.Height; y++)
                {
                    rows[y] = new bool[smoothed.Width];
                    for (int x = 0; x < smoothed.Width; x++)
                    {
                        rows[y][x] = smoothed.GetPixel(x, y).R >= SolidLevel;
                    }
                }
                return rows;
            }
        }

        /// <summary>
        /// Moore neighbour tracing: each contour is the chain of boundary pixels of one outline,
        /// outer or of a hole, in tracing order (a pixel can come twice where the outline passes
        /// a thin part). Pixels already on a contour start no other.
        /// </summary>
        List<List<IntPoint>> TraceContours(bool[][] rows)
        {
            // Clockwise with Y pointing down, starting east.
            int[] stepX = { 1, 1, 0, -1, -1, -1, 0, 1 };
            int[] stepY = { 0, 1, 1, 1, 0, -1, -1, -1 };

            int height = rows.Length;
            int width = height > 0 ? rows[0].Length : 0;
            System.Func<int, int, bool> isSet = (x, y) => x >= 0 && y >= 0 && x < width && y < height && rows[y][x];
            var traced = new bool[height, width];
            var contours = new List<List<IntPoint>>();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (!rows[y][x] || traced[y, x])
                    {
                        continue;
                    }

                    // Start on a boundary pixel, looking back at a background side: west, north,
                    // east or south.
                    int back = -1;
                    foreach (int direction in new[] { 4, 6, 0, 2 })
                    {
                        if (!isSet(x + stepX[direction], y + stepY[direction]))
                        {
                            back = direction;
                            break;
                        }
                    }
                    if (back < 0)
                    {
                        continue;
                    }

                    // A contour ends when a pixel is entered from the same background side a
                    // second time (Jacob's stopping rule, for any state).
                    var contour = new List<IntPoint>();
                    var states = new HashSet<int>();
                    var current = new IntPoint(x, y);
                    states.Add((y * width + x) * 8 + back);
                    contour.Add(current);
                    traced[y, x] = true;

                    while (true)
                    {
                        // Search clockwise from the background pixel behind; the pixel looked at
                        // just before the next one is the next one's background.
                        int found = -1;
                        for (int k = 1; k <= 8; k++)
                        {
                            int direction = (back + k) % 8;
                            if (isSet(current.X + stepX[direction], current.Y + stepY[direction]))
                            {
                                found = direction;
                                break;
                            }
                        }
                        if (found < 0)
                        {
                            // a single pixel
                            break;
                        }

                        int before = (found + 7) % 8;
                        var next = new IntPoint(current.X + stepX[found], current.Y + stepY[found]);
                        int backX = current.X + stepX[before] - next.X;
                        int backY = current.Y + stepY[before] - next.Y;
                        int nextBack = 0;
                        while (stepX[nextBack] != backX || stepY[nextBack] != backY)
                        {
                            nextBack++;
                        }

                        if (!states.Add((next.Y * width + next.X) * 8 + nextBack))
                        {
                            break;
                        }

                        current = next;
                        back = nextBack;
                        contour.Add(current);
                        traced[current.Y, current.X] = true;
                    }

                    contours.Add(contour);
                }
            }
            return contours;
        }

        /// <summary>
        /// Adds points of a raster mMinDistance apart inside the blob where it is still set and
        /// no raster pixel lies within mMinDistance.
        /// </summary>
        void InsertPossibleFillingPoint(List<IntPoint> rasterPixel, UnmanagedImage blobImage)
        {
            for (int y = mMinDistance / 2; y < blobImage.Height; y += mMinDistance)
            {
                for (int x = mMinDistance / 2; x < blobImage.Width; x += mMinDistance)
                {
                    var point = new IntPoint(x, y);
                    if (blobImage.GetPixel(point).R != 0 && rasterPixel.All(pt => pt.DistanceTo(point) >= mMinDistance))
                    {
                        rasterPixel.Add(point);
                    }
                }
            }
        }

        /// <summary>
        /// Points from the smoothed outlines can lie beside the loose pixels; each such point moves
        /// to the nearest loose (original) pixel of the blob, and points that meet are kept once.
        /// </summary>
        void CorrectPixelsToBlobCoordinates(List<IntPoint> rasterPixel, List<IntPoint> orgBlobAreaPoints, Blob blob)
        {
            var loose = new HashSet<IntPoint>(orgBlobAreaPoints);
            var corrected = new List<IntPoint>();

            foreach (var pt in rasterPixel)
            {
                var target = pt;
                if (!loose.Contains(pt))
                {
                    target = orgBlobAreaPoints[0];
                    foreach (var org in orgBlobAreaPoints)
                    {
                        if (org.DistanceTo(pt) < target.DistanceTo(pt))
                        {
                            target = org;
                        }
                    }
                }
                if (!corrected.Contains(target))
                {
                    corrected.Add(target);
                }
            }

            rasterPixel.Clear();
            rasterPixel.AddRange(corrected);
        }
    }
}
