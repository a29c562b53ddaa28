using System.Drawing;

using App.Geometry;

namespace Animation
{
	/// <summary>
	/// A render target as a named container node: a window or an off-screen surface. Rendering it
	/// clears the target with ClearColor and draws the children.
	/// </summary>
	public abstract class AnimationSettings : Canvas2
	{
		/// <summary>
		/// Set while the lights of the camera being drawn are on. A material that switches
		/// lighting off for itself switches it back on afterwards only while this is set.
		/// </summary>
		public static bool Lighting;

		private Color clearColor;

		protected AnimationSettings(string Name)
			: base(Name)
		{
		}

		public Color ClearColor
		{
			get
			{
				return this.clearColor;
			}
			set
			{
				this.clearColor = value;
			}
		}

		public override void Render(Canvas canvas)
		{
			if (Visible)
			{
				ClearTarget();
				RenderChildren(canvas);
			}
		}

		/// <summary>
		/// Clears the target before its children are drawn.
		/// </summary>
		public abstract void ClearTarget();

		/// <summary>
		/// Maps a pointer position on the target into GL pixels of the target, which is what
		/// cameras unproject. Pointer positions are already in GL window pixels (origin bottom
		/// left), so a window passes them through.
		/// </summary>
		public virtual Vector3 TransformPoint(Vector3 point)
		{
			return point;
		}
	}
}
