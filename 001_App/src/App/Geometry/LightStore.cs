namespace App.Geometry
{
    /// <summary>
    /// Subclasses make the GL calls, then call base Disable to clear the flag.
    /// </summary>
    internal abstract class LightStore
    {
        protected bool enabled = false;

        public bool Enabled
        {
            get { return enabled; }
        }

        protected abstract int AvailableCount();
        
        public virtual void Disable()
        {
            enabled = false;
        }
    }
}
