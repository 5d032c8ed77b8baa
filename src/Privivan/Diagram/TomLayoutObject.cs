namespace Privivan.Diagram
{
    /// <summary>
    /// Base class for all Layout objects (TomLayoutBox or TomLayoutRun)
    /// </summary>
    public abstract class TomLayoutObject
    {
        /// <summary>
        /// Abstract base for layout objects; it holds no state.
        /// </summary>
        protected TomLayoutObject()
        {
        }
    }
}
