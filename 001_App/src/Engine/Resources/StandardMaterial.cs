/*
 * A material with ambient, diffuse, specular and emission colours, a shininess value and blend
 * source and destination channels, built on MaterialBase's render state. ApplyState pushes colours
 * and blending to SharedResources.Cameras and may switch lighting off through
 * SharedResources.Lights. It records whether lighting was on, so RestoreState can turn blending
 * off and decide whether to bring lighting back. The three animation builders animate the Diffuse
 * property through PropertyAnimation.
 */
using App.Geometry;

namespace Engine.Resources
{
	public class StandardMaterial : MaterialBase
	{
		private Color42 ambient;

		private Color42 diffuse;

		private Color42 specular;

		private Color42 emission;

		private int shininess = 10;

		public ChannelIndex SrcBlend = ChannelIndex.Blue;

		public ChannelIndex DstBlend = ChannelIndex.Alpha;

		private bool lightingWasEnabled;

		public Color42 Ambient
		{
			get
			{
				return this.ambient;
			}
			set
			{
				this.ambient = value;
			}
		}

		public Color42 Diffuse
		{
			get
			{
				return this.diffuse;
			}
			set
			{
				this.diffuse = value;
			}
		}

		public Color42 Specular
		{
			get
			{
				return this.specular;
			}
			set
			{
				this.specular = value;
			}
		}

		public Color42 Emission
		{
			get
			{
				return this.emission;
			}
			set
			{
				this.emission = value;
			}
		}

		public int Shininess
		{
			get
			{
				return this.shininess;
			}
			set
			{
				this.shininess = value;
			}
		}

		/// <summary>
		/// The flags MaterialBase keeps in protected fields of the same names, open to callers.
		/// </summary>
		public new bool CullFace
		{
			get
			{
				return base.CullFace;
			}
			set
			{
				base.CullFace = value;
			}
		}

		public new bool AlphaTest
		{
			get
			{
				return base.AlphaTest;
			}
			set
			{
				base.AlphaTest = value;
			}
		}

		public new bool Blended
		{
			get
			{
				return base.Blended;
			}
			set
			{
				base.Blended = value;
			}
		}

		public StandardMaterial()
		{
			this.ambient = new Color42(DefaultColors.DarkGray);
			this.diffuse = new Color42(DefaultColors.White);
			this.specular = new Color42(DefaultColors.White);
			this.emission = new Color42(DefaultColors.Black);
		}

		public StandardMaterial(ElementWrapper h)
		{
			this.ambient = new Color42(DefaultColors.DarkGray);
			this.diffuse = new Color42(DefaultColors.White);
			this.specular = new Color42(DefaultColors.White);
			this.emission = new Color42(DefaultColors.Black);
			h.ApplyTo(this);
		}

		/// <summary>
		/// A null Diffuse becomes white. Ambient is the diffuse scaled by 0.5, specular is the
		/// diffuse scaled by 1.5, and emission is black. The base defaults are used first, and then
		/// alpha test, culling and depth test are set from the arguments.
		/// </summary>
		public StandardMaterial(Color42 Diffuse, bool AlphaTest = false, bool CullFace = true, bool DepthAffected = true)
		{
			if (Diffuse == null)
			{
				this.diffuse = new Color42(DefaultColors.White);
			}
			else
			{
				this.diffuse = new Color42(Diffuse);
			}
			this.ambient = new Color42(Color42.Scale(this.diffuse, 0.5f));
			this.specular = new Color42(Color42.Scale(this.diffuse, 1.5f));
			this.emission = new Color42(DefaultColors.Black);
			this.AlphaTest = AlphaTest;
			this.CullFace = CullFace;
			this.DepthTest = DepthAffected;
		}

		/// <summary>
		/// Unlike the base default, CullFace defaults to false here. Each null colour is replaced
		/// by its default (dark gray ambient, white diffuse and specular, black emission) before it
		/// is wrapped in a new Color42.
		/// </summary>
		public StandardMaterial(Color42 Ambient, Color42 Diffuse, Color42 Specular = null, Color42 Emission = null, int Shininess = 10, bool Blended = false, bool AlphaTest = false, bool CullFace = false, DrawMode Mode = DrawMode.Modulate) : base(CullFace, Blended, AlphaTest, Mode, "Material")
		{
			if (Ambient == null)
			{
				Ambient = new Color42(DefaultColors.DarkGray);
			}
			if (Diffuse == null)
			{
				Diffuse = new Color42(DefaultColors.White);
			}
			if (Specular == null)
			{
				Specular = new Color42(DefaultColors.White);
			}
			if (Emission == null)
			{
				Emission = new Color42(DefaultColors.Black);
			}
			this.ambient = new Color42(Ambient);
			this.diffuse = new Color42(Diffuse);
			this.specular = new Color42(Specular);
			this.emission = new Color42(Emission);
			this.shininess = Shininess;
		}

