using System.Drawing;
using OpenTK.Graphics.OpenGL;

namespace App.Graphics
{
    internal partial class FramebufferFactory
    {
        /// <summary>
        /// Directs drawing into the target (its multisample framebuffer when it has one) over its
        /// whole size and sets the clear colour. The viewport and colour state are pushed first;
        /// ResolveFramebuffer pops them.
        /// </summary>
        public override void BindFramebuffer(App.Geometry.FramebufferHandle framebuffer, Color clearColor)
        {
            GL.PushAttrib(AttribMask.ViewportBit | AttribMask.ColorBufferBit);
            if (framebuffer.MultisampleFramebuffer != -1)
            {
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, framebuffer.MultisampleFramebuffer);
            }
            else
            {
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, framebuffer.Framebuffer);
            }
            GL.Viewport(0, 0, framebuffer.Width, framebuffer.Height);
            GL.ClearColor(clearColor);
            framebuffer.IsBound = true;
        }

        /// <summary>
        /// Deletes the framebuffers and renderbuffers; the textures stay with their owners.
        /// </summary>
        public override void DeleteFramebuffer(App.Geometry.FramebufferHandle framebuffer)
        {
            GL.DeleteFramebuffer(framebuffer.Framebuffer);
            if (framebuffer.MultisampleFramebuffer != -1)
            {
                GL.DeleteFramebuffer(framebuffer.MultisampleFramebuffer);
            }
            if (framebuffer.DepthRenderbuffer != -1)
            {
                GL.DeleteRenderbuffer(framebuffer.DepthRenderbuffer);
            }
            if (framebuffer.ColorRenderbuffer != -1)
            {
                GL.DeleteRenderbuffer(framebuffer.ColorRenderbuffer);
            }
            framebuffer.IsCreated = false;
            framebuffer.IsBound = false;
        }
    }
}
