/*
 * The OpenGL implementation of EngineBase. The constructor puts GL-backed objects into
 * App.Geometry.SharedResources, hooks the asset manager's load event, and creates a resource
 * loader unless the engine runs single-threaded. Initialize builds the two BufferAccessors from
 * SharedContext and sets the starting GL state. Asset loads then go either to the loader's queue
 * or run right away. Shutdown stops the loader loop, disposes textures and unhooks the event.
 */
using OpenTK.Audio;
using OpenTK.Graphics.OpenGL;

namespace Engine.Gl
{
	partial class GlEngine : App.Geometry.EngineBase
	{
		public GlEngine(bool audio = true)
			: base(audio)
		{
			App.Geometry.SharedResources.Scene = new Engine.Gl.GlTranslator();
			App.Geometry.SharedResources.Cameras = new Engine.Gl.OpenGlRenderState();
			App.Geometry.SharedResources.Primitives = new App.Graphics.GlRenderStateOperations();
			App.Geometry.SharedResources.Textures = new App.Graphics.GlTextureOperations();
			App.Geometry.SharedResources.Lights = new Engine.Gl.FixedFunctionLights();
			App.Geometry.SharedResources.Materials = new App.Graphics.FramebufferFactory();
			App.Geometry.SharedResources.EffectSet = new App.Graphics.EventDispatcher();
			App.Geometry.SharedResources.ModelSet = new App.Graphics.MessageDispatcher();
			App.Geometry.SharedResources.SoundBank = new Implementations.PreferenceStore();
			App.Geometry.SharedResources.ShaderSet = new Implementations.StateStore();
			App.Geometry.SharedResources.FontCache = new Implementations.Scene2();
			Engine.Resources.AssetManager.DynamicAssetLoader += new Engine.Resources.LoadNotifier(this.OnDynamicAssetLoad);
			// The loader is created but not started here (StartNow is false).
			if (!App.Geometry.EngineFlags.SingleThreaded) ResourceLoader = new App.Graphics.ResourceLoaderThread(false);
		}

		public App.Graphics.ResourceLoaderThread ResourceLoader = null;
		private bool initialized = false;

		/// <summary>
		/// Setup runs until it succeeds once. An exception during setup is logged, and the engine
		/// does not count as initialized.
		/// </summary>
		public override void Initialize()
		{
			if (!initialized)
			{
				try
				{
					// SharedContext is passed as a factory, so every buffer these accessors make
					// is a VboRenderBuffer.
					PrimaryWindow = new App.Geometry.BufferAccessor(this.SharedContext);
					SecondaryWindow = new App.Geometry.BufferAccessor(this.SharedContext);
					this.StartRendering();
					// Only set after StartRendering returns, so a throw leaves IsReady false and a
					// later call tries again.
					initialized = true;
				}
				catch (System.Exception ex)
				{
					System.Console.WriteLine("Could not initialize the engine: " + ex.Message);
				}
			}
		}

		public override App.Geometry.IWindow CreateWindow(Animation.Panel panel)
		{
			// The panel is cast to ExtendedWindowSettings, so it must be one.
			if (panel != null) return new bj.PlatformWindow((Animation.ExtendedWindowSettings)panel);
			return null;
		}

		public override App.Geometry.IWindow CreateWindow(int width, int height, int samples, bool fullscreen = false)
		{
			// A null GraphicsMode is passed through to the window.
			bj.PlatformWindow window = new bj.PlatformWindow(width, height, samples, (OpenTK.Graphics.GraphicsMode)null);
			if (fullscreen) window.WindowState = OpenTK.WindowState.Fullscreen;
			return window;
		}

		public override App.Geometry.LightBase CreateLight(App.Geometry.Color42 ambient, App.Geometry.Color42 diffuse, App.Geometry.Color42 specular, PELRIVIK.Core.Coordinates coordinates, App.Geometry.LightAttenuation attenuation = null, float spotFieldOfView = 45f, float spotExponent = 0f)
		{
			return new Engine.Gl.GlLight(ambient, diffuse, specular, coordinates, attenuation, spotFieldOfView, spotExponent);
		}

		public override void PushAttributes()
		{
			OpenTK.Graphics.OpenGL.GL.PushAttrib(OpenTK.Graphics.OpenGL.AttribMask.AllAttribBits);
		}

