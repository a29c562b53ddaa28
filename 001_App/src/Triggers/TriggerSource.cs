/*
 * Declares an empty internal class with no members, state or behaviour.
 */
namespace Triggers {
    internal class TriggerSource
    {
    }
}
