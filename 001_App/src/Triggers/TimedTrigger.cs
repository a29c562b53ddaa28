/*
 * Declares an empty internal class that holds no state and does nothing.
 */
namespace Triggers {
    internal class TimedTrigger
    {
    }
}
