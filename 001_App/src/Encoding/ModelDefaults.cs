using System.Globalization;
using tangible.Melvivio.Properties;

namespace Encoding
{
	/// <summary>
	/// Model and slice values from the stored settings.
	/// </summary>
	internal static class ModelDefaults
	{
		/// <summary>
		/// The patterns the open dialog offers, one for each file type Scene.Model reads.
		/// </summary>
		internal static readonly string[] ModelFileFilters = new string[] { "*.obj", "*.3ds" };

		/// <summary>
		/// The first supported slice height, in mm.
		/// </summary>
		internal static double LayerHeight
		{
			get
			{
				return double.Parse(Settings.Default.SupportedSliceHeights[0], CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Slices are rendered at the projector's resolution, in pixels.
		/// </summary>
		internal static int SliceWidth
		{
			get
			{
				return Settings.Default.BeamerResolutionX;
			}
		}

		internal static int SliceHeight
		{
			get
			{
				return Settings.Default.BeamerResolutionY;
			}
		}

		/// <summary>
		/// The size of a slice image in pixels, the same as SliceWidth.
		/// </summary>
		internal static int ResolutionX
		{
			get
			{
				return SliceWidth;
			}
		}

		internal static int ResolutionY
		{
			get
			{
				return SliceHeight;
			}
		}

		/// <summary>
		/// The wall thickness a new model starts with, in mm.
		/// </summary>
		internal static double DefaultWallThickness
		{
			get
			{
				return Settings.Default.WallThickness;
			}
		}
	}
}
