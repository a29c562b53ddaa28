using System;
using System.Collections.Generic;
using System.IO;
using PELRIVIK.Core;
using App.Geometry;
using Diagnostics;

namespace Engine.Resources
{
	/// <summary>
	/// To create a blank texture, simply construct it with any desired size.  It can be left blank and
	/// be written to (be made into a render target), or be written into from bitmap sources
	/// </summary>
	public partial class Texture2 : DisposableResource, IPainter
	{
#region Facilities
		/// <summary>
		/// A handle of -1 means no GPU texture exists yet. Dispose deletes only handles above -1,
		/// and SetupStorage and UploadImage create one when the handle is negative.
		/// </summary>
		protected int handle = -1;
		private List<ImagePacket> pendingImages = new List<ImagePacket>();

		public Texture2()
		{
			handle = SharedResources.Textures.CreateTexture();
			Add();
		}

		public Texture2(PELRIVIK.Core.Mipmapping Mipmaps, bool Repeating, params string[] Filenames)
		{
			this.mipmapping = Mipmaps;
			this.repeating = Repeating;
			this.fileNames = Filenames;
			this.LoadFiles();
			Add();
		}

		public Texture2(PELRIVIK.Core.Mipmapping Mipmaps, bool Repeating, params HeightMap[] Source)
		{
			this.mipmapping = Mipmaps;
			this.repeating = Repeating;
			this.UploadSources(Source);
			Add();
		}

		/// <summary>
		/// The chained constructor has already registered this texture, so this Add returns early
		/// because isRegistered is set.
		/// </summary>
		public Texture2(params HeightMap[] Source)
			: this(PELRIVIK.Core.Mipmapping.Linear, false, Source)
		{
			Add();
		}

		/// <summary>
		/// Pass in just dimensions to create a blank render target
		/// </summary>
		public Texture2(int Width, int Height = 1, int Depth = 1,
			PELRIVIK.Core.Mipmapping Mipmaps = PELRIVIK.Core.Mipmapping.Linear, bool Repeating = false,
			bool monochrome = false)
		{
			this.SetupStorage(Width, Height, Depth, Mipmaps, Repeating, monochrome);
			IsRenderTarget = true; // it's its own thing, don't try to load it from disk
			Add();
		}

		public Texture2(int Width, int Height, bool Depth, bool Stencil = false)
		{
			this.CreateDepthTarget(Width, Height, Stencil);
			IsRenderTarget = true;
			Add();
		}

		/// <summary>
		/// The texture is marked disposed first so the finalizer will not throw. Resetting the
		/// handle to -1 makes a repeated Dispose skip the GPU delete.
		/// </summary>
		public override void Dispose()
		{
			isDisposed = true;
			if (handle > -1)
			{
				SharedResources.Textures.DeleteTexture(handle);
			}
			handle = -1;
			allTextures.Remove(this);
			base.Dispose();
		}

		/// <summary>
		/// Dispose all textures
		/// </summary>
		public static void DisposeAll()
		{
			// Walks backwards because each Dispose removes its texture from allTextures, and a
			// forward walk would skip entries.
			for (int i = allTextures.Count - 1; i >= 0; --i)
			{
				allTextures[i].Dispose();
			}
		}

		/// <summary>
		/// Throws for any instance collected without Dispose, so every texture must be disposed
		/// directly or through DisposeAll.
		/// </summary>
		~Texture2()
		{
			if (!isDisposed)
				throw new Exception("Texture " + this.ToString() + " garbage-collected prior to proper disposal, texture may still be resident/uploaded");
		}
#endregion Facilities

#region declarations
		/// <summary>
		/// Every registered texture stays reachable from here until Dispose removes it.
		/// </summary>
		private static List<Texture2> allTextures = new List<Texture2>(); // list of all textures that have been created
		public static int Count { get { return allTextures.Count; } }
		
		private bool repeating; // repeating wrap?
		private PELRIVIK.Core.Mipmapping mipmapping; // mipmapping for the textures that this texture contains
		public bool IsRenderTarget = false; // if true, Name is not a filename
		private TextureParameter textureTarget; // openGL texture type
		
		public int Width { get { return width; } }
		public int Height { get { return height; } }
		public int Depth { get { return depth; } }
		

		private int width;
		private int height;
		private int depth;

		private PELRIVIK.Core.Mipmapping initialMipmapping;
		private bool isRegistered = false; // has the texture been added to the list of textures?
		private bool isDisposed = false; // is texture disposed of properly?

