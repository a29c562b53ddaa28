/*
 * Declares a byte source that is loaded from a stream, read one byte at a given index, mixed with
 * index, value and mask, and then reset or closed. An extended form adds configuration from four
 * uints, seeding and combining of uint arrays. Being interfaces, they enforce no call order, so
 * implementations decide what happens if NextByte runs before ReadFrom.
 */
namespace Compression.MatchFinding {
    internal interface IRandomSource
    {
        void ReadFrom(
                                        System.IO.Stream                    stream);

        void Reset();

        void CloseStream();

        byte NextByte(
                                    int                 index);

        uint Mix(
                                    int                 index,
                                    uint                value,
                                    uint                mask);

        uint GetAvailableBytes();
    }

    /// <summary>
    /// An implementer must also provide every IRandomSource member, because this interface inherits
    /// them.
    /// </summary>
    internal interface IExtendedRandomSource : IRandomSource
    {
        void Configure(
                                        uint                first,
                                        uint                second,
                                        uint                third,
                                        uint                fourth);

        uint Combine(
                                        uint[]              values);

        void Seed(
                                        uint                seed);
    }
}
