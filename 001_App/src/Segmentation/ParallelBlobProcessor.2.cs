using System.Collections.Generic;
using System.Linq;

using AForge;
using AForge.Imaging;
using AForge.Math.Geometry;
using tangible.Melvivio.Properties;

namespace Segmentation
{
    /// <summary>
    /// Supports every loose pixel (one the layer below does not hold) that lies on the raster,
    /// where both coordinates are multiples of StrictSupportRasterSize. A blob whose loose
    /// pixels all miss the raster gets one support, at the loose pixel nearest their centre.
    /// </summary>
    partial class ParallelBlobProcessor
    {
        internal const string Title = "Strict Raster";

        int mRasterSize;
        int mHatchingOffset;

        public override string Name
        {
            get { return Title; }
        }

        public override string Label
        {
            get { return Title; }
        }

        /// <summary>
        /// Takes the raster size and the support line's extent from the settings for the layer.
        /// </summary>
        public override void Reset()
        {
            mRasterSize = (int)Settings.Default.StrictSupportRasterSize;
            mHatchingOffset = Settings.Default.SupportLineExtend;
        }

        void ProcessBlob(Blob blob, double layerZ)
        {
            var loose = new List<IntPoint>();
            var supports = new List<IntPoint>();

            foreach (IntPoint point in blob.Image.CollectActivePixels())
            {
                // With no Reach, blobs hold loose pixels only.
                int x = blob.Rectangle.Left + point.X;
                int y = blob.Rectangle.Top + point.Y;

                loose.Add(new IntPoint(x, y));
                if (x % mRasterSize == 0 && y % mRasterSize == 0)
                {
                    supports.Add(new IntPoint(x, y));
                }
            }

            if (supports.Count == 0)
            {
                AForge.Point center = PointsCloud.GetCenterOfGravity(loose);
                var centerPoint = new IntPoint((int)System.Math.Round(center.X), (int)System.Math.Round(center.Y));
                supports.Add(loose.OrderBy(pt => pt.DistanceTo(centerPoint)).First());
            }

            lock (elementIndex)
            {
                foreach (var pt in supports)
                {
                    ProviderRegistry.PixelToAutoFill(pt.X, pt.Y, layerZ, elementIndex, vectors, mHatchingOffset, false);
                }
            }
        }
    }
}
