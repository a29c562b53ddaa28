using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;

namespace Engine.Resources
{
	/// <summary>
	/// A font for on-screen text. Its file (.ifz) is plain text, one face a line:
	/// "family;pixel size;style", e.g. "Sans Serif;28;Regular". The glyphs are drawn from the
	/// system font of that family when first asked for.
	/// </summary>
	public class FontResource : DisposableResource
	{
		/// <summary>
		/// One family at one size and style.
		/// </summary>
		public class Face : IDisposable
		{
			private Font font;
			private bool antialiased;
			private Dictionary<char, Glyph> glyphs = new Dictionary<char, Glyph>();

			internal Face(string Family, float PixelSize, FontStyle Style, bool Antialiased)
			{
				this.font = new Font(Family, PixelSize, Style, GraphicsUnit.Pixel);
				this.antialiased = Antialiased;
			}

			public Glyph this[char character]
			{
				get
				{
					Glyph glyph;
					if (!glyphs.TryGetValue(character, out glyph))
					{
						glyph = new Glyph(character, font, antialiased);
						glyphs.Add(character, glyph);
					}
					return glyph;
				}
			}

			public void Dispose()
			{
				foreach (Glyph glyph in glyphs.Values)
					glyph.Dispose();
				glyphs.Clear();
				font.Dispose();
			}
		}

		/// <summary>
		/// One character drawn white on transparent: its width is the character's advance (at least
		/// 2, so its texture is 2D), its height the face's line height.
		/// </summary>
		public class Glyph : IDisposable
		{
			private HeightMap image;

			public int Width { get { return image.Width; } }

			public int Height { get { return image.Height; } }

			internal Glyph(char Character, Font Font, bool Antialiased)
			{
				string text = Character.ToString();
				StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				SizeF size;
				using (Bitmap probe = new Bitmap(1, 1))
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(probe))
				{
					size = graphics.MeasureString(text, Font, PointF.Empty, format);
				}
				int width = Math.Max(2, (int)Math.Ceiling(size.Width));
				using (Bitmap bitmap = new Bitmap(width, Font.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
				{
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						graphics.TextRenderingHint = Antialiased ? TextRenderingHint.AntiAliasGridFit : TextRenderingHint.SingleBitPerPixelGridFit;
						graphics.Clear(Color.Transparent);
						graphics.DrawString(text, Font, Brushes.White, PointF.Empty, format);
					}
					this.image = new HeightMap(bitmap, true, 1, 1);
				}
				format.Dispose();
			}

			/// <summary>
			/// A new texture of the glyph (Width x Height); the caller disposes it.
			/// </summary>
			public Texture2 CreateTexture()
			{
				return new Texture2(PELRIVIK.Core.Mipmapping.Linear, false, image);
			}

			public void Dispose()
			{
				image.Dispose();
			}
		}

		private List<Face> faces = new List<Face>();

		/// <summary>
		/// The faces in the order the file lists them.
		/// </summary>
		public Face this[int index] { get { return faces[index]; } }

		/// <summary>
		/// Reads a font file through AssetManager (so "embed://Fonts/Name.ifz" works). Antialiased
		/// draws smooth glyph edges, otherwise every pixel is fully in or out.
		/// </summary>
		public static FontResource Load(string path, bool Antialiased)
		{
			FontResource resource = new FontResource();
			resource.Name = path;
			using (StreamReader reader = new StreamReader(AssetManager.Open(path)))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length == 0)
						continue;
					string[] parts = line.Split(';');
					FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), parts[2].Trim());
					resource.faces.Add(new Face(parts[0].Trim(), float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture), style, Antialiased));
				}
			}
			return resource;
		}

		public override void Dispose()
		{
			foreach (Face face in faces)
				face.Dispose();
			faces.Clear();
			base.Dispose();
		}
	}
}
