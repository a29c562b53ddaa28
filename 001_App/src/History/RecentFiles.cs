using System.Collections.Specialized;
using System.IO;
using tangible.Melvivio.Properties;

namespace History
{
	/// <summary>
	/// The model files opened last, newest first, kept in Settings.RecentFiles. Models are loaded
	/// on the GL thread while the main window lists them, hence the lock.
	/// </summary>
	internal class RecentFiles
	{
		/// <summary>
		/// At most this many paths are kept.
		/// </summary>
		internal const int Capacity = 10;

		private static readonly RecentFiles instance = new RecentFiles();

		internal static RecentFiles Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// The paths, newest first.
		/// </summary>
		internal string[] Items
		{
			get
			{
				lock (this)
				{
					StringCollection files = Settings.Default.RecentFiles;
					string[] items = new string[files.Count];
					files.CopyTo(items, 0);
					return items;
				}
			}
		}

		/// <summary>
		/// Puts the full path first, dropping an earlier entry for it and the oldest beyond
		/// Capacity, and saves the settings.
		/// </summary>
		internal void Add(string path)
		{
			string fullPath = Path.GetFullPath(path);
			lock (this)
			{
				StringCollection files = Settings.Default.RecentFiles;
				for (int i = files.Count - 1; i >= 0; i--)
				{
					if (string.Equals(files[i], fullPath, System.StringComparison.OrdinalIgnoreCase))
					{
						files.RemoveAt(i);
					}
				}
				files.Insert(0, fullPath);
				while (files.Count > Capacity)
				{
					files.RemoveAt(files.Count - 1);
				}
				Settings.Default.Save();
			}
		}
	}
}
