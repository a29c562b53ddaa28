using System.Collections.Generic;

using Animation;
using App.Geometry;
using Engine.Resources;
using Picking;

namespace Editor
{
	/// <summary>
	/// The top layer of the HUD: the number of the slice layer, centred in the strip above the
	/// slice view, and a message in the middle of the view. A shown message stays until the next
	/// button press, which only dismisses it: that press and its release, and the wheel while
	/// the message shows, are taken by the overlay, and so is a mouse press in the view, so no
	/// widget gets it either.
	/// </summary>
	internal class OverlayPanel : Canvas2
	{
		/// <summary>
		/// In front of every widget, within the ScreenLens's depth of -50 to 50.
		/// </summary>
		private const double Depth = 45d;

		/// <summary>
		/// The slice view starts this far below the top of the view.
		/// </summary>
		private const int LayerStrip = 24;

		private const double Padding = 16d;

		private FontResource font;

		private int layer = -1;

		private string[] message;

		private Button dismissing;

		private ScreenRect area = new ScreenRect(0f, 0f, 0f, 0f);

		public OverlayPanel(FontResource Font)
			: base("Overlay")
		{
			this.font = Font;
		}

		/// <summary>
		/// Shows the layer number, or nothing for -1.
		/// </summary>
		public void SetLayer(int Layer)
		{
			this.layer = Layer;
		}

		public void ShowMessage(string Title, string Line1, string Line2)
		{
			this.message = new string[] { Title, Line1, Line2 };
		}

		/// <summary>
		/// True when the overlay took the wheel turn: while a message shows.
		/// </summary>
		public bool HandleWheel(int Delta)
		{
			return this.message != null;
		}

		/// <summary>
		/// A press while a message shows dismisses the message, and the overlay takes it.
		/// </summary>
		public bool HandleButtonDown(Button button)
		{
			if (this.message == null)
			{
				return false;
			}
			this.message = null;
			this.dismissing = button;
			return true;
		}

		/// <summary>
		/// Takes the release of the press that dismissed a message.
		/// </summary>
		public bool HandleButtonUp(Button button)
		{
			if (button != this.dismissing)
			{
				return false;
			}
			this.dismissing = null;
			return true;
		}

		public override void Render(Canvas canvas)
		{
			if (!Visible)
			{
				return;
			}
			this.area = new ScreenRect(0f, 0f, canvas.Viewport.Width, canvas.Viewport.Height);
			int lineHeight = this.font[0][' '].Height;
			if (this.layer >= 0)
			{
				string text = "Layer " + this.layer;
				double width = Input3.Border.MeasureText(this.font, 0, text);
				double left = (this.area.Width - width) / 2d;
				Input3.Border.DrawPlain(left - Padding / 2d, this.area.Height - LayerStrip, width + Padding, LayerStrip, Depth);
				Input3.Border.DrawText(this.font, 0, text, left, this.area.Height - (LayerStrip - lineHeight) / 2d, Depth, DefaultColors.Black);
			}
			string[] lines = this.message;
			if (lines != null)
			{
				double width = 0d;
				foreach (string line in lines)
				{
					width = System.Math.Max(width, Input3.Border.MeasureText(this.font, 0, line));
				}
				double height = lines.Length * lineHeight;
				double left = (this.area.Width - width) / 2d;
				double top = (this.area.Height + height) / 2d;
				Input3.Border.DrawPlain(left - Padding, top - height - Padding, width + 2d * Padding, height + 2d * Padding, Depth);
				foreach (string line in lines)
				{
					Input3.Border.DrawText(this.font, 0, line, (this.area.Width - Input3.Border.MeasureText(this.font, 0, line)) / 2d, top, Depth, DefaultColors.Black);
					top -= lineHeight;
				}
			}
		}

		/// <summary>
		/// While a message shows, the whole view is hit, in front of every widget.
		/// </summary>
		public override void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			if (!Visible || this.message == null)
			{
				return;
			}
			HitTestBounds(new BoundingBox(
				new Vector3(this.area.X, this.area.Y, Depth - 0.5d),
				new Vector3(this.area.X + this.area.Width, this.area.Y + this.area.Height, Depth + 0.5d)), ray, world, hits);
		}

		internal override bool OnPointerDown(HitInfo hit, Button button)
		{
			return true;
		}
	}
}
