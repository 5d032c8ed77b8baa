/*
 * Measurement arguments handed to breadcrumb items. They pass the control, graphics, three fonts,
 * string format and hovered item unchanged to the flow base class. BreadCrumbItem casts to this
 * exact type.
 */
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public class BreadCrumbItemMeasureEventArgs : FlowItemMeasureEventArgs
    {
        public BreadCrumbItemMeasureEventArgs(IBreadCrumbControl objControl,
            Graphics objGraphics,
            Font objNormalFont, Font objSelectedFont, Font objHoverFont,
            StringFormat objFormat, IFlowItem objHoverItem)
            : base(objControl, objGraphics,
                  objNormalFont, objSelectedFont, objHoverFont,
                  objFormat, objHoverItem)
        {
            // Nothing to do.
        }
    }
}
