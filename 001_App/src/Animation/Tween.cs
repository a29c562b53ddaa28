using System;
using System.Collections.Generic;
using System.Reflection;

using App.Geometry;

namespace Animation
{
	/// <summary>
	/// Animates a property of an object through a list of key values, one step per frame at the
	/// tween's frame rate, while it sits in the scene graph. A tween that does not loop ends on
	/// its last key and its parent removes it.
	/// </summary>
	public abstract class Tween : Canvas2
	{
		private object target;

		private PropertyInfo property;

		private int frames;

		private double framesPerSecond;

		private double frame;

		private List<object> keys = new List<object>();

		private EasingKind easing;

		private bool looping;

		private bool wrapable;

		protected Tween(object Target, string Property, int Frames, double FramesPerSecond)
			: base("Tween")
		{
			this.target = Target;
			this.property = Target.GetType().GetProperty(Property);
			this.frames = Frames;
			this.framesPerSecond = FramesPerSecond;
		}

		/// <summary>
		/// Starts again from the first key after the last one.
		/// </summary>
		public bool Looping
		{
			get
			{
				return this.looping;
			}
			set
			{
				this.looping = value;
			}
		}

		/// <summary>
		/// The last key leads back to the first, so a looping path closes.
		/// </summary>
		public bool Wrapable
		{
			get
			{
				return this.wrapable;
			}
			set
			{
				this.wrapable = value;
			}
		}

		/// <summary>
		/// The property's value now.
		/// </summary>
		protected object Value
		{
			get
			{
				return this.property.GetValue(this.target, null);
			}
		}

		/// <summary>
		/// Runs through the points, evenly spread over the frames.
		/// </summary>
		public void SetPath(bool Looping, bool Wrapable, int Frames, params CoordinatePrimitive2[] Points)
		{
			this.looping = Looping;
			this.wrapable = Wrapable;
			SetKeys(Frames, EasingKind.Linear, Points);
		}

		/// <summary>
		/// Runs from the property's value now to Target.
		/// </summary>
		public void MoveTo(int Frames, CoordinatePrimitive2 Target)
		{
			SetKeys(Frames, EasingKind.Linear, Value, Target);
		}

		/// <summary>
		/// Runs from the property's value now through the points, eased over the whole run.
		/// </summary>
		public void Follow(int Frames, EasingKind Easing, params CoordinatePrimitive2[] Points)
		{
			List<object> keys = new List<object>();
			keys.Add(Value);
			keys.AddRange(Points);
			SetKeys(Frames, Easing, keys.ToArray());
		}

		/// <summary>
		/// Replaces the keys and starts over at the first one.
		/// </summary>
		protected void SetKeys(int Frames, EasingKind Easing, params object[] Keys)
		{
			this.frames = Frames;
			this.easing = Easing;
			this.keys = new List<object>(Keys);
			this.frame = 0d;
		}

		/// <summary>
		/// The value weight of the way from one key to the next; weight runs from 0 to 1.
		/// </summary>
		protected abstract object Interpolate(object from, object to, double weight);

		public override bool Animate(Canvas canvas, double elapsed)
		{
			if (this.keys.Count == 0 || this.frames <= 0)
			{
				return false;
			}
			this.frame += elapsed * this.framesPerSecond;
			bool ended = false;
			if (this.frame >= this.frames)
			{
				if (this.looping)
				{
					this.frame %= this.frames;
				}
				else
				{
					this.frame = this.frames;
					ended = true;
				}
			}
			double progress = Ease(this.frame / this.frames);
			// A single key is held for the whole run.
			int steps = Math.Max(1, this.wrapable ? this.keys.Count : this.keys.Count - 1);
			double position = progress * steps;
			int index = Math.Min((int)position, steps - 1);
			object value = Interpolate(this.keys[index], this.keys[(index + 1) % this.keys.Count], position - index);
			this.property.SetValue(this.target, value, null);
			return !ended;
		}

		private double Ease(double progress)
		{
			switch (this.easing)
			{
				case EasingKind.EaseIn:
					return progress * progress;
				case EasingKind.EaseOut:
					return 1d - (1d - progress) * (1d - progress);
				case EasingKind.EaseInOut:
					return progress * progress * (3d - 2d * progress);
				default:
					return progress;
			}
		}
	}
}
