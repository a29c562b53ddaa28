namespace Input3
{
	/// <summary>
	/// The two looks of a ToggleButton: Normal, and Highlight while it is selected.
	/// </summary>
	internal class ButtonStyle
	{
		private Border normal;

		private Border highlight;

		public ButtonStyle(Border Normal, Border Highlight)
		{
			this.normal = Normal;
			this.highlight = Highlight;
		}

		public Border Normal
		{
			get
			{
				return this.normal;
			}
		}

		public Border Highlight
		{
			get
			{
				return this.highlight;
			}
		}
	}
}
