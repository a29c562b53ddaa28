/*
 * Declares the contract for creating, binding, resolving and deleting offscreen framebuffers
 * described by a FramebufferHandle; callers that omit the sample count get one sample.
 */
using System.Drawing;

namespace App.Geometry
{
	internal abstract class FramebufferFactoryBase
	{
		public abstract FramebufferHandle CreateFramebuffer(int colorTexture, int depthTexture, int width, int height, bool hasDepth, bool hasColor, bool hasStencil, int requestedSamples = 1);

		public abstract void BindFramebuffer(FramebufferHandle framebuffer, Color clearColor);

		public abstract void ResolveFramebuffer(FramebufferHandle framebuffer);

		public abstract void DeleteFramebuffer(FramebufferHandle framebuffer);
	}
}
