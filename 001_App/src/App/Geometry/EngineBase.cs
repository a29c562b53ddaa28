/*
 * Holds what every rendering engine shares and declares the members a concrete engine such as
 * GlEngine must supply. The constructor and finalizer keep a process-wide count of engines that
 * asked for audio: each one raises the count and initializes the audio system, and the audio
 * system is shut down when that count drops back to zero. StartWindowThread builds a window from a
 * panel on its own STA thread and runs it there, so the caller keeps going while the window's loop
 * runs.
 */
namespace App.Geometry
{
	abstract class EngineBase
	{
		public EngineBase(bool audio = true)
		{
			this.audio = audio;
			// Interlocked keeps the count right when engines are made on different threads, and
			// the finalizer decrements it on the finalizer thread.
			if (audio) { System.Threading.Interlocked.Increment(ref audioEngines); Engine.Resources.AudioSystem.Initialize(); }
		}
		/// <summary>
		/// Runs on the finalizer thread when the engine is collected. The shared audio system is
		/// shut down once the last engine that initialized it is collected.
		/// </summary>
		~EngineBase()
		{
			if (audio && System.Threading.Interlocked.Decrement(ref audioEngines) == 0)
				Engine.Resources.AudioSystem.Shutdown();
		}

		/// <summary>
		/// Remembered so that the finalizer only decrements the count for engines that incremented
		/// it.
		/// </summary>
		private bool audio;
		private static int audioEngines = 0;

		private Engine.Resources.LoaderThreadBase currentDynamicLoadThread = null;
		/// <summary>
		/// Stored and handed back unchanged; nothing in this class starts or stops the thread.
		/// </summary>
		public Engine.Resources.LoaderThreadBase CurrentDynamicLoadThread
		{
			get { return this.currentDynamicLoadThread; }
			set { this.currentDynamicLoadThread = value; }
		}

		public static float QualityScale = 1f;
		public static float QualityOffset = 0f;
		private static float globalQuality = 1f;
		public static float GlobalQuality
		{
			get { return globalQuality; }
			set { globalQuality = value; }
		}
		public BufferAccessor PrimaryWindow = null;
		public BufferAccessor SecondaryWindow = null;
		public abstract bool IsReady();

		public void StartWindowThread(Animation.Panel panel, int width = 640, int height = 480)
		{
			// The window is created from the panel, so the panel takes the requested size.
			panel.Width = width;
			panel.Height = height;
			// The thread runs RunWindowThread and receives the panel as its state object.
			System.Threading.Thread backgroundThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(RunWindowThread));
			backgroundThread.Name = "Threaded Window";
			// The panel's commands open file dialogs on this thread.
			backgroundThread.SetApartmentState(System.Threading.ApartmentState.STA);
			backgroundThread.Start(panel);
		}

		protected void RunWindowThread(object state)
		{
			// CreateWindow is abstract, so the derived engine decides what kind of window the
			// panel becomes.
			IWindow currentThreadWindow = CreateWindow((Animation.Panel)state);
			// This call blocks the window thread until the window's loop returns. After that the
			// reference is cleared and the thread ends.
			currentThreadWindow.Run(60d, 0d);
			currentThreadWindow = null;
		}

		public abstract void Initialize();
		public abstract void Shutdown();

		public abstract void StartRendering();

		public abstract IWindow CreateWindow(Animation.Panel panel);

		public abstract IWindow CreateWindow(int width=640,int height=480,int samples=1,bool fullscreen=false);

		public abstract Engine.Resources.ShaderProgram LoadAsset(string vertexShader, string fragmentShader, bool isFile);

		public abstract LightBase CreateLight(Color42 ambient, Color42 diffuse, Color42 specular, PELRIVIK.Core.Coordinates coordinates, LightAttenuation attenuation = null, float spotFieldOfView = 45f, float spotExponent = 0f);

		public abstract void PushAttributes();

		public abstract void PopAttributes();

		public abstract string GetVendor();

		public abstract string GetRenderer();

		public abstract string GetVersion();

		public abstract string GetExtensions();

		public abstract string GetShadingLanguageVersion();

		public abstract void Clear(bool color, bool depth, bool accumulation, bool stencil);
	}
}
