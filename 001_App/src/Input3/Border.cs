using System.Collections.Generic;

using App.Geometry;
using Engine.Resources;
using OpenTK.Graphics.OpenGL;

namespace Input3
{
	/// <summary>
	/// The look of a widget. The background fills the widget's area less ContentArea with the
	/// Material's texture, or with plain translucent white when there is no material; the caption
	/// is written in TextColor from the top of the widget's area less TextArea. A TextArea whose
	/// top inset is the widget's height puts the caption under the widget.
	/// </summary>
	internal class Border
	{
		private static readonly StandardMaterial plainMaterial = new StandardMaterial(null, new Color42(1f, 1f, 1f, 0.5f), null, null, 10, true) { Lit = false };

		private static readonly MaterialDefinition textMaterial = new MaterialDefinition(null, null, null, null, null, 10, true) { Lit = false };

		/// <summary>
		/// One texture for each glyph drawn so far, for the life of the program.
		/// </summary>
		private static Dictionary<FontResource.Glyph, Texture2> glyphTextures = new Dictionary<FontResource.Glyph, Texture2>();

		private Margins contentArea;

		private Margins textArea;

		private MaterialDefinition material;

		private Color42 textColor = DefaultColors.Black;

		public Border()
			: this(new Margins(0d), new Margins(0d))
		{
		}

		public Border(Margins ContentArea, Margins TextArea)
		{
			this.contentArea = ContentArea;
			this.textArea = TextArea;
		}

		/// <summary>
		/// Insets from the widget's edges of the area the caption starts in.
		/// </summary>
		public Margins TextArea
		{
			get
			{
				return this.textArea;
			}
			set
			{
				this.textArea = value;
			}
		}

		public MaterialDefinition Material
		{
			get
			{
				return this.material;
			}
			set
			{
				this.material = value;
			}
		}

		public Color42 TextColor
		{
			get
			{
				return this.textColor;
			}
			set
			{
				this.textColor = value;
			}
		}

		/// <summary>
		/// Draws the background and the caption of the widget where its last layout put it.
		/// </summary>
		internal virtual void Draw(Widget widget)
		{
			ScreenRect area = widget.RenderSize;
			double z = widget.Level;
			double left = area.X + this.contentArea.Left;
			double bottom = area.Y + this.contentArea.Bottom;
			double width = area.Width - this.contentArea.Left - this.contentArea.Right;
			double height = area.Height - this.contentArea.Top - this.contentArea.Bottom;
			if (this.material != null)
			{
				DrawTextured(this.material, 1f, left, bottom, width, height, z, false);
			}
			else
			{
				DrawPlain(left, bottom, width, height, z);
			}
			if (widget.Font != null && !string.IsNullOrEmpty(widget.Caption))
			{
				double textLeft = area.X + this.textArea.Left;
				double textWidth = area.Width - this.textArea.Left - this.textArea.Right;
				if (widget.Horizontal == PhaseKind.Centered)
				{
					textLeft += (textWidth - MeasureText(widget.Font, widget.Face, widget.Caption)) / 2d;
				}
				DrawText(widget.Font, widget.Face, widget.Caption, textLeft, area.Y + area.Height - this.textArea.Top, z, this.textColor);
			}
		}

		/// <summary>
		/// The width in pixels of text written with one face of the font.
		/// </summary>
		internal static double MeasureText(FontResource font, int face, string text)
		{
			double width = 0d;
			foreach (char character in text)
			{
				width += font[face][character].Width;
			}
			return width;
		}

		/// <summary>
		/// Writes one line of text from (left, top) to the right, each glyph as a textured quad.
		/// </summary>
		internal static void DrawText(FontResource font, int face, string text, double left, double top, double z, Color42 color)
		{
			// Glyphs on whole pixels, so their texels are not blurred.
			left = System.Math.Round(left);
			top = System.Math.Round(top);
			textMaterial.Diffuse = color;
			textMaterial.Apply();
			SharedResources.Textures.SetTextureEnabled(0, TextureParameter.Texture2D, true);
			foreach (char character in text)
			{
				FontResource.Glyph glyph = font[face][character];
				Texture2 texture;
				if (!glyphTextures.TryGetValue(glyph, out texture))
				{
					texture = glyph.CreateTexture();
					glyphTextures.Add(glyph, texture);
				}
				texture.Bind(0);
				DrawQuad(left, top - glyph.Height, glyph.Width, glyph.Height, z, false);
				left += glyph.Width;
			}
			SharedResources.Textures.SetTextureEnabled(0, TextureParameter.Texture2D, false);
			textMaterial.Restore();
		}

		/// <summary>
		/// A rectangle in plain translucent white.
		/// </summary>
		internal static void DrawPlain(double left, double bottom, double width, double height, double z)
		{
			plainMaterial.Apply();
			DrawQuad(left, bottom, width, height, z, false);
			plainMaterial.Restore();
		}

		/// <summary>
		/// A rectangle showing the whole of the material's first texture, faded by alpha.
		/// </summary>
		internal static void DrawTextured(MaterialDefinition material, float alpha, double left, double bottom, double width, double height, double z, bool bottomUp)
		{
			material.Apply(alpha);
			SharedResources.Textures.SetTextureEnabled(0, TextureParameter.Texture2D, true);
			DrawQuad(left, bottom, width, height, z, bottomUp);
			SharedResources.Textures.SetTextureEnabled(0, TextureParameter.Texture2D, false);
			material.Restore();
		}

		/// <summary>
		/// A quad facing the screen, its texture's first row at the top; bottomUp puts the first
		/// row at the bottom, as GL draws into a render target.
		/// </summary>
		private static void DrawQuad(double left, double bottom, double width, double height, double z, bool bottomUp)
		{
			double top = bottomUp ? 1d : 0d;
			GL.Begin(PrimitiveType.Quads);
			GL.TexCoord2(0d, 1d - top);
			GL.Vertex3(left, bottom, z);
			GL.TexCoord2(1d, 1d - top);
			GL.Vertex3(left + width, bottom, z);
			GL.TexCoord2(1d, top);
			GL.Vertex3(left + width, bottom + height, z);
			GL.TexCoord2(0d, top);
			GL.Vertex3(left, bottom + height, z);
			GL.End();
		}
	}
}
