using System.Collections.Generic;

using Animation;
using App.Geometry;
using Engine.Resources;
using Picking;

namespace Input3
{
	/// <summary>
	/// A rectangle of the HUD, under a camera with a ScreenLens (one unit a pixel, origin bottom
	/// left). A widget is laid out in its parent widget, or in the camera's view when it has none:
	/// with Anchor Top or Bottom it is centred across and Y counts from that edge; with Anchor
	/// Fixed its origin corner says where X and Y count from (TopLeft: Y down from the top,
	/// BottomLeft: Y up from the bottom), and Stretch fills the parent. Each widget lies one unit
	/// in front of its parent, so the innermost widget under the pointer is hit first.
	/// </summary>
	public class Widget : Canvas2
	{
		private ScreenRect rect;

		private GestureKind origin;

		private string caption;

		private int face;

		private FontResource font;

		private Border border;

		private bool autoSize;

		private KeyCode anchor;

		private PhaseKind horizontal;

		private object tag;

		private bool collidable = true;

		private Widget parent;

		private ScreenRect renderSize;

		private int level;

		private ExtendedWindowSettings window;

		/// <summary>
		/// Raised when a mouse button goes down over the widget.
		/// </summary>
		public event PointerButtonHandler PointerClick;

		/// <summary>
		/// Face picks the face of Font the caption is written with. AutoSize sizes the widget to
		/// its content (the caption here) instead of Rect's width and height.
		/// </summary>
		internal Widget(ScreenRect Rect, GestureKind Origin, string Caption, int Face, FontResource Font, Border Border, bool AutoSize)
			: base("Widget")
		{
			this.rect = Rect;
			this.origin = Origin;
			this.caption = Caption;
			this.face = Face;
			this.font = Font;
			this.border = Border;
			this.autoSize = AutoSize;
			this.renderSize = Rect;
		}

		public string Caption
		{
			get
			{
				return this.caption;
			}
		}

		internal int Face
		{
			get
			{
				return this.face;
			}
		}

		public FontResource Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;
			}
		}

		internal Border Border
		{
			get
			{
				return this.border;
			}
			set
			{
				this.border = value;
			}
		}

		public KeyCode Anchor
		{
			get
			{
				return this.anchor;
			}
			set
			{
				this.anchor = value;
			}
		}

		/// <summary>
		/// How the caption lies across its area; left aligned unless Centered.
		/// </summary>
		public PhaseKind Horizontal
		{
			get
			{
				return this.horizontal;
			}
			set
			{
				this.horizontal = value;
			}
		}

		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		/// <summary>
		/// A widget that is not collidable lets the pointer through; its children still catch it.
		/// </summary>
		public bool Collidable
		{
			get
			{
				return this.collidable;
			}
			set
			{
				this.collidable = value;
			}
		}

		/// <summary>
		/// Where the last layout put the widget, in the camera's pixels from the bottom left.
		/// </summary>
		public ScreenRect RenderSize
		{
			get
			{
				return this.renderSize;
			}
		}

		/// <summary>
		/// How deep the widget lies among widgets, 0 for one with no parent widget; it is drawn
		/// at this depth.
		/// </summary>
		internal int Level
		{
			get
			{
				return this.level;
			}
		}

		/// <summary>
		/// Adds child widgets, laid out inside this one.
		/// </summary>
		public void Add(params Widget[] widgets)
		{
			foreach (Widget widget in widgets)
			{
				widget.parent = this;
			}
			base.Add(widgets);
		}

		/// <summary>
		/// Lays the widget and its children out in the parent area (camera pixels), for the
		/// window whose pointer clicks it.
		/// </summary>
		internal void Arrange(ExtendedWindowSettings Window, ScreenRect Parent, int Level)
		{
			this.window = Window;
			this.level = Level;
			ScreenRect size = this.autoSize ? GetContentSize() : this.rect;
			float width = size.Width;
			float height = size.Height;
			float x;
			float y;
			if (this.anchor == KeyCode.Top || this.anchor == KeyCode.Bottom)
			{
				x = Parent.X + (Parent.Width - width) / 2f + this.rect.X;
				y = this.anchor == KeyCode.Top ? Parent.Y + Parent.Height - this.rect.Y - height : Parent.Y + this.rect.Y;
			}
			else if (this.origin == GestureKind.Stretch)
			{
				x = Parent.X;
				y = Parent.Y;
				width = Parent.Width;
				height = Parent.Height;
			}
			else if (this.origin == GestureKind.BottomLeft)
			{
				x = Parent.X + this.rect.X;
				y = Parent.Y + this.rect.Y;
			}
			else
			{
				x = Parent.X + this.rect.X;
				y = Parent.Y + Parent.Height - this.rect.Y - height;
			}
			this.renderSize = new ScreenRect(x, y, width, height);
			foreach (Canvas2 node in this)
			{
				Widget child = node as Widget;
				if (child != null)
				{
					child.Arrange(Window, this.renderSize, Level + 1);
				}
			}
		}

		/// <summary>
		/// The size AutoSize gives: the caption's.
		/// </summary>
		internal virtual ScreenRect GetContentSize()
		{
			return new ScreenRect(0f, 0f, (float)Border.MeasureText(this.font, this.face, this.caption), this.font[this.face][' '].Height);
		}

		/// <summary>
		/// A widget without a parent widget lays itself out in the camera's view first.
		/// </summary>
		public override void Render(Canvas canvas)
		{
			if (!Visible)
			{
				return;
			}
			if (this.parent == null)
			{
				Arrange(canvas.Host as ExtendedWindowSettings, new ScreenRect(0f, 0f, canvas.Viewport.Width, canvas.Viewport.Height), 0);
			}
			Draw();
			RenderChildren(canvas);
		}

		internal virtual void Draw()
		{
			if (this.border != null)
			{
				this.border.Draw(this);
			}
		}

		public override void HitTest(Segment ray, Matrix4 world, List<HitInfo> hits)
		{
			// A widget not laid out yet has no window to read the pointer from; the press goes past it.
			if (!Visible || this.window == null)
			{
				return;
			}
			if (this.collidable)
			{
				HitTestBounds(new BoundingBox(
					new Vector3(this.renderSize.X, this.renderSize.Y, this.level - 0.5d),
					new Vector3(this.renderSize.X + this.renderSize.Width, this.renderSize.Y + this.renderSize.Height, this.level + 0.5d)), ray, world, hits);
			}
			base.HitTest(ray, world, hits);
		}

		/// <summary>
		/// Raises PointerClick with where the window's mouse is, and takes the press, so widgets
		/// further back do not get it.
		/// </summary>
		internal override bool OnPointerDown(HitInfo hit, Button button)
		{
			if (PointerClick != null)
			{
				InputContext.MouseInput mouse = this.window.InputContext.Mouse;
				PointerClick(this, new PointerInfo(mouse.X.Value, mouse.Y.Value), button);
			}
			return true;
		}
	}
}
