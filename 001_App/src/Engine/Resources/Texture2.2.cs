using App.Geometry;

namespace Engine.Resources
{
	public partial class Texture2
	{
		/// <summary>
		/// The GL texture name, -1 while there is none.
		/// </summary>
		public int ID { get { return handle; } }

		/// <summary>
		/// One channel (luminance) instead of RGBA.
		/// </summary>
		public bool Monochrome { get; private set; }

		public TextureParameter TextureType { get { return textureTarget; } }

		/// <summary>
		/// The texel count of a 1D texture, whichever of width and height is the long side.
		/// </summary>
		private int Length1D { get { return width * height; } }

		/// <summary>
		/// Makes this texture the current one of its kind on texture unit `unit` (0, 1, ...).
		/// </summary>
		public void Bind(int unit)
		{
			SharedResources.Textures.BindTextureUnit((int)OpenTK.Graphics.OpenGL.TextureUnit.Texture0 + unit, this.textureTarget, this.handle);
			SharedResources.Textures.SetTextureEnabled(unit, this.textureTarget, true);
		}

		/// <summary>
		/// The registered texture with this name (the cache key Load gives), or null.
		/// </summary>
		private static Texture2 FindByName(string name)
		{
			foreach (Texture2 texture in allTextures)
			{
				if (texture.Name == name)
					return texture;
			}
			return null;
		}

		/// <summary>
		/// Storage for a depth target: 24-bit depth, or packed 24-bit depth with 8-bit stencil, so
		/// the texture can back both the depth and the stencil attachment of a framebuffer.
		/// </summary>
		private void CreateDepthTarget(int width, int height, bool stencil)
		{
			this.mipmapping = PELRIVIK.Core.Mipmapping.Linear;
			this.textureTarget = TextureParameter.Texture2D;
			if (this.handle < 0)
				this.handle = SharedResources.Textures.CreateTexture();
			this.width = width;
			this.height = height;
			this.depth = 1;
			SharedResources.Textures.Upload2D(this.handle, width, height, this.mipmapping, false, true, stencil, false);
		}
	}
}
