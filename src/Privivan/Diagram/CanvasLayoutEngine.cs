/*
 * Base for canvas layout engines: every hook does nothing by default and PerformLayout reports
 * false, so a subclass overrides only the steps it needs.
 */
namespace Privivan.Diagram
{
    public abstract class CanvasLayoutEngine
    {
        protected CanvasLayoutEngine() : base()
        {
        }

        public virtual void InitializeChild(ICanvasElement objContainerElement, ECanvasElementBoundsChangedType intSpecified)
        {
        }

        public virtual bool PerformLayout(ICanvasElement objContainerElement, CanvasElementLayoutEventArgs e)
        {
            return false;
        }

        public virtual void ProcessSuspendedLayoutEventArgs(ICanvasElement objContainerElement, CanvasElementLayoutEventArgs e)
        {
        }
    }
}
