/*
 * Implements the render-state contract with direct OpenGL calls through OpenTK: toggling and
 * loading clip planes, reading and setting the viewport, and scissoring. Each method acts on the
 * GL context current on the calling thread, and ResetRenderState undoes only the scissor test.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using App.Geometry;
using PELRIVIK.Core;

namespace App.Graphics
{
    class GlRenderStateOperations : RenderStateOperations
    {
        public override void SetCapability(int id, bool enable)
        {
            // Ids 0 to 5 select clip planes 0 to 5; any other id keeps this ClipPlane0 default, so
            // it toggles plane 0.
            EnableCap cap = EnableCap.ClipPlane0;
            switch (id)
            {
                case 0:
                    cap = EnableCap.ClipPlane0;
                    break;
                case 1:
                    cap = EnableCap.ClipPlane1;
                    break;
                case 2:
                    cap = EnableCap.ClipPlane2;
                    break;
                case 3:
                    cap = EnableCap.ClipPlane3;
                    break;
                case 4:
                    cap = EnableCap.ClipPlane4;
                    break;
                case 5:
                    cap = EnableCap.ClipPlane5;
                    break;
            }

            if (enable)
            {
                GL.Enable(cap);
            }
            else
            {
                GL.Disable(cap);
            }
        }

        public override void SetClipPlane(int plane, ClipEquation equation)
        {
            // plane is cast straight to ClipPlaneName, so it must already be the GL enum value
            // (ClipPlane0 and up), not the 0 to 5 index SetCapability takes; the four coefficients
            // go over as one array.
            GL.ClipPlane((ClipPlaneName)plane, equation.ToArray());
        }

        public override int[] GetViewport()
        {
            int[] viewport = new int[4];
            // GL fills the four entries as x, y, width, height.
            GL.GetInteger(GetPName.Viewport, viewport);
            return viewport;
        }

        public override void SetViewport(int x, int y, int width, int height) { GL.Viewport(x, y, width, height); }

        public override void SetScissor(int x, int y, int width, int height) { GL.Scissor(x, y, width, height); }

        public override void EnableScissorTest()
        {
            GL.Enable(EnableCap.ScissorTest);
        }

        public override void ResetRenderState()
        {
            // Only the scissor test is switched off; clip planes and the viewport stay as they
            // were.
            GL.Disable(EnableCap.ScissorTest);
        }
    }
}
