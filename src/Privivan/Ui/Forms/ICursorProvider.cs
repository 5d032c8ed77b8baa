using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// An item that shows its own mouse cursor.
    /// </summary>
    public interface ICursorProvider
    {
        /// <summary>The cursor at the location in the item's coordinates, or null for the control's cursor.</summary>
        Cursor GetCursor(PointF pntLocation);
    }
}