		private IDrawable drawable;
		private string[] fileNames; // filenames
		private HeightMap[] pendingSources; // for pregenerated, no filename, direct bitmap from whatever source
		private bool uploaded = false;
#endregion
#region ctors
		/// <summary>
		/// The target follows the dimensions. Depth above 1 gives 3D, width and height both above 1
		/// give 2D, and anything else gives 1D, so 256x1 and 1x256 are both 1D. Any dimension below
		/// 1 throws.
		/// </summary>
		private void SetupStorage(int width, int height, int depth,
			PELRIVIK.Core.Mipmapping mipmaps, bool repeat, bool monochrome)
		{
			this.mipmapping = mipmaps;
			this.repeating=repeat;
			this.Monochrome=monochrome;
			if (width < 1 | height < 1 | depth < 1)
				throw new Exception("Texture dimensions must be >=1 " + this.Name);
			if (depth > 1)
				this.textureTarget = TextureParameter.Texture3D;
			else if (height > 1 & width > 1)
				this.textureTarget = TextureParameter.Texture2D;
			else
				this.textureTarget=TextureParameter.Texture1D;
			// An existing handle is reused, so resizing through SetSize2D keeps the same GPU
			// texture.
			if (this.handle < 0)
				this.handle = SharedResources.Textures.CreateTexture();
			this.width=width;
			this.height=height;
			this.depth=depth;
			initialMipmapping = mipmaps;
			this.Bind(0);
			switch (this.textureTarget)
			{
			case TextureParameter.Texture3D:
				SharedResources.Textures.Upload3D(this.handle,width,height,depth,mipmaps,repeat);
				break;
			case TextureParameter.Texture1D:
				SharedResources.Textures.Upload1D( this.handle,this.Length1D);
				return;
			case TextureParameter.Texture2D:
				SharedResources.Textures.Upload2D(this.handle,width,height,mipmaps,repeat,false,false,this.Monochrome);
				break;
			}
		}

		public void SetSize2D(int width, int height) { SetupStorage(width, height, 1, mipmapping, repeating, this.Monochrome); } // for 2d things like text that aren't set at construction-time

		private void Add()
		{
			if (isRegistered)
				return;
			allTextures.Add(this);
			isRegistered=true;
		}
#endregion ctors

#region rendering
		public void GenerateMipmaps(int unit = 0)
		{
			if (this.TextureType > 0)
				SharedResources.Textures.SetTextureEnabled(unit, this.TextureType, false);
		}
		public void SetSamplingParameters(BufferUsage usage, bool genS, bool genT, bool genR, bool genQ, Matrix4 objectPlane, Matrix4 eyePlane) { SharedResources.Textures.ConfigureTexGen(usage, genS, genT, genR, genQ, objectPlane, eyePlane); }

#endregion rendering


#region tex
		public Texture2(ElementWrapper element)
		{
			element.ApplyTo(this);
		}

		public static Texture2 Load(params string[] fileNames)
		{
			return Load(PELRIVIK.Core.Mipmapping.Nearest, false, fileNames);
		}

		/// <summary>
		/// The cache key is the mipmapping name, the repeat flag and only the first filename, e.g.
		/// "NearestFalsewood.png". Lists that differ after the first file share one texture.
		/// </summary>
		public static Texture2 Load(PELRIVIK.Core.Mipmapping mipmaps, bool repeat, params string[] fileNames)
		{
			if (fileNames.Length == 0)
				throw new Exception("Missing filename(s) in call to Texture.Load");
			Texture2 texture = FindByName(mipmaps.ToString() + repeat.ToString() + fileNames[0]);
			if (texture != null)
				return texture;
			else
			{
				texture = new Texture2(mipmaps, repeat, fileNames);
				texture.Name = mipmaps.ToString() + repeat.ToString() + fileNames[0];
			}
			return texture;
		}

		/// <summary>
		/// Pass in an array of filenames for textures
		/// to be loaded at runtime, just create the
		/// pointer for the texture so that meshes
		/// can be loaded without waiting for textures
		/// 
		/// that way startup time is sped up since
		/// texture image files need not all be waited
		/// for before the app can be displayed/properly
		/// </summary>
		public static void LoadDeferred(PELRIVIK.Core.Mipmapping mipmaps, bool repeat, params string[] fileNames)
		{
			CreateFromFiles(mipmaps, repeat, fileNames);
		}

		public static Texture2 CreateFromFiles(params string[] fileNames)
		{
			return CreateFromFiles(PELRIVIK.Core.Mipmapping.Nearest, false, fileNames);
		}

		/// <summary>
		/// Returns at once with only a handle; pixels arrive when the asset manager runs LoadFiles.
		/// An empty list returns null, whereas Load throws.
		/// </summary>
		public static Texture2 CreateFromFiles(PELRIVIK.Core.Mipmapping mipmaps, bool repeat, params string[] fileNames)
		{
			if (fileNames.Length > 0)
			{
				Texture2 texture = FindByName(mipmaps.ToString() + repeat.ToString() + fileNames[0]);
				if (texture != null)
					return texture;
				texture = new Texture2();
				texture.Name = mipmaps.ToString() + repeat.ToString() + fileNames[0];
				texture.fileNames = fileNames;
				texture.repeating = repeat;
				texture.mipmapping = mipmaps;
				AssetManager.Enqueue(new LoadCallback(texture.LoadFiles));
				return texture;
			}
			return null;
		}

		/// <summary>
		/// Sources are not cached by name, so every call creates a new texture.
		/// </summary>
		public static Texture2 CreateFromSources(params HeightMap[] sources)
		{
			if (sources.Length > 0)
			{
				Texture2 texture = new Texture2();
				texture.pendingSources = sources;
				AssetManager.Enqueue(new LoadCallback(texture.UploadPendingSources));
				return texture;
			}
			return null;
		}

