/*
 * Binds the engine to OpenTK's GL. At construction, GlEngine registers GL-backed implementations
 * into SharedResources. Initialize then reads the GL version string, picks buffer-object or array
 * geometry factories for the two windows, and starts rendering. The class also creates windows and
 * lights, pushes and pops attributes, and clears buffers. Lights share a static pool of
 * fixed-function light names in GlLights, and a GlLight hands its name back to that pool on
 * Unregister.
 */
using Engine.Resources;
using Animation;
using App.Geometry;
using App.Graphics;
using Implementations;
using bj;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using PELRIVIK.Core;

namespace App.Rendering
{
    using System;
    using System.Collections.Generic;

    internal class GlTransform : Engine.Gl.GlTranslator
    {
        /// <summary>
        /// Each translation goes straight to GL and multiplies whichever matrix is current.
        /// </summary>
        public override void Translate(Vector3 offset)
        {
            GL.Translate(offset.X, offset.Y, offset.Z);
        }

        public override void Translate(double x, double y, double z)
        {
            GL.Translate(x, y, z);
        }

        private Matrix4 matrix;
    }

    internal partial class GlEngine : Engine.Gl.GlEngine
    {
        public GlEngine(bool audio = true) 
            : base(audio)
        {
            // Fills SharedResources before anything else can reach it. It then hooks
            // OnDynamicAssetLoad to the asset loader and starts a background loader thread unless
            // EngineFlags turns dynamic loading off.
            SharedResources.Scene = new GlTransform();
            SharedResources.Cameras = new GlRenderState();
            SharedResources.Primitives = new GlRenderStateOperations();
            SharedResources.Textures = new GlTextureOperations();
            SharedResources.Lights = new GlLights();
            SharedResources.Materials = new FramebufferFactory();
            SharedResources.EffectSet = new EventDispatcher();
            SharedResources.ModelSet = new MessageDispatcher();
            SharedResources.SoundBank = new PreferenceStore();
            SharedResources.ShaderSet = new StateStore();
            SharedResources.FontCache = new Scene2();
            AssetManager.DynamicAssetLoader += new LoadNotifier(OnDynamicAssetLoad);
            if (!EngineFlags.DisableDynamicLoading)
            {
                CurrentDynamicLoadThread = new ResourceLoaderThread(false);
            }
        }

