using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Draws the border a control keeps in its non-client area instead of the Windows border.
    /// </summary>
    public abstract class BorderRenderer
    {
        /// <summary>The widths of the border on each side, which the non-client area takes.</summary>
        public abstract Padding Borders { get; }

        /// <summary>Draws the border into the window's device context; the client area is excluded from the clip.</summary>
        public abstract void Render(NcPaintEventArgs e);
    }
}
