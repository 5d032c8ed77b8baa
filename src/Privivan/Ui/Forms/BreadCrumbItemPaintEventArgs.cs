/*
 * Paint arguments for breadcrumb items. They pass the control, graphics, the three fonts and three
 * brushes for the normal, selected and hover states, the format, the clip rectangle and the
 * hovered item unchanged to the flow base class. BreadCrumbItem casts to this type when painting.
 */
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public class BreadCrumbItemPaintEventArgs : FlowItemPaintEventArgs
    {
        public BreadCrumbItemPaintEventArgs(IBreadCrumbControl objControl,
            Graphics objGraphics,
            Font objNormalFont, Font objSelectedFont, Font objHoverFont,
            StringFormat objFormat,
            Brush objNormalBrush, Brush objSelectedBrush, Brush objHoverBrush,
            RectangleF rcClip, IFlowItem objHoverItem)
            : base(objControl, objGraphics,
                  objNormalFont, objSelectedFont, objHoverFont,
                  objFormat,
                  objNormalBrush, objSelectedBrush, objHoverBrush,
                  rcClip, objHoverItem)
        {
            // Nothing to do.
        }
    }
}
