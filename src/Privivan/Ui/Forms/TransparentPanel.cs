/*
 * A Panel that paints itself, handles its own mouse input, redraws on resize and does all its
 * painting in WM_PAINT through an optimized double buffer.
 */
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class TransparentPanel : System.Windows.Forms.Panel
    {
        public TransparentPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.UserMouse | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
