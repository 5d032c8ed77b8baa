using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A border of one color and one width on every side.
    /// </summary>
    public class SingleBorderRenderer : BorderRenderer
    {
        public SingleBorderRenderer(Color intColor, int intSize)
        {
            if (intSize < 0) throw new ArgumentOutOfRangeException(nameof(intSize), intSize, "The border size cannot be negative.");
            Color = intColor;
            Size = intSize;
        }

        public Color Color { get; private set; }

        /// <summary>The width of the border in pixels.</summary>
        public int Size { get; private set; }

        public override Padding Borders => new Padding(Size);

        public override void Render(NcPaintEventArgs e)
        {
            if (Size > 0)
            {
                Rectangle rcWindow = new Rectangle(Point.Empty, e.WindowSize);
                using (SolidBrush objBrush = new SolidBrush(Color))
                {
                    // The client area is clipped away, so filling the window paints only the border.
                    e.Graphics.FillRectangle(objBrush, rcWindow);
                }
            }
        }
    }
}
