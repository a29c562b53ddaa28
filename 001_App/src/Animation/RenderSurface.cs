/*
 * Wraps an offscreen framebuffer with a colour texture and a depth texture of the same size. The
 * public constructor creates them, and Animate rebuilds them whenever Width or Height no longer
 * match the framebuffer. ClearTarget does nothing, and points pass through TransformPoint
 * unchanged.
 */
using OpenTK.Graphics.OpenGL;

using Animation;
using App.Geometry;
using Engine.Resources;
using PELRIVIK.Core;
using System.Drawing;

namespace Animation {
    public class RenderSurface : AnimationSettings {

		protected int width;

		protected int height;

		protected FramebufferHandle framebuffer;

		protected Texture2 colorTexture;

		protected Texture2 depthTexture;

		protected bool dirty;

		/// <summary>
		/// Setting Width or Height has no effect on the GPU until the next Animate call rebuilds
		/// the framebuffer.
		/// </summary>
		public int Width { get { return width; } set { width = value; } }

		public int Height { get { return height; } set { height = value; } }

		/// <summary>
		/// Leaves the textures and framebuffer unset, so a derived constructor has to create them
		/// before Animate reads the framebuffer size.
		/// </summary>
		protected RenderSurface(string Name = "Surface") : base(Name) { }

		public RenderSurface(int Width, int Height, string Name = "Surface")
			: base(Name) {
			ClearColor = Color.Black;
			SharedResources.ImageSet.PushAttributes();
			
			width = Width;
			height = Height;
			colorTexture = new Texture2(width, height, 1, Mipmapping.Linear, false, false);
			depthTexture = new Texture2(width, height, true, true);
			framebuffer = SharedResources.Materials.CreateFramebuffer(colorTexture.ID, depthTexture.ID, width, height, true, true, false, 1);
			SharedResources.ImageSet.PopAttributes();
		}

		public override void ClearTarget() {
		}

		public override bool Animate(Canvas canvas, double time) {
			bool result = base.Animate(canvas, time);
			// A size change rebuilds the framebuffer, with its depth target, on the next render.
			if (framebuffer.Width != width | framebuffer.Height != height) {
				SharedResources.Materials.DeleteFramebuffer(framebuffer);

				// The colour texture keeps its object and is only resized, while the depth texture
				// is replaced outright.
				colorTexture.SetSize2D(width, height);
				depthTexture.Dispose();
				depthTexture = new Texture2(width, height, true, true);
				framebuffer = SharedResources.Materials.CreateFramebuffer(colorTexture.ID, depthTexture.ID, width, height, true, true, false, 1);

			}
			return result;
		}

		public override Vector3 TransformPoint(Vector3 point)
			{ return point; }

	}

}
