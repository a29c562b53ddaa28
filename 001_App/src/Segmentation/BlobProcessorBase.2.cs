using System.Drawing;
using AForge.Imaging;

namespace Segmentation {
    /// <summary>
    /// One layer at a time, bottom up. lowerThreshold is the height of the layer below (0, the
    /// platform, for the first), upperThreshold the height of this layer's slice. pixels holds the
    /// slice, one byte a pixel row by row; vectors[x, y].Y is the height up to which the pixel is
    /// held from below, 0 where nothing is under it.
    /// </summary>
    internal abstract partial class BlobProcessorBase {

        /// <summary>
        /// Slice pixels at or above this level are solid and form the blobs; fainter ones are
        /// only partly covered.
        /// </summary>
        protected const byte SolidLevel = 128;

        /// <summary>
        /// The layer's pixels that blobs are made of (255, all others 0), while Process runs.
        /// </summary>
        protected UnmanagedImage layerImage;

        /// <summary>
        /// Blobs hold the layer's loose pixels (solid ones the layer below does not hold) and the
        /// held pixels up to this many pixels across from one; held pixels farther away play no
        /// part in placing supports.
        /// </summary>
        protected virtual int Reach
        {
            get { return 0; }
        }

        /// <summary>
        /// Finds the layer's blobs and hands them to ProcessBlobs with the layer height. Found
        /// supports go to elementIndex; vectors is left as it is until Finish.
        /// </summary>
        public void Process(double lowerThreshold, double upperThreshold, Size imageSize, ElementIndex elementIndex, Vector2D[,] vectors, byte[] pixels)
        {
            this.lowerThreshold = lowerThreshold;
            this.upperThreshold = upperThreshold;
            this.imageSize = imageSize;
            this.elementIndex = elementIndex;
            this.vectors = vectors;
            this.pixels = pixels;

            Reset();

            int width = imageSize.Width;
            int height = imageSize.Height;
            bool[] loose = new bool[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    loose[y * width + x] = pixels[y * width + x] >= SolidLevel && vectors[x, y].Y < lowerThreshold;
                }
            }
            bool[] near = Spread(loose, width, height, Reach);

            using (layerImage = UnmanagedImage.Create(width, height))
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        if (near[y * width + x] && pixels[y * width + x] >= SolidLevel)
                        {
                            layerImage.SetPixel(x, y, 255);
                        }
                    }
                }

                BlobCounter blobCounter = new BlobCounter();
                blobCounter.ProcessImage(layerImage);
                Blob[] blobs = blobCounter.GetObjects(layerImage);

                ProcessBlobs(blobCounter, blobs, upperThreshold);

                foreach (Blob blob in blobs)
                {
                    blob.Image.Dispose();
                }
            }
            layerImage = null;
        }

        /// <summary>
        /// Ends the layer: its solid pixels now hold what lies above them. Every processor of a
        /// layer must have run Process before any runs Finish; running it again changes nothing.
        /// </summary>
        public void Finish()
        {
            for (int y = 0; y < imageSize.Height; y++)
            {
                for (int x = 0; x < imageSize.Width; x++)
                {
                    if (pixels[y * imageSize.Width + x] >= SolidLevel)
                    {
                        vectors[x, y].Y = upperThreshold;
                    }
                }
            }
        }

        /// <summary>
        /// True within reach pixels across (rows and columns, a square) of a set cell: a running
        /// count along each row, then along each column.
        /// </summary>
        static bool[] Spread(bool[] cells, int width, int height, int reach)
        {
            bool[] rows = new bool[cells.Length];
            for (int y = 0; y < height; y++)
            {
                int count = 0;
                for (int x = -reach; x < width; x++)
                {
                    if (x + reach < width && cells[y * width + x + reach]) count++;
                    if (x - reach - 1 >= 0 && cells[y * width + x - reach - 1]) count--;
                    if (x >= 0) rows[y * width + x] = count > 0;
                }
            }

            bool[] result = new bool[cells.Length];
            for (int x = 0; x < width; x++)
            {
                int count = 0;
                for (int y = -reach; y < height; y++)
                {
                    if (y + reach < height && rows[(y + reach) * width + x]) count++;
                    if (y - reach - 1 >= 0 && rows[(y - reach - 1) * width + x]) count--;
                    if (y >= 0) result[y * width + x] = count > 0;
                }
            }
            return result;
        }

    }

}
