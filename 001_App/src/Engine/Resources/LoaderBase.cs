namespace Engine.Resources
{
	/// <summary>
	/// A model file reader that fills a SceneNode: its meshes through CreateGeometry, its
	/// materials through FindMaterial. The reading happens in the constructor.
	/// </summary>
	internal abstract class LoaderBase
	{
		private string textureFolder;

		private SceneNode assetRegistry;

		/// <summary>
		/// TexturePath is the folder texture names are read from; names are appended to it
		/// as they are, so it ends with a path separator.
		/// </summary>
		protected LoaderBase(string FileName, string TexturePath, SceneNode Owner)
		{
			this.textureFolder = TexturePath;
			this.assetRegistry = Owner;
		}

		protected string TextureFolder
		{
			get
			{
				return this.textureFolder;
			}
		}

		/// <summary>
		/// The node being filled.
		/// </summary>
		protected SceneNode AssetRegistry
		{
			get
			{
				return this.assetRegistry;
			}
		}

		/// <summary>
		/// Loads the named file from TextureFolder and keeps it with the node, or gives null when
		/// there is no such file.
		/// </summary>
		protected Texture2 LoadTexture(string fileName)
		{
			string path = this.textureFolder + fileName;
			if (!System.IO.File.Exists(path))
			{
				return null;
			}
			Texture2 texture = Texture2.Load(new string[] { path });
			this.assetRegistry.Textures.Add(texture);
			return texture;
		}
	}
}
