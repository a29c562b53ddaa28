/*
 * Abstract base for segment processors that holds thresholds, image size, an element index, a
 * vector grid and pixel bytes for derived classes. Derived classes supply Name, Label and
 * ProcessBlobs, and Reset does nothing unless overridden.
 */
using System.Collections.Generic;
using System.Drawing;
using AForge.Imaging;

using Engine.Resources;
using App.Geometry;

namespace Segmentation {
    internal abstract partial class BlobProcessorBase : ISegmentProcessor {

		protected double lowerThreshold;

        protected double upperThreshold;

        protected Size imageSize;

        protected ElementIndex elementIndex;

        protected Vector2D[,] vectors;

        protected byte[] pixels;

        public abstract string Name { get; }

        public abstract string Label { get; }

		public abstract void ProcessBlobs(BlobCounter blobCounter, IList<Blob> blobs, double scale);

		public virtual void Reset() { }

	}

}
