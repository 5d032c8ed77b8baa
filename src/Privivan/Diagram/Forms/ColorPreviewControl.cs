/*
 * Paints a color swatch across the control's display rectangle: the new color alone, or split
 * horizontally with the new color on top and the old color below when ShowOldColor is set. Each
 * property setter stores a changed value and invalidates, so OnPaint redraws from the current
 * fields. Setting an equal value causes no repaint. When a shown color has alpha below 255,
 * OnPaint first fills a texture background from BrushFactory so translucency is visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Privivan.Ui;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram.Forms
{
    //////////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// A control that previews a new color and, optionally, the old color.
    /// </summary>
    public class ColorPreviewControl : VisualStyleControl
    {
        /// <summary>
        /// Serves as both the field initializer and the DefaultValue attribute, so the designer
        /// treats true as the default and does not serialize it.
        /// </summary>
        public const bool DefaultShowOldColor = true;

        /// <summary>
        /// Color.Empty has alpha 0, so an unset color counts as translucent and the texture
        /// background is drawn behind it.
        /// </summary>
        private Color	m_intNewColor = Color.Empty;
        private	Color	m_intOldColor = Color.Empty;
        private bool	m_ShowOldColor = DefaultShowOldColor;

        //////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPreviewControl"/> class.
        /// </summary>
        public ColorPreviewControl()
        {
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint.
            // OptimizedDoubleBuffer avoids flicker. ResizeRedraw repaints the whole control on
            // resize because the split depends on the height.
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);
        }

        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets/sets NewColor.
        /// </summary>
        [Category("Color")]
        public Color NewColor
        {
            get { return m_intNewColor; }
            set
            {
                // Color equality also compares name and known-color state, so Color.Red and
                // Color.FromArgb(255, 0, 0) differ and still trigger a repaint.
                if (value != m_intNewColor)
                {
                    m_intNewColor = value;
                    Invalidate();
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets/sets OldColor.
        /// </summary>
        [Category("Color")]
        public Color OldColor
        {
            get { return m_intOldColor; }
            set
            {
                if (value != m_intOldColor)
                {
                    m_intOldColor = value;
                    Invalidate();
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets/sets ShowOldColor.
        /// </summary>
        [DefaultValue(DefaultShowOldColor)]
        public bool ShowOldColor
        {
            get { return m_ShowOldColor; }
            set
            {
                if (value != m_ShowOldColor)
                {
                    m_ShowOldColor = value;
                    Invalidate();
                }
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////////////
        #region Event Handlers
        //////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Occurs when the <see cref="P:System.Windows.Forms.Control.Padding"/> property value changes.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            // Repaints because OnPaint draws only inside DisplayRectangle.
            PerformLayout();
            Invalidate();
            base.OnPaddingChanged(e);
        }

        //////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data. </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rcPos = DisplayRectangle;

            // At zero width or height nothing is drawn, but base.OnPaint is still called below.
            if ( rcPos.Width > 0 && rcPos.Height > 0 )
            {
                Graphics clsGraphics = e.Graphics;
                Color clrNew = this.NewColor;
                Color clrOld = this.OldColor;
                bool bShowOldColor = this.ShowOldColor;
                // Saved here and restored after drawing so base.OnPaint and Paint handlers receive
                // the Graphics unchanged.
                System.Drawing.Drawing2D.SmoothingMode enumOldSmoothingMode = clsGraphics.SmoothingMode;

                // Keeps the fills and the divider line free of antialiasing.
                clsGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                // Check if any of the colors are semi-transparent
                if ( ( clrNew.A < 255 ) || ( bShowOldColor && ( clrOld.A < 255 ) ) )
                {
                    // Draw the transparent background
                    using ( Brush clsBrush = BrushFactory.CreateTransparentTextureBrush() )
                    {
                        // The texture is filled before the colors so translucent fills blend over
                        // it. The old color's alpha only matters when it is shown.
                        clsGraphics.FillRectangle(clsBrush, rcPos);
                    }
                }

                if ( bShowOldColor )
                {
                    // Integer division gives any odd row to the bottom half: with a height of 25,
                    // the new color gets 12 rows and the old color gets 13.
                    int iHalfHeight = rcPos.Height / 2;

                    using ( Brush clsBrush = new SolidBrush(clrNew) )
                    {
                        clsGraphics.FillRectangle(clsBrush, new Rectangle(rcPos.X, rcPos.Y, rcPos.Width, iHalfHeight));
                    }

                    using ( Brush clsBrush = new SolidBrush(clrOld) )
                    {
                        // The height is taken from Bottom rather than iHalfHeight, so the two
                        // halves always cover the full rectangle.
                        clsGraphics.FillRectangle(clsBrush, new Rectangle(rcPos.X, rcPos.Y + iHalfHeight, rcPos.Width, rcPos.Bottom - (rcPos.Y + iHalfHeight)));
                    }

                    using ( Pen clsPen = new Pen(this.BackColor, 1) )
                    {
                        // Drawn after both fills, this one-pixel BackColor line lies over the
                        // first row of the old-color half and separates the two colors.
                        clsGraphics.DrawLine(clsPen, new Point(rcPos.X, rcPos.Y + iHalfHeight), new Point(rcPos.Right, rcPos.Y + iHalfHeight));
                    }
                }
                else
                {
                    using ( Brush clsBrush = new SolidBrush(clrNew) )
                    {
                        clsGraphics.FillRectangle(clsBrush, rcPos);
                    }
                }

                clsGraphics.SmoothingMode = enumOldSmoothingMode;
            }

            // Called after the swatch is drawn, so Paint event subscribers draw on top of it.
            base.OnPaint(e);
        }
        #endregion
    }
}