		public override void PopAttributes()
		{
			OpenTK.Graphics.OpenGL.GL.PopAttrib();
		}

		public override void Clear(bool color, bool depth, bool accumulation, bool stencil)
		{
			// The first flag is assigned and the rest are OR-ed in. For example, color plus depth
			// gives ColorBufferBit | DepthBufferBit.
			ClearBufferMask flags = 0;
			if (color) flags = ClearBufferMask.ColorBufferBit;
			if (depth)
			{
				flags |= ClearBufferMask.DepthBufferBit;
				// GL skips clearing depth while depth writes are off, so the depth mask is turned
				// on through the shared render state.
				App.Geometry.SharedResources.Cameras.SetDepthMask(true);
			}
			if (accumulation) flags |= ClearBufferMask.AccumBufferBit;
			if (stencil) flags |= ClearBufferMask.StencilBufferBit;
			OpenTK.Graphics.OpenGL.GL.Clear(flags);
		}

		public override bool IsReady()
		{
			return initialized;
		}

		/// <summary>
		/// Sets the GL state that OpenGlRenderState's cached flags start from.
		/// </summary>
		public override void StartRendering()
		{
			OpenTK.Graphics.OpenGL.GL.ClearColor(0f, 0f, 0f, 1f);
			OpenTK.Graphics.OpenGL.GL.ClearDepth(1d);
			// Depth testing uses Lequal, so a fragment at the same depth as the stored value still
			// passes.
			OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.DepthTest);
			OpenTK.Graphics.OpenGL.GL.DepthFunc(DepthFunction.Lequal);
			OpenTK.Graphics.OpenGL.GL.DepthMask(true);
			OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.CullFace);
			OpenTK.Graphics.OpenGL.GL.CullFace(CullFaceMode.Back);
			OpenTK.Graphics.OpenGL.GL.ShadeModel(ShadingModel.Smooth);
			OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.Normalize);
			OpenTK.Graphics.OpenGL.GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
			// The blend function is chosen here, but blending itself is not enabled in this
			// method.
			OpenTK.Graphics.OpenGL.GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
		}

		public override void Shutdown()
		{
			// Ends the resource loader's loop.
			App.Geometry.EngineFlags.Running = false;
			Engine.Resources.Texture2.DisposeAll();
			// Removing a new delegate for the same method and target works, because delegates
			// compare by target and method.
			Engine.Resources.AssetManager.DynamicAssetLoader -= new Engine.Resources.LoadNotifier(this.OnDynamicAssetLoad);
		}

		public override Engine.Resources.ShaderProgram LoadAsset(string vertexShader, string fragmentShader, bool isFile)
		{
			return new Engine.Gl.GlslProgram(vertexShader, fragmentShader, isFile);
		}

		public override string GetVendor()
		{
			return OpenTK.Graphics.OpenGL.GL.GetString(StringName.Vendor);
		}

		public override string GetRenderer()
		{
			return OpenTK.Graphics.OpenGL.GL.GetString(StringName.Renderer);
		}

		public override string GetVersion()
		{
			return OpenTK.Graphics.OpenGL.GL.GetString(StringName.Version);
		}

		public override string GetExtensions()
		{
			return OpenTK.Graphics.OpenGL.GL.GetString(StringName.Extensions);
		}

		public override string GetShadingLanguageVersion()
		{
			return OpenTK.Graphics.OpenGL.GL.GetString(StringName.ShadingLanguageVersion);
		}

		/// <summary>
		/// Every shape's render buffer comes from here (PrimaryWindow / SecondaryWindow).
		/// </summary>
		protected App.Geometry.RenderBuffer SharedContext(object reference, App.Geometry.PrimitiveType2 primitive, int count)
		{
			// Count is passed straight on. BufferedRenderBuffer turns it into array sizes based on
			// the primitive.
			return new Engine.Gl.VboRenderBuffer(reference, primitive, count);
		}

		/// <summary>
		/// Loads run on the resource loader thread when there is one, else right away on the caller's.
		/// </summary>
		protected void OnDynamicAssetLoad(Engine.Resources.LoadCallback load)
		{
			if (ResourceLoader != null)
			{
				// The list is locked because other threads can add while the loader thread is
				// working through it.
				lock (ResourceLoader.PendingActions)
				{
					ResourceLoader.PendingActions.Add(load);
				}
			}
			else
			{
				load();
			}
		}
	}
}
