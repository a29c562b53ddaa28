/*
 * Keeps the pool of the eight fixed-function GL light names and switches GL lighting on and off.
 * The constructor refills a static list with Light7 down to Light0. The in-use count is eight
 * minus the names still free, so a fresh pool reports zero.
 */
using App.Geometry;

namespace Engine.Gl
{
    using System.Collections.Generic;
    using OpenTK.Graphics.OpenGL;

    internal class FixedFunctionLights : LightStore
    {
        // Maximum number of lights available depends on the OpenGLContext.
        private int maxLights = 8;

        public FixedFunctionLights()
        {
            FreeLights.Clear();
            FreeLights.Add(LightName.Light7);
            FreeLights.Add(LightName.Light6);
            FreeLights.Add(LightName.Light5);
            FreeLights.Add(LightName.Light4);
            FreeLights.Add(LightName.Light3);
            FreeLights.Add(LightName.Light2);
            FreeLights.Add(LightName.Light1);
            FreeLights.Add(LightName.Light0);
        }

        /// <summary>
        /// Get number of lights enabled
        /// </summary>
        protected override int AvailableCount()
        {
            return maxLights - FreeLights.Count;
        }

        public override void Enable()
        {
            // The flag check keeps repeated calls from reissuing GL.Enable, and the flag is set
            // only after the GL call.
            if (!enabled)
            {
                GL.Enable(EnableCap.Lighting);
                base.Enable();
            }
        }

        public override void Disable()
        {
            if (enabled)
            {
                GL.Disable(EnableCap.Lighting);
                base.Disable();
            }
        }

        /// <summary>
        /// Static, so every instance shares one pool, and each new instance empties and refills it.
        /// </summary>
        public static List<LightName> FreeLights = new List<LightName>();
    }
}
