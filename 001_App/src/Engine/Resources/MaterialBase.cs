using App.Geometry;
using Tracking;

namespace Engine.Resources
{
	public abstract partial class MaterialBase : ITrackable, IReleasable
	{
		/// <summary>
		/// Gives each material a sequential instanceId in construction order.
		/// </summary>
		private static int instanceCounter = 0;

		private static MaterialBase current = null;

		public static StandardMaterial DefaultMaterial = new StandardMaterial();

		public ShaderProgram Shader;

		private int instanceId;

		protected bool LightingEnabled = true;

		protected ComponentType ShadeModel = ComponentType.neq;

		protected bool CullFace = true;

		protected bool Blended = false;

		protected bool DepthWrite = true;

		protected bool DepthTest = true;

		protected bool AlphaTest = false;

		protected DrawMode Mode = DrawMode.aeo;

		private ShadeMode shadeMode;

		private Projection projection;

		public string TrackingSection
		{
			get
			{
				return "MATERIAL";
			}
		}

		private bool tracking = false;

		public bool Tracking
		{
			get
			{
				return this.tracking;
			}
			set
			{
				this.tracking = value;
			}
		}

		public static MaterialBase Current
		{
			get
			{
				return MaterialBase.current;
			}
		}

		public MaterialBase(bool CullFace = true, bool Blended = false, bool AlphaTest = false, DrawMode Mode = DrawMode.aeo, string Name = "Material")
		{
			this.CullFace = CullFace;
			this.Blended = Blended;
			this.AlphaTest = AlphaTest;
			this.Mode = Mode;
			// Read and increment are separate steps, so concurrent construction can produce
			// duplicate ids.
			this.instanceId = MaterialBase.instanceCounter;
			MaterialBase.instanceCounter++;
			this.Name = Name;
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(this.Name))
			{
				// For example "Engine.Resources.StandardMaterial:Material".
				return base.ToString() + ":" + this.Name;
			}
			return base.ToString();
		}

		/// <summary>
		/// Sets cull, shade, draw mode, shade model, depth test and depth write on every call.
		/// Because of that, RestoreState does not need to reset them.
		/// </summary>
		protected virtual void ApplyState(float alpha = 1f)
		{
			SharedResources.Cameras.__nf3761d2c1b543cc9c02e8573(this.CullFace);
			SharedResources.Cameras.__n35ef99f7718e7d1f065bae63(this.shadeMode, this.projection);
			SharedResources.Cameras.__n72e5025dd48826f3d9edc519(this.Mode);
			SharedResources.Cameras.__n06d128ff550109e4f45ab489(this.ShadeModel);
			SharedResources.Cameras.__n0234829d8b7e1e686ddeab86(this.DepthTest);
			SharedResources.Cameras.__n070d959aedd432b85c464970(this.DepthWrite);
			if (this.AlphaTest)
			{
				SharedResources.Cameras.__n0af35a78a19606a20f7f6ced(true);
			}
		}

		/// <summary>
		/// Turns alpha testing off only if ApplyState turned it on. Depth writes are always
		/// re-enabled, so the next material starts with them on.
		/// </summary>
		protected virtual void RestoreState()
		{
			if (this.AlphaTest)
			{
				SharedResources.Cameras.__n0af35a78a19606a20f7f6ced(false);
			}
			SharedResources.Cameras.__n070d959aedd432b85c464970(true);
		}

		public abstract Animation.ahz.PropertyAnimation CreateAnimation(int duration, int param1 = 0, int param2 = 0);

		public abstract Animation.ahz.PropertyAnimation CreateStaticAnimation(int duration, int param1 = 0, int param2 = 0);

		public abstract Animation.ahz.PropertyAnimation CreateColorAnimation(int duration, Color42 color, int param1 = 0, int param2 = 0);
	}
}
