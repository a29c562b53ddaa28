using App.Geometry;
using Engine.Resources;

namespace Input3
{
	/// <summary>
	/// A widget showing an image over its background. Image is an image file (a path with an
	/// extension, e.g. "embed://Textures/Melvivio_Logo.png"), or the name of a render target:
	/// Texture2.Load finds a texture by its Name as "Linear" + "False" + Image, so a render
	/// target's texture named "LinearFalseSliceSurface" is shown by an ImagePanel of
	/// "SliceSurface", with its rows bottom up as GL drew them.
	/// </summary>
	internal class ImagePanel : Widget
	{
		private Texture2 image;

		private MaterialDefinition material;

		private bool renderTarget;

		/// <summary>
		/// X and Y count from the top left unless Anchor says otherwise. AutoSize takes the
		/// image's size instead of Width and Height.
		/// </summary>
		public ImagePanel(string Image, float X, float Y, float Width, float Height, Border Border, KeyCode Anchor, bool AutoSize)
			: base(new ScreenRect(X, Y, Width, Height), GestureKind.TopLeft, "", 0, null, Border, AutoSize)
		{
			this.Anchor = Anchor;
			this.renderTarget = !System.IO.Path.HasExtension(Image);
			this.image = Texture2.Load(PELRIVIK.Core.Mipmapping.Linear, false, Image);
			this.material = new MaterialDefinition(this.image, null, null, null, null, 10, true) { Lit = false };
		}

		internal override ScreenRect GetContentSize()
		{
			return new ScreenRect(0f, 0f, this.image.Width, this.image.Height);
		}

		internal override void Draw()
		{
			base.Draw();
			ScreenRect area = RenderSize;
			Border.DrawTextured(this.material, 1f, area.X, area.Y, area.Width, area.Height, Level, this.renderTarget);
		}
	}
}
