/*
 * A panel that paints itself with double buffering and draws a one-pixel frame in the system dark
 * control color around its client area, after the normal background.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Represents a simple panel.
    /// </summary>
    public class SimplePanel : Panel
    {
        public SimplePanel()
        {
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.UserMouse |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            var rc = ClientRectangle;
            // DrawRectangle covers Width + 1 pixels, so a 100x50 client area becomes a 99x49
            // rectangle whose right and bottom edges land on the last visible column and row.
            rc.Width -= 1;
            rc.Height -= 1;

            e.Graphics.DrawRectangle(SystemPens.ControlDark, rc);
        }
    }
}
