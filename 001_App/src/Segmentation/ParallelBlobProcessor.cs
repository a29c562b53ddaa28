/*
 * Runs the inherited per-blob routine on every blob of a layer concurrently with Parallel.ForEach,
 * so blobs finish in no fixed order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AForge.Imaging;

namespace Segmentation
{
    partial class ParallelBlobProcessor : BlobProcessorBase
    {
        int mState;

        public override void ProcessBlobs(BlobCounter blobCounter, IList<Blob> blobs, double layerZ)
        {
            Parallel.ForEach(blobs, blob =>
            {
                ProcessBlob(blob, layerZ);
            });
        }
    }
}
