/*
 * Extends the measure args with the brushes, clip rectangle and grayscale image attributes used
 * while painting flow items. The args own the brushes and dispose them, together with the
 * grayscale attributes, before the base releases the fonts and format.
 */
using System.Drawing.Imaging;

namespace Privivan.Ui.Forms
{
    public class FlowItemPaintEventArgs : FlowItemMeasureEventArgs, IFlowItemPaintEventArgs
    {
        public FlowItemPaintEventArgs(IFlowItemControl objControl, System.Drawing.Graphics objGraphics, 
            System.Drawing.Font objNormalFont, System.Drawing.Font objSelectedFont, System.Drawing.Font objHoverFont, 
            System.Drawing.StringFormat objFormat,
            System.Drawing.Brush objNormalBrush, System.Drawing.Brush objSelectedBrush, System.Drawing.Brush objHoverBrush,
            System.Drawing.RectangleF rcClip, IFlowItem objHoverItem) : base(objControl, objGraphics, objNormalFont, objSelectedFont, objHoverFont, objFormat, objHoverItem)
        {
            this.NormalBrush  = objNormalBrush;
            this.SelectedBrush = objSelectedBrush;
            this.HoverBrush = objHoverBrush;
            // Clip is the paint clip rectangle in control coordinates, while during drawing the
            // Graphics is translated to each item's origin.
            this.Clip = rcClip;
            this.HoverItem = objHoverItem;
        }

        public System.Drawing.RectangleF Clip {
            get {
                return m_rcClip;
            }
            private set {
                m_rcClip = value;
            }
        }

        public System.Drawing.Brush NormalBrush {
            get {
                return m_objNormalBrush ;
            }
            private set {
                m_objNormalBrush = value;
            }
        }

        public System.Drawing.Brush SelectedBrush {
            get {
                return m_objSelectedBrush;
            }
            private  set {
                m_objSelectedBrush = value;
            }
        }

        public System.Drawing.Brush HoverBrush {
            get {
                return m_objHoverBrush;
            }
            private set {
                m_objHoverBrush = value;
            }
        }

        /// <summary>
        /// Created on first access and disposed with the args, so nothing is allocated when no item
        /// asks for it.
        /// </summary>
        public System.Drawing.Imaging.ImageAttributes GrayScale {
            get {
                if (m_objGrayScale == null) {
                    m_objGrayScale = Drawing.BitmapFactory.CreateGrayScaleImageAttributes(0.3f);
                }
                return m_objGrayScale;
            }
        }

        /// <summary>
        /// Brushes and grayscale attributes are disposed here; the base disposes the fonts and
        /// format.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed) {
                if (bIsDisposing) {
                    if (m_objNormalBrush != null) {
                        m_objNormalBrush.Dispose();
                        m_objNormalBrush = null;
                    }

                    if (m_objSelectedBrush != null) {
                        m_objSelectedBrush.Dispose();
                        m_objSelectedBrush = null;
                    }

                    if (m_objHoverBrush != null) {
                        m_objHoverBrush.Dispose();
                        m_objHoverBrush = null;
                    }

                    if (m_objGrayScale != null) {
                        m_objGrayScale.Dispose();
                        m_objGrayScale = null;
                    }
                }
            }
            base.Dispose(bIsDisposing);
        }

        private System.Drawing.RectangleF m_rcClip;
        private System.Drawing.Brush m_objNormalBrush;
        private System.Drawing.Brush m_objSelectedBrush;
        private System.Drawing.Brush m_objHoverBrush;
        private ImageAttributes m_objGrayScale;
    }
}
