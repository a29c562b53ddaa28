using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Segmentation
{
    internal static partial class ProviderRegistry
    {
        /// <summary>
        /// The Name of every support generator, in the order they were registered.
        /// </summary>
        public static IEnumerable<string> GetNames()
        {
            return providers.Keys;
        }

        /// <summary>
        /// Runs the named generators (model.Properties.SupportGenerators) over one layer's slice,
        /// layers in order from the bottom. lowerZ is the previous layer's height (0, the
        /// platform, for the first), upperZ this slice's height; slice holds size.Width by
        /// size.Height bytes, row by row, solid from 128 up. heights starts as a zeroed
        /// Vector2D[size.Width, size.Height] and is carried from layer to layer. Every generator
        /// processes the slice before any finishes it, since finishing raises heights.
        /// </summary>
        public static void ProcessLayer(IEnumerable<string> names, double lowerZ, double upperZ, Size size, ElementIndex index, Vector2D[,] heights, byte[] slice)
        {
            List<ISegmentProcessor> processors = names.Select(name => providers[name]).ToList();

            foreach (ISegmentProcessor processor in processors)
            {
                processor.Process(lowerZ, upperZ, size, index, heights, slice);
            }
            foreach (ISegmentProcessor processor in processors)
            {
                processor.Finish();
            }
        }

        /// <summary>
        /// Adds a support at pixel x, y reaching from what holds the pixel below (heights[x, y].Y,
        /// 0 for the platform) up to z, unless an entry within hatchingOffset pixels already
        /// reaches z: a support's line covers that many pixels to each side.
        /// </summary>
        public static void PixelToAutoFill(int x, int y, double z, ElementIndex index, Vector2D[,] heights, int hatchingOffset, bool manual)
        {
            for (int dx = -hatchingOffset; dx <= hatchingOffset; dx++)
            {
                for (int dy = -hatchingOffset; dy <= hatchingOffset; dy++)
                {
                    if (index.ContainsNearby(x + dx, y + dy, z))
                    {
                        return;
                    }
                }
            }

            index.Add(new SliceParameters(x, y, heights[x, y].Y, z) { IsManual = manual });
        }
    }
}