		protected override void ApplyState(float alpha = 1f)
		{
			// The base state does not use alpha, so 1 is passed. Blending is needed when alpha is
			// below 1 or the material is Blended: an alpha of 0.5 forces it even when Blended is
			// false.
			base.ApplyState(1f);
			bool blended = this.Blended;
			bool translucent;
			if (alpha >= 1f)
			{
				translucent = blended;
			}
			else
			{
				translucent = true;
			}
			bool useBlending = translucent;
			// This is read before a possible Disable, so it holds the lighting state from before
			// this material was applied.
			this.lightingWasEnabled = SharedResources.Lights.Enabled;
			if (this.lightingWasEnabled && !this.LightingEnabled)
			{
				SharedResources.Lights.Disable();
			}
			// Lit path: the full material colours are set. The current colour's alpha is the
			// diffuse alpha times alpha, so 0.8 × 0.5 gives 0.4.
			if (SharedResources.Lights.Enabled)
			{
				SharedResources.Cameras.SetMaterial(this.ambient, this.diffuse, this.specular, this.emission, this.shininess);
				SharedResources.Cameras.SetColor4(this.diffuse.Red, this.diffuse.Green, this.diffuse.Blue, this.diffuse.Alpha * alpha);
				// Blending is also turned on when the four colour alphas add up to less than 4.
				// For example, 1 + 1 + 1 + 0.5 = 3.5.
				if (useBlending || this.diffuse.Alpha + this.ambient.Alpha + this.specular.Alpha + this.emission.Alpha < 4f)
				{
					SharedResources.Cameras.SetBlendChannels(true, this.SrcBlend, this.DstBlend);
				}
				// Returning here stops the unlit colour and blend setup below from running.
				return;
			}
			// Unlit path: only the colour is set. Blending depends on the diffuse alpha and
			// Blended. An alpha argument below 1 scales the colour but does not turn blending on
			// by itself here.
			SharedResources.Cameras.SetColor4(this.diffuse.Red, this.diffuse.Green, this.diffuse.Blue, this.diffuse.Alpha * alpha);
			if (this.diffuse.Alpha < 1f || this.Blended)
			{
				SharedResources.Cameras.SetBlendChannels(true, this.SrcBlend, this.DstBlend);
			}
		}

		protected override void RestoreState()
		{
			base.RestoreState();
			// Blending is always turned off, using the same Blue/Alpha channels that the fields
			// default to.
			SharedResources.Cameras.SetBlendChannels(false, ChannelIndex.Blue, ChannelIndex.Alpha);
			if (!this.LightingEnabled && this.lightingWasEnabled)
			{
				// Lighting comes back only if this material switched it off and Lighting is set.
				if (Animation.AnimationSettings.Lighting)
				{
					SharedResources.Lights.Enable();
				}
			}
		}

		public override Animation.ahz.PropertyAnimation CreateAnimation(int duration, int param1 = 0, int param2 = 0)
		{
			// All three animation builders target the Diffuse property and never loop; only the fade
			// call differs.
			Animation.ahz.PropertyAnimation animation = new Animation.ahz.PropertyAnimation(this, "Diffuse", duration, 60.0)
			{
				Looping = false,
				Wrapable = false
			};
			animation.FadeIn(duration, param1, param2);
			return animation;
		}

		public override Animation.ahz.PropertyAnimation CreateStaticAnimation(int duration, int param1 = 0, int param2 = 0)
		{
			Animation.ahz.PropertyAnimation animation = new Animation.ahz.PropertyAnimation(this, "Diffuse", duration, 60.0)
			{
				Looping = false,
				Wrapable = false
			};
			animation.FadeOut(duration, param1, param2);
			return animation;
		}

		public override Animation.ahz.PropertyAnimation CreateColorAnimation(int duration, Color42 color, int param1 = 0, int param2 = 0)
		{
			Animation.ahz.PropertyAnimation animation = new Animation.ahz.PropertyAnimation(this, "Diffuse", duration, 60.0)
			{
				Looping = false,
				Wrapable = false
			};
			animation.FadeTo(duration, color, param1, param2);
			return animation;
		}
	}
}
