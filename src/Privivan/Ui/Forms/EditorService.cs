/*
 * Implements the Windows Forms editor service so that value editors can show a control in a
 * drop-down window under an owner control, or show a modal dialog owned by it. GetService hands
 * out the service itself only when that interface is asked for. DropDownControl creates one
 * captionless tool-window form on first use and reuses it afterwards. It places the editor's
 * control in the form, positions the form below the owner within the screen's working area, and
 * then blocks in a message loop until the form is hidden. The form hides itself through
 * CloseDropDown on a left click, deactivation or close, which ends that loop and lets
 * DropDownControl return.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Provides a service object that lets value editors show drop-down
    /// controls and dialogs for an owner control.
    /// </summary>
    public class EditorService : DisposableObject, IServiceProvider, IWindowsFormsEditorService
    {
        private DropDownForm m_objDropDown;
        /// <summary>
        /// Re-entrancy guard: if hiding the form raises Deactivate or Close while a close is
        /// already running, the nested CloseDropDown call does nothing.
        /// </summary>
        private bool m_bIsClosingDropDown;
        private Control m_objOwner;
        /// <summary>
        /// When true, the form is sizable, the hosted control is docked to fill it, and a control
        /// narrower than the owner is widened to the owner's width.
        /// </summary>
        private bool m_bIsDropDownResizable;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorService"/> class.
        /// </summary>
        /// <param name="objOwner">The owner.</param>
        /// <param name="bIsDropDownResizable">if set to <c>true</c> [b is drop down resizable].</param>
        public EditorService(Control objOwner, bool bIsDropDownResizable)
        {
            m_objOwner = objOwner;
            m_bIsDropDownResizable = bIsDropDownResizable;
        }

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="objServiceType">A <see cref="Type" /> that specifies the type of service object to get.</param>
        /// <returns>
        /// A service object of type <paramref name="objServiceType" />.
        /// </returns>
        public object GetService(Type objServiceType)
        {
            // Any other type, including null, yields null.
            if (typeof(IWindowsFormsEditorService) == objServiceType)
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Drops the down control.
        /// </summary>
        /// <param name="objControl">The obj control.</param>
        public void DropDownControl(Control objControl)
        {
            // The form is kept across calls and only disposed with the service.
            if (m_objDropDown == null)
            {
                m_objDropDown = new DropDownForm(this, m_bIsDropDownResizable);
            }

            // The form stays hidden while its content and location change, and is shown only once
            // it has been positioned.
            m_objDropDown.Visible = false;

            // Only resizable drop-downs are widened, and never narrowed; for example, an owner 200
            // px wide and a control 150 px wide gives a 200 px control.
            if (m_bIsDropDownResizable && m_objOwner.Width > objControl.Width)
            {
                 objControl.Width = m_objOwner.Width;
            }

            // Assigning the control also sets the form's client size to the control's size, so the
            // m_objDropDown.Width read below already fits the new control.
            m_objDropDown.DropDownControl = objControl;

            // Right-aligns the form with the owner's right edge, one pixel below its bottom, in
            // the parent's client coordinates; for example, owner Right 300, Bottom 40 and form
            // width 250 give (50, 41).
            Point loc = new Point(
                m_objOwner.Right - m_objDropDown.Width,
                m_objOwner.Bottom + 1);

            loc = m_objOwner.Parent.PointToScreen(loc);
            Rectangle screen = Screen.FromControl(m_objOwner).WorkingArea;

            // Clamps X so the form starts no further left than the working area and ends no
            // further right than it; for example, working area 0..1920, width 250 and X 1800 give
            // 1670. The Min is applied last, so a form wider than the screen keeps its right edge
            // on screen.
            loc.X = Math.Min(screen.Right - m_objDropDown.Width, Math.Max(screen.X, loc.X));

            // Vertically shift all the way up
            if (m_objDropDown.Height + loc.Y + m_objOwner.Height > screen.Bottom)
            {
                // Flips the form above the owner: starting from ownerBottom + 1, subtracting the
                // form height, the owner height and the 1 px gap leaves the form's bottom edge on
                // the owner's top edge.
                loc.Y = loc.Y - m_objDropDown.Height - m_objOwner.Height - 1;
            }

            m_objDropDown.Location = loc;
            m_objDropDown.Visible = true;

            // Focus goes to the form first and then to the control, which is made the active
            // control, so that keyboard input reaches the editor's control.
            m_objDropDown.Focus();
            m_objDropDown.ActiveControl = objControl;
            objControl.Focus();
            objControl.Select();

            // Makes the call behave like a modal one: the caller resumes only after something
            // hides the form, normally CloseDropDown.
            while (m_objDropDown.Visible)
            {
                DialogUtility.DoEventsModal();
            }
        }

        /// <summary>
        /// Closes the dropdown.
        /// </summary>
        public virtual void CloseDropDown()
        {
            if (!m_bIsClosingDropDown)
            {
                try
                {
                    m_bIsClosingDropDown = true;

                    // Detaching the control first removes it from the form's Controls, unhooks its
                    // Resize handler and disables the form, so the control does not go down with
                    // the form and can be hosted again later.
                    if (m_objDropDown != null && m_objDropDown.Visible)
                    {
                        m_objDropDown.DropDownControl = null;

                        // Hiding the form is what ends the wait loop in DropDownControl.
                        m_objDropDown.Visible = false;
                    }
                }
                finally
                {
                    // The flag is reset even if hiding throws, so later closes still run.
                    m_bIsClosingDropDown = false;
                }
            }
        }

        /// <summary>
        /// Displays the specified dialog box, and returns the result.
        /// </summary>
        /// <param name="objDialog">The dialog box to display.</param>
        /// <returns>
        /// One of the <see cref="T:System.Windows.Forms.DialogResult"></see> values.
        /// </returns>
        public DialogResult ShowDialog(Form objDialog)
        {
            // The result is read from the dialog's DialogResult property once ShowDialog has
            // returned.
            objDialog.ShowDialog(m_objOwner);

            return objDialog.DialogResult;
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
                    if (m_objDropDown != null)
                    {
                        m_objDropDown.Dispose();
                        m_objDropDown = null;
                    }

                    // The owner is only released here and not disposed; the service never created
                    // it.
                    m_objOwner = null;
                }
            }
            base.Dispose(bIsDisposing);
        }

        /// <summary>
        /// The window that hosts the editor's control; every close trigger is routed back to the
        /// service's CloseDropDown.
        /// </summary>
        private class DropDownForm : Form
        {
            private Control m_objDropdownControl;
            private IWindowsFormsEditorService m_objEditorService;
            private bool m_bIsResizable;
            /// <summary>
            /// Defaults to on; the effective value also depends on the system drop-shadow setting.
            /// </summary>
            private bool m_bIsDropShadowEnabled = true;

            public DropDownForm(IWindowsFormsEditorService objEditorService, bool bIsResizable)
            {
                m_objEditorService = objEditorService;
                m_bIsResizable = bIsResizable;

                // The style changes are batched, and ResumeLayout(false) resumes layout without
                // forcing an immediate layout pass.
                SuspendLayout();

                try
                {
                    if (bIsResizable)
                    {
                        this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                        this.SizeGripStyle = SizeGripStyle.Show;
                    }
                    else
                    {
                        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                        this.SizeGripStyle = SizeGripStyle.Hide;
                    }

                    this.Text = null;
                    this.MaximizeBox = false;
                    this.MinimizeBox = false;
                    this.ControlBox = false;
                    this.ShowIcon = false;
                    this.ShowInTaskbar = false;
                    // Manual start position makes the form honour the Location set by
                    // DropDownControl.
                    this.StartPosition = FormStartPosition.Manual;
                    this.AllowTransparency = true;
                    this.Visible = false;
                    // With no auto-scaling, the client size copied from the hosted control is kept
                    // as it is.
                    this.AutoScaleMode = AutoScaleMode.None;
                }
                finally
                {
                    ResumeLayout(false);
                }
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    return base.CreateParams;
                }
            }

            public bool DropShadowEnabled
            {
                get
                {
                    // True only when both this form's flag and the system setting allow drop
                    // shadows.
                    return m_bIsDropShadowEnabled && SystemInformation.IsDropShadowEnabled;
                }
                set
                {
                    if (m_bIsDropShadowEnabled != value)
                    {
                        m_bIsDropShadowEnabled = value;
                        // An existing handle is recreated on a change, except in design mode.
                        if (this.IsHandleCreated && !ControlUtility.IsParentDesignMode(this))
                        {
                            this.RecreateHandle();
                        }
                    }
                }
            }
            protected override void OnMouseDown(MouseEventArgs e)
            {
                // A left click on the form's own surface, outside the hosted control, closes the
                // drop-down.
                if (e.Button == MouseButtons.Left)
                {
                    m_objEditorService.CloseDropDown();
                }

                base.OnMouseDown(e);
            }

            protected override void OnClosed(EventArgs e)
            {
                if (this.Visible)
                {
                    m_objEditorService.CloseDropDown();
                }

                base.OnClosed(e);
            }

            protected override void OnDeactivate(EventArgs e)
            {
                // Clicking outside or switching applications deactivates the form and closes it;
                // the Visible check skips the deactivation that comes from hiding it.
                if (this.Visible)
                {
                    m_objEditorService.CloseDropDown();
                }

                base.OnDeactivate(e);
            }

            public Control DropDownControl
            {
                get
                {
                    return m_objDropdownControl;
                }
                set
                {
                    // The previous control is detached before a new one is attached, so at most
                    // one control is hosted at a time.
                    if (m_objDropdownControl != null)
                    {
                        m_objDropdownControl.Resize -= new EventHandler(OnCurrentControlResize);
                        this.Controls.Remove(m_objDropdownControl);
                        m_objDropdownControl = null;
                    }

                    if (value != null)
                    {
                        m_objDropdownControl = value;
                        this.Controls.Add(m_objDropdownControl);

                        m_objDropdownControl.Location = new Point(0, 0);
                        m_objDropdownControl.PerformLayout();
                        // The form is first sized to the control's laid-out size; after that, a
                        // resizable form drives the control through docking, while a fixed form
                        // follows the control's own resizes.
                        this.ClientSize = m_objDropdownControl.Size;

                        if (m_bIsResizable)
                        {
                            m_objDropdownControl.Dock = DockStyle.Fill;
                        }
                        else
                        {
                            m_objDropdownControl.Resize += new EventHandler(OnCurrentControlResize);
                        }

                        this.ActiveControl = m_objDropdownControl;
                        ControlUtility.EnsureCreated(m_objDropdownControl, false);

                        m_objDropdownControl.Visible = true;
                        m_objDropdownControl.Select();
                        m_objDropdownControl.Focus();
                    }
                    // Setting null, as CloseDropDown does, leaves the form disabled until the next
                    // control arrives.
                    this.Enabled = (m_objDropdownControl != null);
                }
            }

            private void OnCurrentControlResize(object o, EventArgs e)
            {
                if (!m_bIsResizable && m_objDropdownControl != null)
                {
                    // Keeps the fixed-size form's client area equal to the control whenever the
                    // control changes size.
                    this.ClientSize = m_objDropdownControl.Size;
                }
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                return base.ProcessDialogKey(keyData);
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
                        // The hosted control is detached, not disposed, because it belongs to the
                        // caller.
                        if (m_objDropdownControl != null)
                        {
                            m_objDropdownControl.Resize -= new EventHandler(OnCurrentControlResize);
                            Controls.Remove(m_objDropdownControl);

                            m_objDropdownControl = null;
                        }
                        m_objEditorService = null;
                    }
                }
                base.Dispose(bIsDisposing);
            }
        }
    }
}
