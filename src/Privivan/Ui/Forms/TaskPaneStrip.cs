/*
 * A ToolStrip that paints its background as a vertical gradient between two system caption
 * colours. When it sits in a ToolStripPanel, it asks for a fixed width and the panel's height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Privivan.Drawing;

namespace Privivan.Ui.Forms
{
    public class TaskPaneStrip: ToolStrip
    {
        public TaskPaneStrip()
        { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnPaintGrip(PaintEventArgs e)
        {
            base.OnPaintGrip(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle objBounds = e.ClipRectangle;
            RectangleUtility.Deflate(ref objBounds, 1, 1);



            // LinearGradientBrush rejects a rectangle with zero width or height, so a clip area
            // left empty by RectangleUtility.Deflate paints nothing.
            if ((objBounds.Width > 0) && (objBounds.Height > 0))
            {
                Brush objBrush = new LinearGradientBrush(objBounds, SystemColors.GradientInactiveCaption, SystemColors.InactiveCaption, LinearGradientMode.Vertical);



                e.Graphics.FillRectangle(objBrush, objBounds);



                objBrush.Dispose();
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (Parent is ToolStripPanel)
            {
                ToolStripPanel objToolStripPanel = Parent as ToolStripPanel;



                // The proposed size is ignored here: a panel client height of 25 gives 100 by 25,
                // and a height of 0 is raised to 2, giving 100 by 2.
                return new Size(100, Math.Max(objToolStripPanel.ClientSize.Height, 2));
            }



            return base.GetPreferredSize(proposedSize);
        }
    }
}
