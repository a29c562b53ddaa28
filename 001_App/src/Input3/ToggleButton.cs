using App.Geometry;
using Engine.Resources;

namespace Input3
{
	/// <summary>
	/// A button that stays pressed: it shows its style's Normal look, or its Highlight look while
	/// Selected. A click does not change Selected by itself; the PointerClick handler decides.
	/// </summary>
	internal class ToggleButton : Widget
	{
		private ButtonStyle style;

		private bool selected;

		public ToggleButton(ScreenRect Rect, GestureKind Origin, string Caption, int Face, FontResource Font, ButtonStyle Style)
			: base(Rect, Origin, Caption, Face, Font, Style.Normal, false)
		{
			this.style = Style;
		}

		public bool Selected
		{
			get
			{
				return this.selected;
			}
			set
			{
				this.selected = value;
				Border = value ? this.style.Highlight : this.style.Normal;
			}
		}
	}
}