        public override void Initialize()
        {
            // Runs once. initialized is set only after StartRendering returns, so a call that
            // throws leaves it false and the next call tries again.
            if (!initialized)
            {
                try
                {
                    string version = GetVersion();
                    // An empty version string falls back to 2.0.
                    if (version == "")
                    {
                        glVersion = 2f;
                    }
                    else
                    {
                        // Takes the first major.minor pair, e.g. "3.3.0 build 12" gives "3.3" and
                        // glVersion 3.3. Text without such a pair also falls back to 2.0.
                        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(version, @"\d+\.\d+");
                        if (match.Success)
                        {
                            // InvariantCulture keeps the dot as the decimal separator whatever the
                            // system locale.
                            glVersion = Convert.ToSingle(match.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            glVersion = 2f;
                        }
                    }
                    // The primary window gets buffer objects only when GL is at least 1.5 and the
                    // flag allows it, e.g. version 1.4 with the flag on still gets array geometry.
                    // The secondary window follows the flag alone.
                    if ((glVersion >= 1.5) && EngineFlags.UseVertexBufferObjects)
                    {
                        PrimaryWindow = new BufferAccessor(CreateVboGeometry);
                    }
                    else
                    {
                        PrimaryWindow = new BufferAccessor(CreateArrayGeometry);
                    }
                    if (EngineFlags.UseVertexBufferObjects)
                    {
                        SecondaryWindow = new BufferAccessor(CreateVboGeometry);
                    }
                    else
                    {
                        SecondaryWindow = new BufferAccessor(CreateArrayGeometry);
                    }
                    StartRendering();
                    initialized = true;
                }
                catch (System.Exception ex)
                {
                    // Failures are written to the console and not rethrown, and glVersion is reset
                    // to 2.0.
                    System.Console.WriteLine("Could not initialize the engine: " + ex.Message);
                    glVersion = 2f;
                }
            }
        }

        public override IWindow CreateWindow(Panel panel)
        {
            // A null panel gives a null window. Any other panel is cast to ExtendedWindowSettings,
            // so a panel of another type makes the cast throw.
            if (panel != null)
            {
                return new PlatformWindow((ExtendedWindowSettings)panel);
            }
            return null;
        }

        public override IWindow CreateWindow(int width, int height, int bitsPerPixel, bool useStencil = false)
        {
            GraphicsMode defaultGraphicsMode = GraphicsMode.Default;
            // Keeps the default color and depth formats and asks for 4 samples. With useStencil
            // the stencil depth is raised to at least 8 bits, e.g. a default of 0 becomes 8 and a
            // default of 16 stays 16.
            GraphicsMode graphicsMode = new GraphicsMode(defaultGraphicsMode.ColorFormat, defaultGraphicsMode.Depth, useStencil ? System.Math.Max(8, defaultGraphicsMode.Stencil) : defaultGraphicsMode.Stencil, 4);
            return new PlatformWindow(width, height, bitsPerPixel, graphicsMode);
        }

        public override LightBase CreateLight(Color42 ambient, Color42 diffuse, Color42 specular, Coordinates coordinates, LightAttenuation attenuation = null, float spotFieldOfView = 45f, float spotExponent = 0f)
        {
            return new GlLight(ambient, diffuse, specular, coordinates, attenuation, spotFieldOfView, spotExponent);
        }

        public override void PushAttributes()
        {
            // Saves every attribute group on GL's attribute stack, so each call must be matched by
            // PopAttributes.
            GL.PushAttrib(AttribMask.AllAttribBits);
        }

        public override void PopAttributes()
        {
            GL.PopAttrib();
        }

        public override void Clear(bool color, bool depth, bool accum, bool stencil)
        {
            // Builds one mask from the requested buffers so GL clears them all in a single call.
            // With all four false the mask stays zero.
            ClearBufferMask mask = 0;
            if (color)
            {
                mask = ClearBufferMask.ColorBufferBit;
            }
            if (depth)
            {
                mask |= ClearBufferMask.DepthBufferBit;
                // GL clears the depth buffer only where depth writes are allowed, so the depth
                // mask is turned on through the shared state object first.
                SharedResources.Cameras.SetDepthMask(true);
            }
            if (accum)
            {
                mask |= ClearBufferMask.AccumBufferBit;
            }
            if (stencil)
            {
                mask |= ClearBufferMask.StencilBufferBit;
            }
            GL.Clear(mask);
        }

        private float glVersion;
        private bool initialized;
    }

    internal class GlLight : Engine.Gl.GlLight
    {
        public GlLight(Color42 Ambient, Color42 Diffuse, Color42 Specular, Coordinates Coordinates, LightAttenuation Attenuation = null, float SpotFieldOfView = 45, float SpotExponent = 0) : base(Ambient, Diffuse, Specular, Coordinates, Attenuation, SpotFieldOfView, SpotExponent)
        {

        }

        public override void Unregister()
        {
            // Puts this light's name back into the static GlLights pool, which lowers
            // GlLights.ActiveCount by one. A light without a name does nothing.
            if (hasLightName)
            {
                GlLights.FreeLights.Add(lightName);
            }
        }

        private LightName lightName;
        private bool hasLightName;
    }

    internal class GlLights : LightStore
    {
        // Maximum number of lights available depends on the OpenGLContext.
        private int maxLights = 8;

        public GlLights()
        {
            // FreeLights is static, so clearing it first keeps a second GlLights from adding the
            // eight names again. Names go in from Light7 down to Light0, so Light0 ends up last in
            // the list.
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
            // Eight minus the free names, e.g. a fresh pool gives 0 and a pool with three names
            // taken out gives 3.
            return maxLights - FreeLights.Count;
        }

        public override void Disable()
        {
            // Turns GL lighting off only when the flag says it is on, then clears the flag.
            if (enabled)
            {
                GL.Disable(EnableCap.Lighting);
                base.Disable();
            }
        }

        public static List<LightName> FreeLights = new List<LightName>();
    }
}
