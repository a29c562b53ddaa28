/*
 * Wraps a public float array; copying the struct copies the reference, so the copies share one
 * array.
 */
namespace Buffers {
    internal struct SampleBuffer
    {
        public float[] Samples;
    }
}
