/*
 * Draws a translucent layer over whatever lies behind the control. OnPaintBackground first paints
 * the content behind the control, including its children, through GraphicsFactory, then fills the
 * clip rectangle with BackColor at an alpha taken from Opacity. The Opacity setter keeps the value
 * between 0 and 1, and only a real change repaints the control and raises OpacityChanged.
 */
using Privivan.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class OverlayControl
        : LayerControl
    {
        private const double DefaultOpacity = 0.50;

        public OverlayControl()
        {
        }

        [DefaultValue(DefaultOpacity)]
        [TypeConverter(typeof(OpacityConverter))]
        public double Opacity
        {
            get { return m_dblOpacity; }
            set
            {
                // Out-of-range values are clamped rather than rejected: 1.5 is stored as 1.0 and
                // -0.2 as 0.0.
                if (value > 1.0)
                {
                    value = 1.0;
                }
                else if (value < 0.0)
                {
                    value = 0.0;
                }

                // Assigning the current value does nothing, so no repaint and no event happen.
                if (value != m_dblOpacity)
                {
                    m_dblOpacity = value;
                    Invalidate();

                    OnOpacityChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs whenever the <see cref="Opacity"/> property changes.
        /// </summary>
        private event EventHandler OpacityChanged;

        protected virtual void OnOpacityChanged(EventArgs e)
        {
            if (OpacityChanged != null)
            {
                OpacityChanged(this, e);
            }
        }

        #region OnPaintBackground

        protected static byte GetOpacityAsByte(double dblOpacity)
        {
            // Truncates rather than rounds, so the default 0.50 gives 127.5, which becomes an
            // alpha of 127.
            return (byte)(dblOpacity * 255.0);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            PaintTransparentBackground(e, Opacity);
        }

        protected void PaintTransparentBackground(PaintEventArgs e, double dblOpacity)
        {
            // The backdrop must be painted before the fill, because the tint is laid on top of it.
            GraphicsFactory.PaintTransparentBackgroundWithChildren(this, e);

            using (Brush brush = new SolidBrush(Color.FromArgb(GetOpacityAsByte(dblOpacity), BackColor)))
            {
                e.Graphics.FillRectangle(brush, e.ClipRectangle);
            }
        }

        #endregion

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                // Clearing the event drops the references to all subscribers once the control is
                // disposed.
                if (bIsDisposing)
                {
                    // Dispose of other managed resources.
                    OpacityChanged = null;
                }
            }

            // Invoke the base class dispose method
            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// The opacity of the overlay. Must be between 0 (transparent) and 1 (opaque).
        /// </summary>
        private double m_dblOpacity = DefaultOpacity;
    }
}
