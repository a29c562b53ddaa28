using System;

namespace App.Geometry
{
	/// <summary>
	/// A key or a mouse button of an InputContext. Every key and button is one object, so callers
	/// compare buttons by reference.
	/// </summary>
	public class Button
	{
		public static event Action<Button> ButtonWentDown;

		public static event Action<Button> ButtonWentUp;

		/// <summary>
		/// Raised after ButtonWentUp when a button that was down is released.
		/// </summary>
		public static event Action<Button> ButtonClicked;

		private bool isDown;

		internal Button(string asciiValue)
		{
			AsciiValue = asciiValue;
		}

		/// <summary>
		/// The text the key types without Shift, or an empty string.
		/// </summary>
		public string AsciiValue { get; private set; }

		public bool IsDown
		{
			get { return isDown; }
		}

		/// <summary>
		/// Only a change of state raises the events, so a repeated key down is not reported again.
		/// </summary>
		internal void SetDown(bool down)
		{
			if (isDown == down) return;
			isDown = down;
			if (down)
			{
				if (ButtonWentDown != null) ButtonWentDown(this);
			}
			else
			{
				if (ButtonWentUp != null) ButtonWentUp(this);
				if (ButtonClicked != null) ButtonClicked(this);
			}
		}
	}
}
