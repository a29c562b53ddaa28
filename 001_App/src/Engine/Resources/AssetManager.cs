using System;
using System.IO;

namespace Engine.Resources
{
	/// <summary>
	/// Finds asset data by path and hands out deferred loads. A path "embed://Folder/Name.ext" names
	/// a resource embedded in this assembly under the logical name "Folder/Name.ext"; any other
	/// path names a file.
	/// </summary>
	public static class AssetManager
	{
		private const string EmbedPrefix = "embed://";

		/// <summary>
		/// Raised for every queued load; the engine subscribes and runs the loads on its loader
		/// thread.
		/// </summary>
		public static event LoadNotifier DynamicAssetLoader;

		/// <summary>
		/// Queues a load. With no subscriber it runs at once on the caller's thread.
		/// </summary>
		public static void Enqueue(LoadCallback load)
		{
			LoadNotifier loader = DynamicAssetLoader;
			if (loader != null)
				loader(load);
			else
				load();
		}

		/// <summary>
		/// Opens the data behind a path for reading. A missing embedded resource or file throws
		/// FileNotFoundException.
		/// </summary>
		public static Stream Open(string path)
		{
			if (path.StartsWith(EmbedPrefix, StringComparison.Ordinal))
			{
				string name = path.Substring(EmbedPrefix.Length);
				Stream stream = typeof(AssetManager).Assembly.GetManifestResourceStream(name);
				if (stream == null)
					throw new FileNotFoundException("No embedded resource named " + name, path);
				return stream;
			}
			return File.OpenRead(path);
		}
	}
}
