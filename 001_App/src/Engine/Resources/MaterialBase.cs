/*
 * Holds the render state that materials share: face culling, shade mode, texture blend mode, depth
 * function, depth test and depth write, and alpha test. ApplyState pushes this state to
 * SharedResources.Cameras. The subclasses shown override ApplyState and RestoreState and call the
 * base version first. Concrete subclasses must supply three animation builders. Each construction
 * takes the next value of a static counter as its instance id.
 */
using App.Geometry;
using Tracking;

namespace Engine.Resources
{
	public abstract partial class MaterialBase : ITrackable, IReleasable
	{
		private static int instanceCounter = 0;

		private static MaterialBase current = null;

		public static StandardMaterial DefaultMaterial = new StandardMaterial();

		public ShaderProgram Shader;

		private int instanceId;

		protected bool LightingEnabled = true;

		protected ComponentType ShadeModel = ComponentType.LessOrEqual;

		protected bool CullFace = true;

		protected bool Blended = false;

		protected bool DepthWrite = true;

		protected bool DepthTest = true;

		protected bool AlphaTest = false;

		protected DrawMode Mode = DrawMode.Modulate;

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

		public MaterialBase(bool CullFace = true, bool Blended = false, bool AlphaTest = false, DrawMode Mode = DrawMode.Modulate, string Name = "Material")
		{
			this.CullFace = CullFace;
			this.Blended = Blended;
			this.AlphaTest = AlphaTest;
			this.Mode = Mode;
			// Ids follow construction order: the first material gets 0, the next 1, and so on.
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
				return base.ToString() + ":" + this.Name;
			}
			return base.ToString();
		}

		protected virtual void ApplyState(float alpha = 1f)
		{
			SharedResources.Cameras.SetCullFace(this.CullFace);
			SharedResources.Cameras.SetShadeMode(this.shadeMode, this.projection);
			SharedResources.Cameras.SetTextureBlendMode(this.Mode);
			SharedResources.Cameras.SetDepthFunc(this.ShadeModel);
			SharedResources.Cameras.SetDepthTest(this.DepthTest);
			SharedResources.Cameras.SetDepthMask(this.DepthWrite);
			// Alpha test is only switched on here, never off. RestoreState turns it off again.
			if (this.AlphaTest)
			{
				SharedResources.Cameras.SetAlphaTest(true);
			}
		}

		/// <summary>
		/// Only alpha test (when this material turned it on) and the depth mask are reset. Culling,
		/// depth test, depth function and the other states stay as they are until the next
		/// ApplyState.
		/// </summary>
		protected virtual void RestoreState()
		{
			if (this.AlphaTest)
			{
				SharedResources.Cameras.SetAlphaTest(false);
			}
			SharedResources.Cameras.SetDepthMask(true);
		}

		public abstract Animation.ahz.PropertyAnimation CreateAnimation(int duration, int param1 = 0, int param2 = 0);

		public abstract Animation.ahz.PropertyAnimation CreateStaticAnimation(int duration, int param1 = 0, int param2 = 0);

		public abstract Animation.ahz.PropertyAnimation CreateColorAnimation(int duration, Color42 color, int param1 = 0, int param2 = 0);
	}
}
