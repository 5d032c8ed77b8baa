/*
 * Lets a properties control stand in for a form inside a light box. Like a Form, it carries
 * DialogResult, accept and cancel buttons, and FormClosing/FormClosed events, while its
 * window-style properties report fixed values. Close raises FormClosing and, unless that is
 * cancelled, fills in DialogResult and raises FormClosed. The ILightBoxDisplayControl members let
 * the host raise the same events through the virtual On methods. When BackColor is transparent,
 * the control paints its own rounded, gradient-filled panel.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Privivan;
using Privivan.Drawing;
using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class RendazoLightBoxDisplayControl : RendazoPropertiesControl, ILightBoxDisplayControl
    {
        private DialogResult m_intDialogResult;
        private IButtonControl m_objAcceptButton;
        private IButtonControl m_objCancelButton;

        public event FormClosingEventHandler FormClosing;
        public event FormClosedEventHandler FormClosed;

        public RendazoLightBoxDisplayControl() {
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);

            // Paint background
            Graphics objGraphics = e.Graphics;

            Rectangle objClientRectangle = this.ClientRectangle;
            // Custom painting is skipped for an empty client area and for any non-transparent
            // BackColor, leaving only the base background.
            if (objClientRectangle.Width > 0 && objClientRectangle.Height > 0) {
                if (ColorUtility.IsTransparent(this.BackColor)) {
                    RectangleF objPathRectangle = (RectangleF) objClientRectangle;
                    // The path is built with 20 as its rounding argument. The brush fades
                    // vertically from white at the top to the system control colour at the bottom,
                    // and a white outline is drawn over the fill.
                    using (GraphicsPath objPath = GraphicsPathFactory.CreateRoundedRectanglePath(ref objPathRectangle, 20f)) {
                        using (LinearGradientBrush objBrush = new LinearGradientBrush(objClientRectangle, Color.White, SystemColors.Control, LinearGradientMode.Vertical)) {
                        	objGraphics.FillPath(objBrush, objPath);
                        }

                        objGraphics.DrawPath(Pens.White, objPath);
                    }
                }
            }
        }

        [DefaultValue(DialogResult.None)]
        public DialogResult DialogResult {
            get {
                return this.m_intDialogResult;
            }
            set {
                if (value != this.m_intDialogResult) {
                    this.m_intDialogResult = value;
                }
            }
        }

        [DefaultValue(null)]
        [TypeConverter(typeof(ReferenceConverter))]
        public IButtonControl AcceptButton {
            get {
                return this.m_objAcceptButton;
            }
            // Tells the old button it is no longer the default and the new one that it is, so only
            // the current accept button shows the default look.
            set {
                if (value != this.m_objAcceptButton) {
                    if (this.m_objAcceptButton != null) {
                        this.m_objAcceptButton.NotifyDefault(false);
                    }

                    this.m_objAcceptButton = value;

                    if (this.m_objAcceptButton != null) {
                        this.m_objAcceptButton.NotifyDefault(true);
                    }
                }
            }
        }

        [DefaultValue(null)]
        [TypeConverter(typeof(ReferenceConverter))]
        public IButtonControl CancelButton {
            get {
                return this.m_objCancelButton;
            }
            set {
                if (value != this.m_objCancelButton) {
                    this.m_objCancelButton = value;
                }
            }
        }

        /// <summary>
        /// These window-style properties always report fixed values, and assignments to them are
        /// discarded.
        /// </summary>
        public FormBorderStyle FormBorderStyle {
            get {
                return FormBorderStyle.None;
            }
            set {
                // Not supported
            }
        }

        public bool MaximizeBox {
            get {
                return false;
            }
            set {
                // Not supported
            }
        }

        public bool MinimizeBox {
            get {
                return false;
            }
            set {
                // Not supported
            }
        }

        public bool ShowInTaskbar {
            get {
                return false;
            }
            set {
                // Not supported
            }
        }

        public SizeGripStyle SizeGripStyle {
        	get {
        		return SizeGripStyle.Auto;
        	}
        	set {
        	}
        }

        /// <summary>
        /// Only requests a layout pass; no position is computed here.
        /// </summary>
        protected void CenterToParent() {
            this.PerformLayout();
        }

        public void Close() {
            // Closing starts with CloseReason.None and Cancel false. If a FormClosing handler sets
            // Cancel, nothing else happens.
            FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.None, false);
            this.OnFormClosing(e);

            if (!e.Cancel) {
                // A result still at None becomes OK, while an explicitly set result such as Cancel
                // is kept as it is before FormClosed is raised.
                if (this.DialogResult == DialogResult.None) {
                    this.DialogResult = DialogResult.OK;
                }

                this.OnFormClosed(new FormClosedEventArgs(CloseReason.None));
            }
        }

        /// <summary>
        /// Lets the light box host raise FormClosing through the same virtual path that Close uses,
        /// so overrides and subscribers see both sources alike.
        /// </summary>
        void ILightBoxDisplayControl.FireFormClosing(FormClosingEventArgs e) {
            this.OnFormClosing(e);
        }

        protected virtual void OnFormClosing(FormClosingEventArgs e) {
            if (this.FormClosing != null) {
                this.FormClosing(this, e);
            }
        }

        void ILightBoxDisplayControl.FireFormClosed(FormClosedEventArgs e) {
            this.OnFormClosed(e);
        }

        protected virtual void OnFormClosed(FormClosedEventArgs e) {
            if (this.FormClosed != null) {
                this.FormClosed(this, e);
            }
        }

        /// <summary>
        /// Releases the button references and event subscribers once, on the first explicit
        /// dispose.
        /// </summary>
        protected override void Dispose(bool bIsDisposing) {
            if (!this.IsDisposed) {
                if (bIsDisposing) {
                    this.m_objAcceptButton = null;
                    this.m_objCancelButton = null;
                    this.FormClosing = null;
                    this.FormClosed = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
