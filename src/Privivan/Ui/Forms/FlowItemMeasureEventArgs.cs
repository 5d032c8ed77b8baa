/*
 * Bundles the Graphics, fonts, string format and hover item that a FlowItemControl hands to its
 * items while measuring them, and serves as the base of the paint args. It takes ownership of the
 * fonts and format passed to its constructor and releases them on dispose. The control therefore
 * creates them for each pass and wraps the args in a using block. The Graphics is only referenced
 * and is never disposed here.
 */
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public class FlowItemMeasureEventArgs : DisposableObject, IFlowItemMeasureEventArgs
    {
        public FlowItemMeasureEventArgs(IFlowItemControl objControl, System.Drawing.Graphics objGraphics,
            System.Drawing.Font objNormalFont, System.Drawing.Font objSelectedFont,
            System.Drawing.Font objHoverFont, System.Drawing.StringFormat objFormat,
            IFlowItem objHoverItem)
        {
            this.Control = objControl;
            this.Graphics = objGraphics;
            this.NormalFont = objNormalFont;
            this.SelectedFont = objSelectedFont;
            this.HoverFont = objHoverFont;
            this.Format = objFormat;
            this.HoverItem = objHoverItem;
        }

        public IFlowItemControl Control {
            get {
                return m_objControl;
            }
            private set {
                m_objControl = value;
            }
        }

        public System.Drawing.Graphics Graphics {
            get {
                return m_objGraphics;
            }
            private set {
                m_objGraphics = value;
            }
        }

        public System.Drawing.Font NormalFont {
            get {
                return m_objNormalFont;
            }
            private set {
                m_objNormalFont = value;
            }
        }

        public System.Drawing.Font SelectedFont {
            get {
                return m_objSelectedFont;
            }
            private set {
                m_objSelectedFont = value;
            }
        }

        public System.Drawing.Font HoverFont {
            get {
                return m_objHoverFont;
            }
            private set {
                m_objHoverFont = value;
            }
        }

        public System.Drawing.StringFormat Format {
            get {
                return m_objFormat;
            }
            private set {
                m_objFormat = value;
            }
        }



        /// <summary>
        /// A reference comparison, so an equal but distinct item does not count as hovered.
        /// </summary>
        public bool IsHoverItem(IFlowItem objItem)
        {
            return (object)m_objHoverItem == (object)objItem;
        }

        /// <summary>
        /// The protected setter lets FlowItemPaintEventArgs assign it.
        /// </summary>
        protected IFlowItem HoverItem {
            get {
                return m_objHoverItem;
            }
            set {
                m_objHoverItem = value;
            }
        }

        /// <summary>
        /// Reads the owning control's Enabled on each call.
        /// </summary>
        public bool Enabled {
            get {
                return this.Control.Enabled;
            }
        }

        /// <summary>
        /// Fonts are disposed unless FontUtility.IsSystemFont reports them as system fonts, and the
        /// format is always disposed. The Graphics belongs to the caller and is only dereferenced.
        /// The IsDisposed check makes a second dispose do nothing here.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed) {
                if (bIsDisposing) {
                    if (m_objNormalFont != null) {
                        if (!Privivan.Drawing.FontUtility.IsSystemFont(m_objNormalFont)) {
                            m_objNormalFont.Dispose();
                        }
                        m_objNormalFont = null;
                    }

                    if (m_objSelectedFont != null) {
                        if (!Privivan.Drawing.FontUtility.IsSystemFont(m_objSelectedFont)) {
                            m_objSelectedFont.Dispose();
                        }
                        m_objSelectedFont = null;
                    }

                    if (m_objHoverFont != null) {
                        if (!Privivan.Drawing.FontUtility.IsSystemFont(m_objHoverFont)) {
                            m_objHoverFont.Dispose();
                        }
                        m_objHoverFont = null;
                    }

                    if (m_objFormat != null) {
                        m_objFormat.Dispose();
                        m_objFormat = null;
                    }

                    m_objHoverItem = null;
                    m_objControl = null;
                    m_objGraphics = null;
                }
            }

            base.Dispose(bIsDisposing);
        }

        private IFlowItemControl m_objControl;
        private System.Drawing.Graphics m_objGraphics;
        private Font m_objNormalFont;
        private Font m_objSelectedFont;
        private Font m_objHoverFont;
        private StringFormat m_objFormat;
        private IFlowItem m_objHoverItem;
    }
}
