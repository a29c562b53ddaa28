using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Engine.Resources
{
	/// <summary>
	/// An image held as bytes in memory, ready to upload as a texture or to sample as heights.
	/// Rows run from the top of the image down; each pixel is R, G, B (and A when the map has
	/// alpha), one byte each.
	/// </summary>
	public class HeightMap : DisposableResource
	{
		/// <summary>
		/// One sample of the map.
		/// </summary>
		public struct Texel
		{
			/// <summary>
			/// The colour as one number, R * 65536 + G * 256 + B, so mid grey is 8421504.
			/// </summary>
			public int Combined;
		}

		private int width;
		private int height;
		private int bytesPerPixel;
		private byte[] pixels;

		public int Width { get { return width; } }
		public int Height { get { return height; } }

		/// <summary>
		/// 4 for RGBA, 3 for RGB.
		/// </summary>
		public int BPP { get { return bytesPerPixel; } }

		public byte[] Pixels { get { return pixels; } }

		/// <summary>
		/// Reads an image file (PNG, BMP, JPEG, GIF) through AssetManager, as RGBA. One that cannot
		/// be opened or read is reported on the console and leaves the map empty (0 x 0).
		/// </summary>
		public HeightMap(string FileName)
		{
			this.Name = FileName;
			try
			{
				using (Stream stream = AssetManager.Open(FileName))
				using (Bitmap image = new Bitmap(stream))
				{
					this.Read(image, true, 1, 1);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("Missing texture " + FileName + ": " + ex.Message);
			}
		}

		/// <summary>
		/// Takes every StepX-th column and StepY-th row of the image (1 and 1 take all of it),
		/// with alpha or without.
		/// </summary>
		public HeightMap(Bitmap Image, bool Alpha, int StepX, int StepY)
		{
			this.Read(Image, Alpha, StepX, StepY);
		}

		private void Read(Bitmap image, bool alpha, int stepX, int stepY)
		{
			this.width = (image.Width + stepX - 1) / stepX;
			this.height = (image.Height + stepY - 1) / stepY;
			this.bytesPerPixel = alpha ? 4 : 3;
			this.pixels = new byte[width * height * bytesPerPixel];
			// 32bpp ARGB lies in memory as B, G, R, A.
			BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] source = new byte[data.Stride * image.Height];
			Marshal.Copy(data.Scan0, source, 0, source.Length);
			image.UnlockBits(data);
			int target = 0;
			for (int y = 0; y < height; y++)
			{
				int row = y * stepY * data.Stride;
				for (int x = 0; x < width; x++)
				{
					int offset = row + x * stepX * 4;
					pixels[target++] = source[offset + 2];
					pixels[target++] = source[offset + 1];
					pixels[target++] = source[offset];
					if (alpha)
						pixels[target++] = source[offset + 3];
				}
			}
		}

		public Texel this[int x, int y]
		{
			get
			{
				int offset = (y * width + x) * bytesPerPixel;
				Texel texel;
				texel.Combined = (pixels[offset] << 16) | (pixels[offset + 1] << 8) | pixels[offset + 2];
				return texel;
			}
		}

		/// <summary>
		/// The largest Combined value in the map.
		/// </summary>
		public float MaxValue
		{
			get
			{
				int max = 0;
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
						max = Math.Max(max, this[x, y].Combined);
				return max;
			}
		}

		public override void Dispose()
		{
			pixels = null;
			base.Dispose();
		}
	}
}
