namespace Contracts
{
	/// <summary>
	/// Slots of SharedResources that the engine fills at construction.
	/// </summary>
	internal abstract class SceneBase
	{
	}

	internal abstract class PreferenceStoreBase
	{
	}

	internal abstract class StateStoreBase
	{
	}
}
