/*
 * Declares a processor with a name and a label. It takes two doubles, an image size, an index, a
 * grid of 2D vectors and a byte buffer, then receives blobs from an AForge BlobCounter along with
 * a double. Finish is a separate call.
 */
namespace Segmentation {
    internal interface ISegmentProcessor
    {
        string Name
        {
            get;
        }

        string Label
        {
            get;
        }

        void Process(
                double                          first,
                double                          second,
                System.Drawing.Size             size,
                ElementIndex                    index,
                Vector2D[,]                     vectors,
                byte[]                          data);

        void ProcessBlobs(
                AForge.Imaging.BlobCounter      counter,
                System.Collections.Generic.IList<AForge.Imaging.Blob> blobs,
                double                          value);

        void Finish();
    }

    /// <summary>
    /// As a struct, each element of a Vector2D array is stored inline and starts at X = 0, Y = 0.
    /// </summary>
    internal struct Vector2D
    {
        internal double     X,
                            Y;
    }
}
