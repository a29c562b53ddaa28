/*
 * Base for light pools: it tracks whether lighting is on and reports how many lights hold a slot.
 * Each subclass supplies that count through AvailableCount.
 */
namespace App.Geometry
{
    internal abstract class LightStore
    {
        protected bool enabled = false;

        public bool Enabled
        {
            get { return enabled; }
        }

        protected abstract int AvailableCount();

        /// <summary>
        /// The number of lights that hold a slot.
        /// </summary>
        public int ActiveCount
        {
            get { return AvailableCount(); }
        }

        /// <summary>
        /// Only sets the flag; subclasses that switch GL lighting call this after their own GL
        /// call.
        /// </summary>
        public virtual void Enable()
        {
            enabled = true;
        }
        
        public virtual void Disable()
        {
            enabled = false;
        }
    }
}
