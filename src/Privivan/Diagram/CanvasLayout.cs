using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    /// <summary>
    /// Base for canvas layouts: keeps the pixel location and size of the layout and page, paints
    /// the background, and leaves placement to OnContentLayout.
    /// </summary>
    public abstract class CanvasLayout : DisposableObject
    {
        public const int DefaultPadding = 12;

        Point m_pntLayoutLocationInPixels;
        Point m_pntBorderOffsetInPixels;
        Size m_szLayoutSizeInPixels;
        Size m_szPageSizeInPixels;
        Point m_pntPageLocationInPixels;
        /// <summary>
        /// Each new layout starts with DefaultPadding (12 px) on every side.
        /// </summary>
        Padding m_objPaddingInPixels = new Padding(DefaultPadding);

        protected CanvasLayout()
        {
        }

        /// <summary>
        /// Returns the location of the layout content in pixel units.
        /// </summary>
        [TypeConverter(typeof (PointFConverter))]
        public Point LayoutLocationInPixels
        {
            get { return m_pntLayoutLocationInPixels; }
            protected set { m_pntLayoutLocationInPixels = value; }
        }

        /// <summary>
        /// Returns the size of the layout content in pixel units.
        /// </summary>
        public Size LayoutSizeInPixels
        {
            get { return m_szLayoutSizeInPixels; }
            protected set { m_szLayoutSizeInPixels = value; }
        }

        /// <summary>
        /// Returns the bounds of the layout content in pixel units.
        /// </summary>
        public RectangleF LayoutBoundsInPixels
        {
            get { return new RectangleF(LayoutLocationInPixels, LayoutSizeInPixels); }
        }

        /// <summary>
        /// Returns the padding that is applied around the content within the control
        /// in pixel units.
        /// </summary>
        public Padding PaddingInPixels
        {
            get { return m_objPaddingInPixels; }
            set
            {
                // Only stores the value; changing padding does not by itself trigger a new layout.
                if (PaddingInPixels != value)
                {
                    m_objPaddingInPixels = value;
                }
            }
        }

        /// <summary>
        /// Returns the size of the page in the layout in pixel units.
        /// </summary>
        public Size PageSizeInPixels
        {
            get { return m_szPageSizeInPixels; }
            protected set { m_szPageSizeInPixels = value; }
        }

        /// <summary>
        /// Returns the location of the page in the layout in pixel units.
        /// </summary>
        [TypeConverter(typeof (PointFConverter))]
        public Point PageLocationInPixels
        {
            get { return m_pntPageLocationInPixels; }
            protected set { m_pntPageLocationInPixels = value; }
        }

        /// <summary>
        /// Returns the offset to the document location to the page borders.
        /// </summary>
        [TypeConverter(typeof (PointFConverter))]
        public Point BorderOffsetInPixels
        {
            get { return m_pntBorderOffsetInPixels; }
            protected set { m_pntBorderOffsetInPixels = value; }
        }

        public virtual void OnPaintBackground(ControlDrawingContext e, CanvasControl objCanvasControl)
        {
            Graphics objGraphics = e.Graphics;

            using (Brush objBrush = CreateBackgroundBrush(objCanvasControl))
            {
                // Inflated by one pixel on each side so that edges left by rounding in the clip
                // rectangle are also filled.
                Rectangle rctBounds = e.ClipRectangleInPixels;

                rctBounds.Inflate(1, 1);

                SmoothingMode objSmoothingMode = objGraphics.SmoothingMode;
                // Anti-aliasing is turned off for the fill so edges stay hard, then the caller's
                // mode is put back.
                objGraphics.SmoothingMode = SmoothingMode.None;
                objGraphics.FillRectangle(objBrush, rctBounds);
                objGraphics.SmoothingMode = objSmoothingMode;
            }
        }

        protected virtual Brush CreateBackgroundBrush(CanvasControl objCanvasControl)
        {
            // A 1x6 tile: the top 3 rows are the control's back color and the bottom 3 a fixed
            // grey. The TextureBrush repeats it into stripes.
            using (Bitmap objBitmap = new Bitmap(1, 6, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
            {
                using (Graphics objGraphics = Graphics.FromImage(objBitmap))
                {
                    Color clrTop = objCanvasControl.BackColor;
                    Color clrBottom = Color.FromArgb(219, 224, 229);
                                            
                    using (SolidBrush objBrush = new SolidBrush(clrTop))
                    {
                        objGraphics.FillRectangle(objBrush, new Rectangle(0, 0, 1, 3));
                    }

                    using (SolidBrush objBrush = new SolidBrush(clrBottom))
                    {
                        objGraphics.FillRectangle(objBrush, new Rectangle(0, 3, 1, 3));
                    }
                }

                // The brush is built from the bitmap, so the bitmap can be disposed here; the
                // caller owns and disposes the brush.
                return new TextureBrush(objBitmap);
            }
        }

        public virtual void OnPaint(CanvasElementPaintEventArgs e)
        {
        }

        public virtual void OnPostPaint(CanvasElementPaintEventArgs e)
        {
        }

        /// <summary>
        /// Performs the layout of all canvas pages and updates the location and sizes
        /// for the layouts associated to them.
        /// </summary>
        public void PerformContentLayout(ContentLayoutEventArgs e, CanvasControl objCanvasControl)
        {
            // Public entry point; subclasses place pages in OnContentLayout and set the protected
            // size and location properties.
            OnContentLayout(e, objCanvasControl);
        }

        protected abstract void OnContentLayout(ContentLayoutEventArgs e, CanvasControl objContentControl);

        protected virtual void OnDocumentChanging(EventArgs e)
        {
        }

        protected virtual void OnDocumentChanged(EventArgs e)
        {
        }

        public void FireOnDocumentChanging(EventArgs e)
        {
            OnDocumentChanging(e);
        }

        public void FireOnDocumentChanged(EventArgs e)
        {
            OnDocumentChanged(e);
        }

        protected override void Dispose(bool bIsDisposing)
        {
            base.Dispose(bIsDisposing);
        }
    }
}
