using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Input;

namespace App.Geometry
{
	/// <summary>
	/// The keyboard and mouse of one window. Attach keeps it current from the window's events and
	/// raises the Button events.
	/// </summary>
	public class InputContext
	{
		private GameWindow window;

		public InputContext()
		{
			Keyboard = new KeyboardInput();
			Mouse = new MouseInput();
		}

		public KeyboardInput Keyboard { get; private set; }

		public MouseInput Mouse { get; private set; }

		public void Attach(GameWindow window)
		{
			this.window = window;
			window.KeyDown += OnKeyDown;
			window.KeyUp += OnKeyUp;
			window.MouseMove += OnMouseMove;
			window.MouseDown += OnMouseButton;
			window.MouseUp += OnMouseButton;
			window.MouseWheel += OnMouseWheel;
		}

		internal void OnKeyDown(object sender, KeyboardKeyEventArgs e)
		{
			Button button = Keyboard[e.Key];
			if (button != null) button.SetDown(true);
		}

		internal void OnKeyUp(object sender, KeyboardKeyEventArgs e)
		{
			Button button = Keyboard[e.Key];
			if (button != null) button.SetDown(false);
		}

		internal void OnMouseMove(object sender, MouseMoveEventArgs e)
		{
			SetPosition(e.X, e.Y);
			Mouse.OnMoved(e.XDelta, -e.YDelta);
		}

		internal void OnMouseButton(object sender, MouseButtonEventArgs e)
		{
			// The position comes first, so a press handler reads where the press happened.
			SetPosition(e.X, e.Y);
			int index = e.Button == MouseButton.Left ? 0 : e.Button == MouseButton.Right ? 1 : e.Button == MouseButton.Middle ? 2 : -1;
			if (index != -1) Mouse.Buttons[index].SetDown(e.IsPressed);
		}

		internal void OnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			Mouse.Wheel.Value += e.DeltaPrecise;
			Mouse.OnWheelMoved(e.Delta);
		}

		/// <summary>
		/// Y is measured from the bottom edge, as GL window coordinates are: with a client height of
		/// 600, a pointer at y = 100 from the top gives 500.
		/// </summary>
		private void SetPosition(int x, int y)
		{
			Mouse.X.Value = x;
			Mouse.Y.Value = window.ClientSize.Height - y;
		}

		public class KeyboardInput
		{
			private readonly Dictionary<Key, Button> buttons = new Dictionary<Key, Button>();

			internal KeyboardInput()
			{
				// Key has aliases (LShift and ShiftLeft...), which share one button.
				foreach (Key key in Enum.GetValues(typeof(Key)))
				{
					if (!buttons.ContainsKey(key)) buttons.Add(key, new Button(AsciiText(key)));
				}
			}

			internal Button this[Key key]
			{
				get
				{
					Button button;
					buttons.TryGetValue(key, out button);
					return button;
				}
			}

			private static string AsciiText(Key key)
			{
				if (key >= Key.A && key <= Key.Z) return ((char)('a' + (key - Key.A))).ToString();
				if (key >= Key.Number0 && key <= Key.Number9) return ((char)('0' + (key - Key.Number0))).ToString();
				if (key == Key.Space) return " ";
				return "";
			}

			public Button F1 { get { return buttons[Key.F1]; } }
			public Button F2 { get { return buttons[Key.F2]; } }
			public Button F3 { get { return buttons[Key.F3]; } }
			public Button F4 { get { return buttons[Key.F4]; } }
			public Button F5 { get { return buttons[Key.F5]; } }
			public Button F6 { get { return buttons[Key.F6]; } }
			public Button F7 { get { return buttons[Key.F7]; } }
			public Button F8 { get { return buttons[Key.F8]; } }
			public Button Up { get { return buttons[Key.Up]; } }
			public Button Down { get { return buttons[Key.Down]; } }
			public Button Left { get { return buttons[Key.Left]; } }
			public Button Right { get { return buttons[Key.Right]; } }
			public Button PageUp { get { return buttons[Key.PageUp]; } }
			public Button PageDown { get { return buttons[Key.PageDown]; } }
			public Button Home { get { return buttons[Key.Home]; } }
			public Button End { get { return buttons[Key.End]; } }
			public Button Escape { get { return buttons[Key.Escape]; } }
			public Button Delete { get { return buttons[Key.Delete]; } }
			public Button BackSpace { get { return buttons[Key.BackSpace]; } }
			public Button Enter { get { return buttons[Key.Enter]; } }
			public Button Tab { get { return buttons[Key.Tab]; } }
			public Button Space { get { return buttons[Key.Space]; } }
			public Button D { get { return buttons[Key.D]; } }
			public Button ShiftLeft { get { return buttons[Key.ShiftLeft]; } }
			public Button ShiftRight { get { return buttons[Key.ShiftRight]; } }
			public Button ControlLeft { get { return buttons[Key.ControlLeft]; } }
			public Button ControlRight { get { return buttons[Key.ControlRight]; } }
			public Button AltLeft { get { return buttons[Key.AltLeft]; } }
			public Button AltRight { get { return buttons[Key.AltRight]; } }
		}

		public class MouseInput
		{
			internal MouseInput()
			{
				Buttons = new Button[] { new Button(""), new Button(""), new Button("") };
				X = new Axis();
				Y = new Axis();
				Wheel = new Axis();
			}

			/// <summary>
			/// Left, right and middle button, at index 0, 1 and 2.
			/// </summary>
			public IList<Button> Buttons { get; private set; }

			public Axis X { get; private set; }

			public Axis Y { get; private set; }

			/// <summary>
			/// The wheel's position in steps.
			/// </summary>
			public Axis Wheel { get; private set; }

			/// <summary>
			/// The pointer moved by x and y, with y counted upwards like Y.
			/// </summary>
			public event Action<double, double> Moved;

			/// <summary>
			/// The wheel turned by this many steps, positive away from the user.
			/// </summary>
			public event Action<int> WheelMoved;

			internal void OnMoved(double x, double y)
			{
				if (Moved != null) Moved(x, y);
			}

			internal void OnWheelMoved(int steps)
			{
				if (WheelMoved != null) WheelMoved(steps);
			}
		}

		public class Axis
		{
			public float Value { get; internal set; }
		}
	}
}
