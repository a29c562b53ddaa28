/*
 * Builds a name-keyed registry of segment processors by creating one instance of every concrete
 * ISegmentProcessor class in this assembly, and computes support pyramid tip sizes from settings.
 * Two processors with the same Name make Dictionary.Add throw, which fails the type initializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using tangible.Melvivio.Properties;

namespace Segmentation
{
    internal static partial class ProviderRegistry
    {
        private static Dictionary<string, ISegmentProcessor> providers = new Dictionary<string, ISegmentProcessor>();
        static ProviderRegistry()
        {
            var assembly = typeof(ProviderRegistry).Assembly;
            foreach (var providerType in assembly.GetTypes().Where(type => typeof(ISegmentProcessor).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract))
            {
                var provider = Activator.CreateInstance(providerType) as ISegmentProcessor;
                providers.Add(provider.Name, provider);
            }
        }

        // returns half of the height of pyramid tip
        public static double CalculateSupportExtent(double length)
        {
            var lineExtend = Settings.Default.SupportLineExtend;
            var value = length;
            var lineWidth = lineExtend * 2 + 1;

            // tangent in 45 degrees
            var halfWidth = lineWidth / 2D;

            // Example: SupportLineExtend 2 gives lineWidth 5 and halfWidth 2.5; tip width 1 gives
            // a denominator of 2, so length 4 gives ratio 2 and a result of 5.
            var ratio = value / (halfWidth - Settings.Default.SupportTopPyramidTipWidth / 2D);
            return ratio * halfWidth;
        }
    }
}
