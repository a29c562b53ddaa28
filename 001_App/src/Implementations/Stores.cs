/*
 * Three concrete classes that add no members to their Contracts base classes.
 */
namespace Implementations
{
	internal class Scene2 : Contracts.SceneBase
	{
	}

	internal class PreferenceStore : Contracts.PreferenceStoreBase
	{
	}

	internal class StateStore : Contracts.StateStoreBase
	{
	}
}
