/*
 * Base for ruler strips drawn along the edge of a CanvasControl. It keeps the owning control, the
 * ruler's pixel bounds and a set of empty mouse and drag hooks that subclasses override. The
 * control provides the ruler font and is invalidated when the bounds change. DummyCanvasRuler is a
 * concrete ruler that reports a size of zero and overrides none of the paint or input hooks.
 */
using System.Drawing;
using Privivan.Drawing;
using Privivan.Resource;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    /// <summary>
    /// Provides the base functionality for a ruler element being painted on a <see cref="CanvasControl"/>.
    /// </summary>
    public abstract class CanvasRuler : DisposableObject
    {
        /// <summary>
        /// Set in the constructor and cleared on explicit disposal. GetFont and the BoundsInPixels
        /// setter dereference it, so they need an undisposed ruler.
        /// </summary>
        private CanvasControl m_objCanvasControl = null;
        private Rectangle m_rcBoundsInPixels = Rectangle.Empty;

        /// <summary>
        /// Initializes an instance of a <see cref="CanvasRuler"/> class.
        /// </summary>
        /// <param name="objCanvasControl"></param>
        protected CanvasRuler(CanvasControl objCanvasControl)
        {
            m_objCanvasControl = objCanvasControl;
        }

        #region Properties

        /// <summary>
        /// The assoicated <see cref="CanvasControl"/>.
        /// </summary>
        protected CanvasControl CanvasControl
        {
            get { return m_objCanvasControl; }
        }

        protected Font GetFont()
        {
            return CanvasControl.GetRulerFont();
        }

        /// <summary>
        /// The outer bounds of the ruler in pixels.
        /// </summary>
        public Rectangle BoundsInPixels
        {
            get { return m_rcBoundsInPixels; }
            set
            {
                // Both the old and the new rectangle are invalidated, so the area the ruler left
                // is repainted as well as the area it now covers. Assigning an unchanged value
                // repaints nothing.
                if (m_rcBoundsInPixels != value)
                {
                    CanvasControl.InvalidateCanvas(m_rcBoundsInPixels);
                    m_rcBoundsInPixels = value;
                    CanvasControl.InvalidateCanvas(m_rcBoundsInPixels);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the size in pixels of the ruler element including the outer padding.
        /// </summary>
        /// <param name="objDpiProvider"></param>
        /// <returns></returns>
        public abstract int GetRulerSizeInPixels(IDpiProvider objDpiProvider);

        /// <summary>
        /// Does nothing by default; the mouse and drag hooks below are empty too, so a ruler only
        /// overrides the events it reacts to.
        /// </summary>
        public virtual void OnPaint(ControlDrawingContext e, CanvasPageView objPageView)
        { }

        public virtual void OnMouseEnter(CanvasElementEventArgs e)
        {
        }

        public virtual void OnMouseLeave(CanvasElementEventArgs e)
        {
        }

        public virtual void OnMouseMove(CanvasElementMouseEventArgs e)
        {
        }

        public virtual void OnMouseDown(CanvasElementMouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(CanvasElementMouseEventArgs e)
        {
        }

        public virtual void OnDragEnter(DropTargetElementDragEventArgs e)
        {
        }

        public virtual void OnDragOver(DropTargetElementDragEventArgs e)
        {
        }

        public virtual void OnDragLeave(DropTargetElementEventArgs e)
        {
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool bIsDisposing)
        {
            if (!base.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // The control reference is dropped only on explicit disposal; base.Dispose
                    // runs in both cases.
                    m_objCanvasControl = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        #endregion
    }

    public sealed class DummyCanvasRuler : CanvasRuler
    {
        public DummyCanvasRuler(CanvasControl objCanvasControl)
            : base(objCanvasControl)
        { }

        public override int GetRulerSizeInPixels(IDpiProvider objDpiProvider)
        {
            // Reports no space for the ruler, and since it overrides no paint hook it draws
            // nothing.
            return 0;
        }
    }
}
