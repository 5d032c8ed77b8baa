/*
 * Changing-event arguments that add the affected element to the options, change type and optional
 * invalidation rectangle passed to the base class; the element is set only at construction.
 */
using System.Drawing;

namespace Privivan.Diagram
{
    public class CanvasDocumentElementChangingEventArgs : CanvasElementChangingEventArgs
    {
        public CanvasDocumentElementChangingEventArgs(ICanvasElement objElement, ECanvasElementChangeOptions intOptions, ECanvasElementChangeType intChangeType, in RectangleF? rcInvalidate = null)
            : base(intOptions, intChangeType, in rcInvalidate)
        {
            this.Element = objElement;
        }

        public ICanvasElement Element
        {
            get;
            private set;
        }
    }
}
