namespace Animation
{
	/// <summary>
	/// How a tween's progress runs over its duration.
	/// </summary>
	public enum EasingKind
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}
}
