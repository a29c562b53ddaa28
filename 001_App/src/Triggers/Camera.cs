/*
 * Defines two handler signatures that pass the trigger that fired and the actual time as a double.
 */
namespace Triggers {
    internal delegate void TriggerTimeHandler(
                                TimedTrigger    Triggered,
                                double          ActualTime);

    internal delegate void TriggerEventHandler(
                                TriggerSource   Triggered,
                                double          ActualTime);
}