		private void UploadPendingSources()
		{
			UploadSources(pendingSources);
		}

		/// <summary>
		/// Loads any textures that exist and are supported, Dispose them,
		/// toss them out, and init textures with the count of good textures
		/// </summary>
		private void LoadFiles()
		{
			bool goodtexture = false;
			int count = 0;
			HeightMap source;
			bool hasSizeAndType = false;
			int lastWidth = 0;
			int lastHeight = 0;
			List<HeightMap> sources = new List<HeightMap>();
			foreach (string texdef in this.fileNames)
			{
				string fileName = texdef;
				source = new HeightMap(fileName);
				goodtexture = true;
				if (source != null)
				{
					// make sure that all textures have the same size and type
					if (hasSizeAndType)
					{
						if (lastWidth != source.Width || lastHeight != source.Height)
							goodtexture = false;
					}
					else
					{
						lastWidth = source.Width;
						lastHeight = source.Height;
						hasSizeAndType = true;
					}
					if (goodtexture)
					{
						sources.Add(source);
						count++;
					}
					else source.Dispose();
				}
				else
				{
					Console.WriteLine("Missing texture " + this.fileNames[0]);
				}
			}
			if (sources.Count > 0)
			{
				this.UploadSources(sources.ToArray());
				this.depth = sources.Count;

				foreach (HeightMap loaded in sources)
				{
					loaded.Dispose();
				}
				sources.Clear();
				sources = null;
			}
		}
#endregion tex
		
		/// <summary>
		/// Upload pixels already in memory
		/// </summary>
		/// <param name="sources"></param>
		public void UploadSources(params HeightMap[] sources)
		{
			if (string.IsNullOrEmpty(this.Name))
				this.Name = Path.GetFileName(sources[0].Name);
			// Upload failures are written to the console and not rethrown, so callers get no
			// failure signal.
			try
			{
				if (SharedResources.Textures != null)
				{
					if (sources.Length < 1)
						throw new Exception("Invalid Texture source specified, must be at least 1 source, none were provided");
					// Storage is sized from the first source only, so all sources must share its
					// width and height.
					this.SetupStorage(sources[0].Width, sources[0].Height, sources.Length, mipmapping, this.repeating, this.Monochrome);
					switch (this.textureTarget)
					{
					case TextureParameter.Texture1D:
						SharedResources.Textures.Upload1D( this.handle, sources[0]);
						break;
					case TextureParameter.Texture2D:
						SharedResources.Textures.Upload2D(this.handle,sources[0], mipmapping, this.repeating);
						break;
					case TextureParameter.Texture3D:
						SharedResources.Textures.Upload3D(this.handle, sources, mipmapping, this.repeating);
						break;
					default:
						break;
					}
				}
				IsRenderTarget=true;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + " while uploading texture " + this.Name);
			}
		}

		public void ReadPixels(ref byte[] destBuf, bool monochrome = false)
		{
			SharedResources.Textures.ReadTexture(this.handle,
				this.width, this.height, monochrome || this.Monochrome, ref destBuf);
		}

		public void ReadFloatPixels(ref float[] destBuf)
		{
			if (Depth < 1)
				return;
			SharedResources.Textures.ReadTexture(this.handle,
				this.width, this.height, ref destBuf);
		}

		/// <summary>
		/// Uploads at most one queued image per call and returns the elapsed time in seconds.
		/// </summary>
		public double ProcessNextImage()
		{
			DateTime start = DateTime.Now;
			if (pendingImages.Count == 0 || pendingImages[0] == null)
				return (DateTime.Now - start).TotalMilliseconds / 1000.0;
			UploadImage(pendingImages[0]);
			return (DateTime.Now - start).TotalMilliseconds / 1000.0;
		}

		private void UploadImage(ImagePacket image)
		{
			if (SharedResources.Textures != null) // check for possible app-shutdown run of frame stuff
			{
				if (this.handle < 0)
					this.handle = SharedResources.Textures.CreateTexture();
				// Whatever target the texture had before, an image packet always makes it 2D.
				this.textureTarget = TextureParameter.Texture2D;
				this.Bind(0);
				this.width = image.Width;
				this.height = image.Height;
				// Pixel formats other than RGB and RGBA upload as BGR.
				InternalFormat touse = InternalFormat.Bgr;
				switch (image.PixelFormat)
				{
				case StatusCode.RGB:
					touse = InternalFormat.Rgb;
					break;
				case StatusCode.RGBA:
					touse = InternalFormat.Rgba;
					break;
				}
				SharedResources.Textures.Upload2D(this.handle,
					image.Width, image.Height, image.Pointer, touse, PELRIVIK.Core.Mipmapping.Linear, false);
			}
			// Runs even without a graphics context, so the queue still drains and the drawable is
			// still notified at shutdown.
			drawable.OnImageUploaded(image);
			pendingImages.Remove(image);
		}
	}
}
