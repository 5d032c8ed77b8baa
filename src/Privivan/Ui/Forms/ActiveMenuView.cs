/*
 * Abstract base for a view that draws an ActiveMenu control and reacts to its mouse input. The
 * control attaches itself through SetControl, then calls the internal Fire methods, which forward
 * to protected virtual hooks that a derived view overrides. The layout hooks run around
 * MeasureContentLayout, and painting falls back to filling the default background. Helper members
 * pass invalidation, graphics creation, scroll position and cursor changes through to the attached
 * control. Most of them return an empty rectangle or do nothing when no control is attached.
 */
using Privivan.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public abstract class ActiveMenuView : Privivan.DisposableObject
    {
        /// <summary>
        /// The control this view draws for; null until SetControl is called and again after
        /// Dispose.
        /// </summary>
        private ActiveMenu m_objControl;

        public abstract void Invalidate(ActiveMenuObject objItem);
        protected abstract SizeF MeasureContentLayout(ContentLayoutEventArgs objControlState);
        public abstract ActiveMenuHittestResult Hittest(PointF pntLocation);

        public ActiveMenuView()
        {
            this.m_objControl = null;
        }

        /// <summary>
        /// Called from inside the assembly; later calls replace the control, and passing null
        /// detaches the view.
        /// </summary>
        internal void SetControl(ActiveMenu objControl)
        {
            this.m_objControl = objControl;
        }

        protected ActiveMenu Control
        {
            get { return this.m_objControl; }
        }

        protected Rectangle ClientRectangle
        {
            // An empty rectangle is returned while no control is attached, so layout code gets a
            // zero size instead of a NullReferenceException.
            get { return (null != this.m_objControl) ? this.m_objControl.ClientRectangle : new Rectangle(); }
        }

        protected Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider)
        {
            return (null != this.m_objControl) ? this.m_objControl.GetCanvasRectangleInPixels(objDpiProvider) : new Rectangle();
        }

        /// <summary>
        /// Rectangle.Round rounds each of X, Y, width and height separately; for example (0.4, 1.6,
        /// 10.3, 2.7) becomes (0, 2, 10, 3) before the control repaints it.
        /// </summary>
        protected virtual void Invalidate(RectangleF rcInvalidate)
        {
            if (null != this.m_objControl)
                this.m_objControl.Invalidate(Rectangle.Round(rcInvalidate));
        }

        protected void Invalidate()
        {
            if (null != this.m_objControl)
                this.m_objControl.Invalidate();
        }

        internal SizeF FireOnMeasureContentLayout(ContentLayoutEventArgs e)
        {
            return this.MeasureContentLayout(e);
        }

        /// <summary>
        /// The caller owns the returned Graphics and should dispose it. Without an attached control
        /// this throws an ApplicationException instead of returning null.
        /// </summary>
        protected Graphics CreateGraphics()
        {
            if (null != this.m_objControl)
                return this.m_objControl.CreateGraphics();

            throw new System.ApplicationException("View has no Owner!");
        }

        /// <summary>
        /// Unlike the members above, this and Cursor read the control without a null check, so they
        /// require SetControl to have been called first.
        /// </summary>
        protected PointF ScrollLocation
        {
            get { return this.m_objControl.CanvasScrollF; }
        }

        protected Cursor Cursor
        {
            get { return this.m_objControl.Cursor; }
            set { this.m_objControl.Cursor = value; }
        }

        internal void FireOnBeforeMeasure(ContentLayoutEventArgs e)
        {
            this.OnBeforeMeasure(e);
        }

        protected virtual void OnBeforeMeasure(ContentLayoutEventArgs e)
        {
        }

        internal void FireOnAfterMeasure(ContentLayoutEventArgs e)
        {
            this.OnAfterMeasure(e);
        }

        protected virtual void OnAfterMeasure(ContentLayoutEventArgs e)
        {
        }

        /// <summary>
        /// The default paint currently consists of the background step only.
        /// </summary>
        public static void PaintDefault(ActiveMenu objControl, ControlDrawingContext e)
        {
            ActiveMenuView.PaintDefaultBackground(objControl, e);
        }

        /// <summary>
        /// Fills the display rectangle with the control's back color. When both scroll bars are
        /// visible it also fills the corner square between them with the system control color.
        /// Nothing is drawn if the display rectangle has no width or height.
        /// </summary>
        public static void PaintDefaultBackground(ActiveMenu objControl, ControlDrawingContext e)
        {
            Rectangle rcClient = objControl.DisplayRectangle;

            if (rcClient.Width > 0 && rcClient.Height > 0)
            {
                Graphics g = e.Graphics;
                SmoothingMode intSmoothingMode = g.SmoothingMode;

                try
                {
                    // Switched to Default for these fills; the finally block restores the caller's
                    // smoothing mode even if a fill throws.
                    g.SmoothingMode = SmoothingMode.Default;

                    using (Brush objBackgroundFillBrush = new SolidBrush(objControl.BackColor))
                    {
                        g.FillRectangle(objBackgroundFillBrush, rcClient);
                    }

                    if (objControl.HScrollBarState.Visible && objControl.VScrollBarState.Visible)
                    {
                        // calculate the bottom right corner between the two scrollbars
                        // and fill that rectangle with system-fillcolor...
                        Rectangle rcReal = objControl.ClientRectangle;
                        // The corner spans from the display rectangle's right and bottom edges to
                        // the client rectangle's edges. For example, a 200 by 100 client area with
                        // a display rectangle ending at 183 and 83 gives a 17 by 17 square at
                        // (183, 83).
                        Rectangle rcBottomRight = new Rectangle(rcClient.Right,
                                                                 rcClient.Bottom,
                                                                 rcReal.Width - rcClient.Right,
                                                                 rcReal.Height - rcClient.Bottom);

                        if (rcBottomRight.Width > 0 && rcBottomRight.Height > 0)
                        {
                            using (Brush objBottomRightFillBrush = new SolidBrush(SystemColors.Control))
                            {
                                g.FillRectangle(objBottomRightFillBrush, rcBottomRight);
                            }
                        }
                    }
                }
                finally
                {
                    g.SmoothingMode = intSmoothingMode;
                }
            }
        }

        internal void FireOnPaint(ControlDrawingContext e)
        {
            this.OnPaint(e);
        }

        /// <summary>
        /// Derived views override this to draw their items; the base version paints only the
        /// default background.
        /// </summary>
        protected virtual void OnPaint(ControlDrawingContext e)
        {
            ActiveMenuView.PaintDefault(this.Control, e);
        }

        internal void FireOnMouseMove(MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        protected virtual void OnMouseMove(MouseEventArgs e)
        {
        }

        internal void FireOnMouseDown(MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        protected virtual void OnMouseDown(MouseEventArgs e)
        {
        }

        internal void FireOnMouseUp(MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }

        protected virtual void OnMouseUp(MouseEventArgs e)
        {
        }

        internal void FireOnMouseLeave(System.EventArgs e)
        {
            this.OnMouseLeave(e);
        }

        protected virtual void OnMouseLeave(System.EventArgs e)
        {
        }

        /// <summary>
        /// Only the reference to the control is dropped; the control itself is not disposed here.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    this.m_objControl = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
