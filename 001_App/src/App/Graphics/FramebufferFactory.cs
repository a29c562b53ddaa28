/*
 * Implements the framebuffer contract on OpenGL through OpenTK. Creation first builds a
 * framebuffer around the caller's color and depth textures. When more than one sample is allowed,
 * it then builds a second framebuffer backed by multisample renderbuffers of the same size. Both
 * ids go into the returned handle, with -1 marking anything not created. Resolving copies the
 * multisample color into the texture framebuffer and restores GL state.
 */
using System;
namespace App.Graphics
{
    internal partial class FramebufferFactory : App.Geometry.FramebufferFactoryBase
    {
        /// <summary>
        /// Returns null when either framebuffer is incomplete, after deleting the framebuffers made
        /// so far; on success the default framebuffer is left bound and the handle is marked
        /// created.
        /// </summary>
        public override App.Geometry.FramebufferHandle CreateFramebuffer(int colorTexture, int depthTexture, int width, int height, bool hasDepth, bool hasColor, bool hasStencil, int requestedSamples)
        {
            // -1 marks an object that was never generated; the failure cleanup and
            // ResolveFramebuffer both test for it.
            int framebuffer = -1;
            int multisampleFramebuffer = -1;
            int depthRenderbuffer = -1;
            int colorRenderbuffer = -1;
            OpenTK.Graphics.OpenGL.GL.GenFramebuffers(1, out framebuffer);
            OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, framebuffer);
            if (hasDepth)
            {
                OpenTK.Graphics.OpenGL.GL.FramebufferTexture2D(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, OpenTK.Graphics.OpenGL.FramebufferAttachment.DepthAttachment, OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, depthTexture, 0);
                if (hasStencil)
                {
                    // The same depth texture is also attached as stencil, so with hasStencil it
                    // needs a combined depth-stencil format to pass the completeness check.
                    OpenTK.Graphics.OpenGL.GL.FramebufferTexture2D(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, OpenTK.Graphics.OpenGL.FramebufferAttachment.StencilAttachment, OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, depthTexture, 0);
                }
            }
            if (hasColor)
            {
                OpenTK.Graphics.OpenGL.GL.FramebufferTexture2D(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, OpenTK.Graphics.OpenGL.FramebufferAttachment.ColorAttachment0, OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, colorTexture, 0);
            }
            else
            {
                // With no color attachment the draw buffer is switched off, so a depth-only
                // framebuffer can pass the completeness check.
                OpenTK.Graphics.OpenGL.GL.DrawBuffer(OpenTK.Graphics.OpenGL.DrawBufferMode.None);
            }
            OpenTK.Graphics.OpenGL.FramebufferErrorCode framebufferErrorCode = OpenTK.Graphics.OpenGL.GL.CheckFramebufferStatus(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer);
            if (framebufferErrorCode != OpenTK.Graphics.OpenGL.FramebufferErrorCode.FramebufferComplete)
            {
                Console.WriteLine("Could not create framebuffer: " + framebufferErrorCode.ToString());
                // The default framebuffer is bound again before deleting, so the failed id is not
                // left current.
                OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, 0);
                OpenTK.Graphics.OpenGL.GL.DeleteFramebuffers(1, ref framebuffer);
                return null;
            }
            // Example: requestedSamples 0 becomes 1 and skips multisampling, while 8 with a limit
            // of 4 yields 4; the clamped value is what the handle stores.
            int maxSamples = OpenTK.Graphics.OpenGL.GL.GetInteger(OpenTK.Graphics.OpenGL.GetPName.MaxSamples);
            int samples = Math.Min(maxSamples, Math.Max(1, requestedSamples));
            if (samples > 1)
            {
                // The multisample copy uses renderbuffers instead of textures, sized from width
                // and height, which the resolve blit also uses as its copy region.
                OpenTK.Graphics.OpenGL.GL.GenFramebuffers(1, out multisampleFramebuffer);
                OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, multisampleFramebuffer);
                if (hasDepth)
                {
                    // Stencil needs the packed 24-bit depth and 8-bit stencil format, and that
                    // single renderbuffer then serves both attachments.
                    OpenTK.Graphics.OpenGL.RenderbufferStorage renderbufferStorage = hasStencil ? OpenTK.Graphics.OpenGL.RenderbufferStorage.Depth24Stencil8 : OpenTK.Graphics.OpenGL.RenderbufferStorage.DepthComponent24;
                    OpenTK.Graphics.OpenGL.GL.GenRenderbuffers(1, out depthRenderbuffer);
                    OpenTK.Graphics.OpenGL.GL.BindRenderbuffer(OpenTK.Graphics.OpenGL.RenderbufferTarget.Renderbuffer, depthRenderbuffer);
                    OpenTK.Graphics.OpenGL.GL.RenderbufferStorageMultisample(OpenTK.Graphics.OpenGL.RenderbufferTarget.Renderbuffer, samples, renderbufferStorage, width, height);
                    OpenTK.Graphics.OpenGL.GL.FramebufferRenderbuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, OpenTK.Graphics.OpenGL.FramebufferAttachment.DepthAttachment, OpenTK.Graphics.OpenGL.RenderbufferTarget.Renderbuffer, depthRenderbuffer);
                    if (hasStencil)
                    {
                        OpenTK.Graphics.OpenGL.GL.FramebufferRenderbuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, OpenTK.Graphics.OpenGL.FramebufferAttachment.StencilAttachment, OpenTK.Graphics.OpenGL.RenderbufferTarget.Renderbuffer, depthRenderbuffer);
                    }
                }
                if (hasColor)
                {
                    OpenTK.Graphics.OpenGL.GL.GenRenderbuffers(1, out colorRenderbuffer);
                    OpenTK.Graphics.OpenGL.GL.BindRenderbuffer(OpenTK.Graphics.OpenGL.RenderbufferTarget.Renderbuffer, colorRenderbuffer);
                    // Color is always stored as 8-bit RGBA, whatever the color texture's format.
                    OpenTK.Graphics.OpenGL.GL.RenderbufferStorageMultisample(OpenTK.Graphics.OpenGL.RenderbufferTarget.Renderbuffer, samples, OpenTK.Graphics.OpenGL.RenderbufferStorage.Rgba8, width, height);
                    OpenTK.Graphics.OpenGL.GL.FramebufferRenderbuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, OpenTK.Graphics.OpenGL.FramebufferAttachment.ColorAttachment0, OpenTK.Graphics.OpenGL.RenderbufferTarget.Renderbuffer, colorRenderbuffer);
                }
                else
                {
                    OpenTK.Graphics.OpenGL.GL.DrawBuffer(OpenTK.Graphics.OpenGL.DrawBufferMode.None);
                }
                framebufferErrorCode = OpenTK.Graphics.OpenGL.GL.CheckFramebufferStatus(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer);
                if (framebufferErrorCode != OpenTK.Graphics.OpenGL.FramebufferErrorCode.FramebufferComplete)
                {
                    Console.WriteLine("Could not create multisample framebuffer: " + framebufferErrorCode.ToString());
                    OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, 0);
                    // Both framebuffers are deleted, and the -1 checks skip renderbuffers that
                    // were never generated.
                    OpenTK.Graphics.OpenGL.GL.DeleteFramebuffers(1, ref framebuffer);
                    OpenTK.Graphics.OpenGL.GL.DeleteFramebuffers(1, ref multisampleFramebuffer);
                    if (depthRenderbuffer != -1) OpenTK.Graphics.OpenGL.GL.DeleteRenderbuffers(1, ref depthRenderbuffer);
                    if (colorRenderbuffer != -1) OpenTK.Graphics.OpenGL.GL.DeleteRenderbuffers(1, ref colorRenderbuffer);
                    return null;
                }
            }
            // When samples is 1, multisampleFramebuffer and both renderbuffers are still -1 here.
            App.Geometry.FramebufferHandle handle = new App.Geometry.FramebufferHandle(width, height, framebuffer, multisampleFramebuffer, depthRenderbuffer, colorRenderbuffer, samples);
            handle.IsCreated = true;
            OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, 0);
            return handle;
        }

        /// <summary>
        /// Blits the multisample color into the texture framebuffer when the handle is bound and
        /// has one, then pops GL attributes and rebinds the default framebuffer; a null handle
        /// returns without popping.
        /// </summary>
        public override void ResolveFramebuffer(App.Geometry.FramebufferHandle framebuffer)
        {
            if (framebuffer == null)
            {
                return;
            }
            if (framebuffer.IsBound && framebuffer.MultisampleFramebuffer != -1)
            {
                OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.ReadFramebuffer, framebuffer.MultisampleFramebuffer);
                OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.DrawFramebuffer, framebuffer.Framebuffer);
                // Only color is copied, with nearest filtering over the full Width by Height;
                // depth and stencil stay in the multisample renderbuffers.
                OpenTK.Graphics.OpenGL.GL.BlitFramebuffer(0, 0, framebuffer.Width, framebuffer.Height, 0, 0, framebuffer.Width, framebuffer.Height, OpenTK.Graphics.OpenGL.ClearBufferMask.ColorBufferBit, OpenTK.Graphics.OpenGL.BlitFramebufferFilter.Nearest);
            }
            // Pops the GL attribute stack, so a matching GL.PushAttrib must already have run; this
            // happens even when no blit was done.
            OpenTK.Graphics.OpenGL.GL.PopAttrib();
            OpenTK.Graphics.OpenGL.GL.BindFramebuffer(OpenTK.Graphics.OpenGL.FramebufferTarget.Framebuffer, 0);
        }
    }
}
