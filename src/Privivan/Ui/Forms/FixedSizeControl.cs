/*
 * Base for owner-drawn controls whose size is computed from their content rather than set freely.
 * Every size request passes through SetBoundsCore, which subtracts the border, asks the
 * overridable GetFixedContentSize for a content size and adds the border back, so subclasses only
 * size their content. AdjustSize reapplies that calculation to the current size. It can be
 * deferred with SuspendAdjustSize/ResumeAdjustSize pairs, and then runs once on resume. Padding is
 * taken off the client area to give the canvas that subclasses draw into, and a padding change
 * triggers AdjustSize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public abstract class FixedSizeControl : VisualStyleControl
    {
        //PUBLIC
        public FixedSizeControl(EFixedSizeControlStyle intStyle) 
        {
            // Styles that are always turned on: owner painting, redraw on resize, double buffering
            // and transparent back colours. FixedWidth and FixedHeight are added only when the
            // constructor style asks for them.
            ControlStyles intControlStyles = ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.UserMouse 
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer;

            // Example: intStyle with FixedWidth alone sets FixedWidth here, while FixedHeight
            // stays cleared by the SetStyle(false) call below.
            if ((intStyle & EFixedSizeControlStyle.FixedWidth) == EFixedSizeControlStyle.FixedWidth) {
                intControlStyles |= ControlStyles.FixedWidth;
            }

            if ((intStyle & EFixedSizeControlStyle.FixedHeight) == EFixedSizeControlStyle.FixedHeight ) {
                intControlStyles |= ControlStyles.FixedHeight;
            }

            // Clearing runs before setting, so FixedWidth and FixedHeight are turned back on by
            // the next call when intControlStyles holds them; reversing the two calls would always
            // drop them. The control is also made non-selectable and not a container.
            SetStyle(ControlStyles.ContainerControl | ControlStyles.FixedWidth | ControlStyles.FixedHeight | 
                ControlStyles.Selectable | ControlStyles.UseTextForAccessibility, false);

            SetStyle(intControlStyles, true);

            m_intFixedSizeControlStyle = intStyle;
        }

        protected EFixedSizeControlStyle FixedSizeControlStyle {
            get {
                return m_intFixedSizeControlStyle;
            }
        }

        /// <summary>
        /// Each call must be paired with ResumeAdjustSize; AdjustSize calls made in between are
        /// skipped through m_objSuspendAdjustSize.
        /// </summary>
        protected void SuspendAdjustSize()
        {
            m_objSuspendAdjustSize.Suspend();
        }
        
        protected void ResumeAdjustSize()
        {
            // Recalculates once when Resume reports true, catching up on AdjustSize calls that
            // were skipped while suspended.
            if (m_objSuspendAdjustSize.Resume()) {
                AdjustSize();
            }
        }

        /// <summary>
        /// Recomputes the size from the current Size; assigning Size goes through SetBoundsCore,
        /// which runs the content-size calculation again.
        /// </summary>
        protected void AdjustSize()
        {
            if (m_objSuspendAdjustSize.Perform()) {
                Size szControlSize = GetControlSize();
                // When the size does not change, no resize-driven layout happens, so layout is
                // forced explicitly; the repaint follows in either case.
                if (this.Size != szControlSize ) {
                    this.Size = szControlSize;
                } else {
                    PerformLayout();
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Computes the content size from a proposed outer size: the border is subtracted,
        /// GetFixedContentSize sizes the content, and the border is added back. intOutLayoutUpdated
        /// returns the dimensions the content layout reports as recalculated, so the caller can
        /// pass them on to the base bounds.
        /// </summary>
        private Size GetControlSize(System.Drawing.Size szProposedSize, BoundsSpecified intSpecified, out EFixedSizeLayoutOptions intOutLayoutUpdated)
        {
            Size szControlBorder = GetBorderSize();
            Size szEmpty = Size.Empty;

            //Remove the border "size" from the proposed size size!
            szProposedSize = szProposedSize - szControlBorder;
            szProposedSize = Drawing.SizeUtility.Union(szProposedSize, ref szEmpty);
            // The same border-free size is passed as both size values of the args.
            FixedSizeArgs e = new FixedSizeArgs(szProposedSize, szProposedSize, intSpecified);

            Size szFixedContentSize = GetFixedContentSize(e);
            intOutLayoutUpdated = e.LayoutUpdated;
            return Drawing.SizeUtility.Union(szFixedContentSize + szControlBorder, ref szEmpty);
        }

        /// <summary>
        /// Uses the current Size as the proposal, with both dimensions marked as specified.
        /// </summary>
        private Size GetControlSize()
        {
            EFixedSizeLayoutOptions intLayoutUpdated;
            return GetControlSize(this.Size, BoundsSpecified.Size, out intLayoutUpdated);
        }

        /// <summary>
        /// The proposed size is ignored; the preferred size is always what the current size lays
        /// out to.
        /// </summary>
        public override Size GetPreferredSize(Size szProposedSize)
        {
            return GetControlSize();
        }

        /// <summary>
        /// By default the size given is kept; subclasses override this to compute their own content
        /// size.
        /// </summary>
        protected virtual Size GetFixedContentSize(FixedSizeArgs e)
        {
            return e.ControlSize;
        }

        /// <summary>
        /// The client area minus Padding, which is the coordinate space subclasses draw and
        /// hit-test in.
        /// </summary>
        protected RectangleF CanvasRectangle {
            get {
                RectangleF rc = this.ClientRectangle;
                return GetCanvasRectangle(rc);
            }
        }

        /// <summary>
        /// Sealed so that a padding change always resizes the control, since padding changes the
        /// canvas the content is laid out in.
        /// </summary>
        protected sealed override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            AdjustSize();
        }

        protected virtual RectangleF GetCanvasRectangle(RectangleF rcClient)
        {
            Padding intPadding = this.Padding;
            Drawing.RectangleUtility.DeflateF(ref rcClient, ref intPadding);
            return rcClient;
        }


        /// <summary>
        /// Every bounds change that touches the size, or that names nothing (intSpecified 0), is
        /// routed through the content-size calculation; pure moves pass straight through.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int intWidth, int intHeight, BoundsSpecified intSpecified)
        {
            if ((intSpecified & BoundsSpecified.Size) != 0 || intSpecified == 0) {

                // When nothing is specified, the fixed dimensions are marked as specified so the
                // layout treats them as given.
                if (intSpecified == 0) {
                    if ((this.FixedSizeControlStyle & EFixedSizeControlStyle.FixedWidth) == EFixedSizeControlStyle.FixedWidth) {
                        intSpecified |= BoundsSpecified.Width;
                    }

                    if ((this.FixedSizeControlStyle & EFixedSizeControlStyle.FixedHeight) == EFixedSizeControlStyle.FixedHeight) {
                        intSpecified |= BoundsSpecified.Height;
                    }
                }

                EFixedSizeLayoutOptions layoutUpdated;
                Size szControl = GetControlSize(new Size(intWidth, intHeight), intSpecified, out layoutUpdated);
                // Dimensions that the layout recomputed are added to intSpecified, so the base
                // control records them as explicitly set, not only the ones the caller asked for.
                if ((layoutUpdated & EFixedSizeLayoutOptions.Height) == EFixedSizeLayoutOptions.Height) {
                    intSpecified |= BoundsSpecified.Height;
                }

                if ((layoutUpdated & EFixedSizeLayoutOptions.Width) == EFixedSizeLayoutOptions.Width) {
                    intSpecified |= BoundsSpecified.Width;
                }

                base.SetBoundsCore(x, y, szControl.Width, szControl.Height, intSpecified);
            } else {
                base.SetBoundsCore(x, y, intWidth, intHeight, intSpecified);
            }

        }

        protected virtual void PrepareGraphics(System.Drawing.Graphics objGraphics)
        {
            objGraphics.PageUnit = GraphicsUnit.Pixel;

            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        }

        /// <summary>
        /// Lets a subclass run VisualStyleControl's painting directly from its own override.
        /// </summary>
        protected void OnControlPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected void OnControlPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
        }
        

        protected override void Dispose(bool bIsDisposing)
        {
            base.Dispose(bIsDisposing);
        }


        private EFixedSizeControlStyle m_intFixedSizeControlStyle;
        /// <summary>
        /// Tracks suspension of AdjustSize for SuspendAdjustSize and ResumeAdjustSize.
        /// </summary>
        private SuspendEvent m_objSuspendAdjustSize;
    }

}
