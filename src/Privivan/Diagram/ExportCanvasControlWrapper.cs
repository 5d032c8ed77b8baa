/*
 * Stands in for an interactive canvas control when a page is rendered for export, answering
 * ICanvasControl with the page, font, zoom and pixel rectangle given to the constructor. The
 * transform is always identity and the rectangle is always the stored one, whatever DPI provider
 * is passed. Preview shapes are never rendered.
 */
using System.Drawing;
using Privivan.Drawing;

namespace Privivan.Diagram
{
    public sealed class ExportCanvasControlWrapper : DisposableObject, ICanvasControl
    {
        private CanvasPage m_objPage;
        private Rectangle m_rcCanvasInPixels;
        private Font m_objFont;
        public ExportCanvasControlWrapper(CanvasPage objPage, in Rectangle rcCanvasInPixels, Font objFont, float fltZoomFactor)
        {
            m_objFont = objFont;
            this.ZoomFactor = fltZoomFactor;
            m_rcCanvasInPixels = rcCanvasInPixels;

            m_objPage = objPage;
        }

        public Matrix2D GetTransform(IDpiProvider objDpiProvider)
        {
            return Matrix2D.Identity;
        }

        public CanvasPage SelectedPage => m_objPage;

        public float ZoomFactor { get; private set; }

        public Font Font => m_objFont;

        public Rectangle GetCanvasRectangleInPixels(IDpiProvider objDpiProvider)
        {
            return m_rcCanvasInPixels;
        }

        public bool ShouldRenderPreviewShapes => false;

        /// <summary>
        /// The references are cleared only on the first explicit disposal; the page and font are
        /// let go here, not disposed.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (IsDisposed == false)
            {
                if (bIsDisposing)
                {
                    m_objPage = null;
                    m_objFont = null;
                }
            }
            // call base class to clean up managed and unmanaged resources
            base.Dispose(bIsDisposing);
        }
    }
}
