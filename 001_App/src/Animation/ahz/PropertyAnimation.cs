using App.Geometry;

namespace Animation.ahz
{
	/// <summary>
	/// Animates a Color42 property, such as a material's Diffuse. In the builders, EaseIn and
	/// EaseOut other than 0 ease the start and the end of the run.
	/// </summary>
	public class PropertyAnimation : Tween
	{
		public PropertyAnimation(object Target, string Property, int Frames, double FramesPerSecond)
			: base(Target, Property, Frames, FramesPerSecond)
		{
		}

		/// <summary>
		/// Runs from the colour now, fully transparent, to the colour now.
		/// </summary>
		public void FadeIn(int Frames, int EaseIn, int EaseOut)
		{
			Color42 color = (Color42)Value;
			SetKeys(Frames, Easing(EaseIn, EaseOut), new Color42(color.Red, color.Green, color.Blue, 0f), new Color42(color));
		}

		/// <summary>
		/// Runs from the colour now to the same colour fully transparent.
		/// </summary>
		public void FadeOut(int Frames, int EaseIn, int EaseOut)
		{
			Color42 color = (Color42)Value;
			SetKeys(Frames, Easing(EaseIn, EaseOut), new Color42(color), new Color42(color.Red, color.Green, color.Blue, 0f));
		}

		/// <summary>
		/// Runs from the colour now to Color.
		/// </summary>
		public void FadeTo(int Frames, Color42 Color, int EaseIn, int EaseOut)
		{
			SetKeys(Frames, Easing(EaseIn, EaseOut), new Color42((Color42)Value), new Color42(Color));
		}

		protected override object Interpolate(object from, object to, double weight)
		{
			return (float)(1d - weight) * (Color42)from + (float)weight * (Color42)to;
		}

		private static EasingKind Easing(int easeIn, int easeOut)
		{
			if (easeIn != 0)
			{
				return easeOut != 0 ? EasingKind.EaseInOut : EasingKind.EaseIn;
			}
			return easeOut != 0 ? EasingKind.EaseOut : EasingKind.Linear;
		}
	}
}
