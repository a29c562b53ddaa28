namespace Engine.Resources
{
	public abstract partial class MaterialBase
	{
		private string name;

		private ShaderProgram parent = null;

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// The program ShaderProgramBase picked for this material on its first activation.
		/// </summary>
		public ShaderProgram Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}

		/// <summary>
		/// False draws the material unlit, in its diffuse colour.
		/// </summary>
		public bool Lit
		{
			get
			{
				return this.LightingEnabled;
			}
			set
			{
				this.LightingEnabled = value;
			}
		}

		/// <summary>
		/// Whether drawing writes depth.
		/// </summary>
		public bool DepthAffecting
		{
			get
			{
				return this.DepthWrite;
			}
			set
			{
				this.DepthWrite = value;
			}
		}

		/// <summary>
		/// Whether drawing is depth tested.
		/// </summary>
		public bool DepthAffected
		{
			get
			{
				return this.DepthTest;
			}
			set
			{
				this.DepthTest = value;
			}
		}

		/// <summary>
		/// Sets the render state for drawing with this material; alpha fades the diffuse colour.
		/// Each Apply is paired with a Restore once the geometry is drawn. While a shader set is
		/// current (ShaderProgramBase.Current), its program for this material is activated too.
		/// </summary>
		public void Apply(float alpha = 1f)
		{
			MaterialBase.current = this;
			// Uploads leave texturing on; only the textures a material binds draw.
			App.Geometry.SharedResources.Textures.SetTextureEnabled(0, App.Geometry.TextureParameter.GL_TEXTURE_2D, false);
			this.ApplyState(alpha);
			if (ShaderProgramBase.Current != null)
			{
				ShaderProgramBase.Current.Activate(this);
			}
		}

		public void Restore()
		{
			this.RestoreState();
			MaterialBase.current = null;
		}
	}
}
