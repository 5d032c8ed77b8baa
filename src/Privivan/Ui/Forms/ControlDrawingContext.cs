using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A control drawing context contains all the required informations
    /// to draw on a control.
    /// </summary>
    public sealed class ControlDrawingContext : DisposableObject
    {
        /// <summary>
        /// The graphics is owned by this context only when the DisposeGraphics option is set.
        /// </summary>
        private Graphics m_objGraphics;
        private Rectangle m_rcClipRectangleInPixels;
        private EControlDrawingContextOptions m_intOptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlDrawingContext" /> class.
        /// </summary>
        /// <param name="objGraphics">The graphics.</param>
        /// <param name="rcClipRectangleInPixels">The rc clip rectangle in pixels.</param>
        /// <param name="intOptions">The int options.</param>
        public ControlDrawingContext(Graphics objGraphics, in Rectangle rcClipRectangleInPixels, EControlDrawingContextOptions intOptions)
        {
            m_objGraphics = objGraphics;
            m_rcClipRectangleInPixels = rcClipRectangleInPixels;
            m_intOptions = intOptions;
        }

        /// <summary>
        /// Gets the graphics.
        /// </summary>
        /// <value>
        /// The graphics.
        /// </value>
        public Graphics Graphics
        {
            get
            {
                return m_objGraphics;
            }
        }

        /// <summary>
        /// Gets the clip rectangle in pixels.
        /// </summary>
        /// <value>
        /// The clip rectangle in pixels.
        /// </value>
        public Rectangle ClipRectangleInPixels
        {
            get
            {
                return m_rcClipRectangleInPixels;
            }
        }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>
        /// The options.
        /// </value>
        public EControlDrawingContextOptions Options
        {
            get
            {
                return m_intOptions;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [should render preview shapes].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [should render preview shapes]; otherwise, <c>false</c>.
        /// </value>
        public bool ShouldRenderPreviewShapes
        {
            get
            {
                // All bits of RenderPreviewShapes must be set.
                return (Options & EControlDrawingContextOptions.RenderPreviewShapes) == EControlDrawingContextOptions.RenderPreviewShapes;
            }
        }

        /// <summary>
        /// Creates the paint event arguments from the given drawingcontext.
        /// </summary>
        public PaintEventArgs CreatePaintEventArgs()
        {
            // Shares this context's Graphics. The Graphics stays usable only while this context is
            // not disposed, or when it is not owned here.
            return new PaintEventArgs(Graphics, ClipRectangleInPixels);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="bIsDisposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing)
                {
                    if (m_objGraphics != null)
                    {
                        // A borrowed Graphics is released without being disposed; only an owned
                        // one is disposed.
                        if ((m_intOptions & EControlDrawingContextOptions.DisposeGraphics) == EControlDrawingContextOptions.DisposeGraphics)
                        {
                            m_objGraphics.Dispose();
                        }

                        m_objGraphics = null;
                    }

                    // Options are cleared, so ShouldRenderPreviewShapes reads false after
                    // disposal.
                    m_intOptions = EControlDrawingContextOptions.None;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
