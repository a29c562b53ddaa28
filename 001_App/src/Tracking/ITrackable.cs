/*
 * Exposes a read-only section name and a read-write tracking flag.
 */
namespace Tracking {
    internal interface ITrackable
    {
        string TrackingSection
        {
            get;
        }

        bool Tracking
        {
            get;
            set;
        }
    }
}
