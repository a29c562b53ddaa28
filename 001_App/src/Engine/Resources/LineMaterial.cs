/*
 * A StandardMaterial for drawn lines that adds a width, smoothing and a stipple pattern (a repeat
 * factor and a 16-bit mask) to the base render state. ApplyState sets the inherited material state
 * first and then the line settings. RestoreState undoes the inherited state and then sets line
 * smoothing, width and stipple back to off, 1 and (1, 255).
 */
using App.Geometry;

namespace Engine.Resources
{
	internal class LineMaterial : StandardMaterial
	{
		private float lineWidth;

		private bool lineSmoothing = false;

		private int patternFactor = 1;

		private short patternMask = 255;

		public float LineWidth
		{
			get
			{
				return this.lineWidth;
			}
			set
			{
				this.lineWidth = value;
			}
		}

		public bool LineSmoothing
		{
			get
			{
				return this.lineSmoothing;
			}
			set
			{
				this.lineSmoothing = value;
			}
		}

		public int LinePatternFactor
		{
			get
			{
				return this.patternFactor;
			}
			set
			{
				this.patternFactor = value;
				// The value is clamped to 1..255, so 0 becomes 1 and 300 becomes 255. Only this
				// setter clamps: the four-argument constructor assigns the field directly.
				if (this.patternFactor < 1)
				{
					this.patternFactor = 1;
				}
				if (this.patternFactor > 255)
				{
					this.patternFactor = 255;
				}
			}
		}

		public short LinePatternMask
		{
			get
			{
				return this.patternMask;
			}
			set
			{
				this.patternMask = value;
			}
		}

		public LineMaterial()
		{
		}

		public LineMaterial(ElementWrapper h)
		{
			h.ApplyTo(this);
		}

		public LineMaterial(Color42 Diffuse, bool Smoothing, float LineWidth, int Factor = 1, short Mask = 255) : base(Diffuse, false, true, true)
		{
			this.lineSmoothing = Smoothing;
			this.lineWidth = LineWidth;
			this.patternFactor = Factor;
			this.patternMask = Mask;
		}

		protected override void ApplyState(float alpha = 1f)
		{
			base.ApplyState(alpha);
			SharedResources.Cameras.SetLineSmooth(this.lineSmoothing);
			SharedResources.Cameras.SetLineWidth(this.lineWidth);
			SharedResources.Cameras.SetLineStipple(this.patternFactor, this.patternMask);
		}

		protected override void RestoreState()
		{
			base.RestoreState();
			SharedResources.Cameras.SetLineSmooth(false);
			SharedResources.Cameras.SetLineWidth(1f);
			SharedResources.Cameras.SetLineStipple(1, 255);
		}
	}
}
