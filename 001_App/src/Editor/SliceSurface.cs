/*
 * Renders a horizontal cross-section of the models into its own framebuffer and reads it back.
 * SetCutHeight moves the near plane of the first child camera to the cut. Render then runs a
 * stencil pass that counts front and back faces beyond that plane. A slice pass follows and draws
 * the colour plane only where the count is nonzero, which is where the plane lies inside a solid.
 * ReadSlice turns the result into a one-byte mask. RenderPreview draws a perspective view with
 * extra overlays and shapes attached to the camera and returns it as PNG bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;

using Editor;
using Animation;
using PELRIVIK.Core;
using Engine.Resources;
using App.Geometry;
using Primitives;
using Encoding;
using tangible;

namespace Editor {
    internal class SliceRenderer : RenderSurface {

		/// <summary>
		/// Made visible only for the slice pass and hidden again before that pass ends.
		/// </summary>
		private Control colorPlane;
		/// <summary>
		/// The models being cut; the stencil pass renders them, and SetMaterialFlags changes all
		/// their materials.
		/// </summary>
		private NodeGroup modelList;

        public SliceRenderer(int Width, int Height, Control slicingColorPlane, NodeGroup models, string Name = "Surface")
            : base(Name) {
			colorPlane = slicingColorPlane;
			modelList = models;
			SharedResources.ImageSet.PushAttributes();
			
			width = Width;
			height = Height;
			colorTexture = new Texture2(width, height, 1, Mipmapping.Linear, false, false);
			depthTexture = new Texture2(width, height, true, true);
			// Unlike the base constructor, the seventh argument is true and the last comes from
			// the SliceMultiSample setting.
			framebuffer = SharedResources.Materials.CreateFramebuffer(colorTexture.ID, depthTexture.ID, width, height, true, true, true, tangible.Melvivio.Properties.Settings.Default.SliceMultiSample);
			SharedResources.ImageSet.PopAttributes();
			
		}

		/// <summary>
		/// Acts only when the first child is a CameraNode. For example, a camera at Z 200 and a cut
		/// height of 50 put the near plane at 150.0001, so geometry closer to the camera than that
		/// is clipped away.
		/// </summary>
		public void SetCutHeight(double sliceHeight) {
			if (Count > 0) {
				CameraNode camera = this[0] as CameraNode;
				if (camera != null)
					camera.Lens.ZNear = (float)(camera.Coordinates.GetPositionOrOrigin().Z - sliceHeight + 0.0001d);
			}
		}

		public byte[] RenderPreview(Canvas canvas, Trajectory trajectory, float farPlane, List<Light> overlays, PrimitiveBase[] shapes) {
			SharedResources.Materials.BindFramebuffer(framebuffer, ClearColor);
			// Cleared to transparent black whatever ClearColor is, so unpainted pixels end up with
			// zero alpha in the PNG.
			GL.ClearColor(0f, 0f, 0f, 0f);
			SharedResources.ImageSet.Clear(true, true, false, false);

			CameraNode camera = this[0] as CameraNode;
			// Overlays and shapes hang under the camera only for this render and are removed
			// afterwards.
			overlays.ForEach(delegate(Light overlay) {
					camera.Add(new Canvas2[] { overlay });
				});

			foreach (PrimitiveBase shape in shapes)
				camera.Add(new Canvas2[] { shape });

			// Visibility, trajectory and lens are saved and put back so the slicing setup is left
			// as it was.
			bool wasVisible = Visible;
			Trajectory savedTrajectory = camera.Coordinates.Trajectory;
			Lens savedLens = camera.Lens;

			Visible = true;
			camera.Coordinates.Trajectory = trajectory;
			// Field of view is fixed at 45 degrees, aspect at 4:3 and the near plane at 2; only
			// the far plane comes from the caller.
			camera.Lens = new PerspectiveLens(45, (float)4 / 3, 2, farPlane);
			canvas.KeepViewport = true;
			RenderChildren(canvas);
			camera.Lens = savedLens;
			camera.Coordinates.Trajectory = savedTrajectory;
			Visible = wasVisible;

			overlays.ForEach(delegate(Light overlay) {
					camera.Remove(overlay);
				});

			foreach (PrimitiveBase shape in shapes)
				camera.Remove(shape);

			SharedResources.Materials.ResolveFramebuffer(framebuffer);
			int size = width * height * 4;
			byte[] pixels = new byte[size];
			colorTexture.ReadPixels(ref pixels, false);
			// Pinned so the pointer given to the Bitmap stays valid until the PNG is written; it
			// is freed only after Save.
			GCHandle handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
			// At 32 bits per pixel this always comes to width * 4, so a width of 640 gives 2560.
			int stride = (((width * 32 + 31) / 32) * 4);
			Bitmap bitmap = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppArgb, handle.AddrOfPinnedObject());
			// Rotate180FlipX amounts to a vertical flip, turning the bottom-up rows read from
			// OpenGL into top-down rows.
			bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
			MemoryStream stream = new MemoryStream();
			bitmap.Save(stream, ImageFormat.Png);
			byte[] png = stream.ToArray();
			handle.Free();
			bitmap.Dispose();
			return png;
		}

		private void RenderStencil(Canvas canvas) {
			GL.Enable(EnableCap.StencilTest);
			GL.StencilMask(255);
			SharedResources.ImageSet.Clear(false, false, false, true);
			// Front faces decrement and back faces increment on depth pass, with wrapping. A ray
			// that crosses a whole solid beyond the near plane meets both faces and returns to 0,
			// going 0 to 255 to 0 or 0 to 1 to 0. Where the near plane has clipped the front face
			// away, only the back face counts and the value stays at 1.
			GL.StencilOpSeparate(StencilFace.Front, StencilOp.Keep, StencilOp.Keep, StencilOp.DecrWrap);
			GL.StencilOpSeparate(StencilFace.Back, StencilOp.Keep, StencilOp.Keep, StencilOp.IncrWrap);
			GL.StencilFunc(StencilFunction.Always, 0, Int32.MaxValue);
			// Only the stencil is written in this pass; colour writes stay off until RenderSlice.
			GL.ColorMask(false, false, false, false);
			// Culling off lets back faces reach the stencil too.
			SetMaterialFlags(false, false);
			RenderChildren(canvas);
		}

		private void RenderSlice(Canvas canvas) {
			GL.StencilOp(StencilOp.Keep, StencilOp.Keep, StencilOp.Keep);
			// Passes where 0 is less than the stored value, meaning any nonzero count left by
			// RenderStencil; the Keep operations leave those counts untouched.
			GL.StencilFunc(StencilFunction.Less, 0, Int32.MaxValue);
			GL.ColorMask(true, true, true, true);
			colorPlane.Visible = true;
			modelList.Visible = false;
			RenderChildren(canvas);
			colorPlane.Visible = false;
			modelList.Visible = true;
			SetMaterialFlags(true, false);
			GL.Disable(EnableCap.StencilTest);
		}

		/// <summary>
		/// Moves the camera to Z 0, aims it at the build space height with the normal's Y flipped,
		/// and sets the near and far planes to span the build space. It then renders with colour
		/// writes off so that only depth is written. Each changed value is restored afterwards.
		/// </summary>
		private void RenderDepth(Canvas canvas) {
			GL.ColorMask(false, false, false, false);
			CameraNode camera = this[0] as CameraNode;
			Coordinates coordinates = camera.Coordinates;
			double positionZ = coordinates.Trajectory.Position.Z;
			double targetZ = coordinates.Trajectory.Target.Z;
			float zNear = camera.Lens.ZNear;
			float zFar = camera.Lens.ZFar;
			coordinates.Trajectory.Position.Z = 0;
			coordinates.Trajectory.Target.Z = tangible.Melvivio.Properties.Settings.Default.BuildSpaceHeight;
			coordinates.Normal.Y *= -1;
			camera.Lens.ZNear = 0.001f;
			camera.Lens.ZFar = (float)tangible.Melvivio.Properties.Settings.Default.BuildSpaceHeight + 0.001f;
			canvas.KeepViewport = true;
			RenderChildren(canvas);
			coordinates.Trajectory.Position.Z = positionZ;
			coordinates.Trajectory.Target.Z = targetZ;
			coordinates.Normal.Y *= -1;
			camera.Lens.ZNear = zNear;
			camera.Lens.ZFar = zFar;
			GL.ColorMask(true, true, true, true);
		}

		private void SaveDepthImage() {
			CameraNode camera = this[0] as CameraNode;
			float depthRange = camera.Lens.ZFar - camera.Lens.ZNear;
			float[] depth = new float[width * height];
			byte[] gray = new byte[width * height];
			depthTexture.ReadFloatPixels(ref depth);
			for (int i = 0; i < depth.Length; i++)
				gray[i] = (byte)(Math.Round(camera.Lens.ZNear) + Math.Round(depthRange * (1.0d - depth[i])));

			GCHandle handle = GCHandle.Alloc(gray, GCHandleType.Pinned);
			// The stride is width because each pixel is one byte. GDI+ requires the stride to be a
			// multiple of 4.
			using (Bitmap bitmap = new Bitmap(width, height, width, System.Drawing.Imaging.PixelFormat.Format8bppIndexed, handle.AddrOfPinnedObject())) {
				// Grayscale palette, so each index shows as the gray of the same level.
				ColorPalette palette = bitmap.Palette;
					Color[] entries = palette.Entries;
					for (int index = 0; index < 256; index++) {
						entries[index] = Color.FromArgb(255, index, index, index);
					}

				bitmap.Palette = palette;
				handle.Free();

			}
		}


		/// <summary>
		/// Draws the cut at the current height into the framebuffer: the stencil pass marks where
		/// the cut lies inside a solid, the slice pass fills those pixels with the colour plane.
		/// </summary>
		public override void Render(Canvas canvas) {
			if (!Visible)
				return;
			SharedResources.Materials.BindFramebuffer(framebuffer, ClearColor);
			SharedResources.ImageSet.Clear(true, true, false, true);
			// Drawing goes through a fresh canvas hosted by this surface with an identity matrix.
			Canvas target = new Canvas(this, Matrix4.Identity(), null);
			target.KeepViewport = true;
			// Hidden models are still cut; the selection indicator is no part of the cut.
			bool modelsVisible = modelList.Visible;
			modelList.Visible = true;
			// Selection is given back afterwards only to the models deselected here.
			List<tangible.Melvivio.Scene.Model> selected = new List<tangible.Melvivio.Scene.Model>();
			foreach (object item in modelList)
				if (item is tangible.Melvivio.Scene.Model && (item as tangible.Melvivio.Scene.Model).Selected)
					selected.Add(item as tangible.Melvivio.Scene.Model);
			selected.ForEach(delegate(tangible.Melvivio.Scene.Model model) { model.Selected = false; });
			RenderStencil(target);
			RenderSlice(target);
			selected.ForEach(delegate(tangible.Melvivio.Scene.Model model) { model.Selected = true; });
			// Restores the caller's visibility, which RenderSlice had left set to true.
			modelList.Visible = modelsVisible;
			SharedResources.Materials.ResolveFramebuffer(framebuffer);
		}

		/// <summary>
		/// Wraps host in an identity canvas for callers that hold only an AnimationSettings.
		/// </summary>
		public void Render(AnimationSettings host) {
			Render(new Canvas(host, Matrix4.Identity(), null));
		}

		/// <summary>
		/// Stays the same texture object across resizes, since Animate resizes it in place.
		/// </summary>
		public Texture2 GetRenderTarget() {
			return colorTexture;
		}

		/// <summary>
		/// One byte per pixel, top row first: 0 outside the cut, 255 inside, edges in between. The
		/// cut is opaque over a clear colour of half alpha.
		/// </summary>
		public void ReadSlice(byte[] target) {
			byte[] pixels = new byte[width * height * 4];
			colorTexture.ReadPixels(ref pixels, false);
			// Rows are read from the bottom so target fills top row first, and target needs at
			// least width * height bytes. With ClearColor.A at 128, alpha 128 gives 0, alpha 191
			// gives 63 * 255 / 127 = 126, and alpha 255 gives 255. Math.Max(1, ...) avoids
			// division by zero when ClearColor.A is 255.
			for (int row = 0; row < height; row++)
				for (int column = 0; column < width; column++) {
					int alpha = pixels[((height - 1 - row) * width + column) * 4 + 3];
					target[row * width + column] = (byte)Math.Max(0, Math.Min(255, (alpha - ClearColor.A) * 255 / Math.Max(1, 255 - ClearColor.A)));
				}
		}

		/// <summary>
		/// Applied to every material of each SceneNode in modelList. The stencil pass turns both
		/// flags off, and the slice pass turns depth back on while leaving culling off.
		/// </summary>
		private void SetMaterialFlags(bool depthAffecting, bool cullFace) {
			foreach (object item in modelList)
				if (item is SceneNode)
					(item as SceneNode).Materials.ForEach(delegate(MaterialDefinition material) {
							material.DepthAffecting = depthAffecting;
							material.CullFace = cullFace;
						});
		}

	}

}
