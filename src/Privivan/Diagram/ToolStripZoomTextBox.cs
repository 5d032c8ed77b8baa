/*
 * Lets the user type a zoom percentage on a tool strip; the box holds one factor and raises
 * ZoomChanged when that factor changes. Zoom is the one method that stores the factor, writes its
 * percent text and raises the event. Enter parses the typed text into it, and LoadFrom copies a
 * provider's factor in with the event suspended. ApplyTo sends the stored factor to an
 * IZoomProviderControl such as ToolStripZoomSlider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Ui.Forms;

namespace Privivan.Diagram
{
    [DefaultEvent("ZoomChanged")]
    public class ToolStripZoomTextBox : ToolStripTextBox
    {
        /// <summary>
        /// Builds a suggestion list of six preset percentages formatted by PercentUtility, the same
        /// values as the fixed entries of ToolStripZoomComboBox. Layout is suspended during setup
        /// and resumed without forcing a layout pass.
        /// </summary>
        public ToolStripZoomTextBox()
        {
            this.TextBox.SuspendLayout();
            try
            {

                AutoCompleteStringCollection objAutoCompleteCustomSource = new AutoCompleteStringCollection();

                objAutoCompleteCustomSource.AddRange(new string[] 
                {
                    PercentUtility.ToString(0.25f),
                    PercentUtility.ToString(0.50f),
                    PercentUtility.ToString(0.75f),
                    PercentUtility.ToString(1.00f),
                    PercentUtility.ToString(2.00f),
                    PercentUtility.ToString(4.00f),
                });

                this.AutoCompleteCustomSource = objAutoCompleteCustomSource;

                this.AutoCompleteMode = AutoCompleteMode.Suggest;
                this.AutoCompleteSource = AutoCompleteSource.CustomSource;
            }
            finally
            {
                this.TextBox.ResumeLayout(false);
            }
        }

        #region ZoomChanged event

        private SuspendEvent m_objZoomChangedSupended;

        [field: NonSerialized]
        public event EventHandler ZoomChanged;

        #endregion

        private bool m_bSelectAllOnFocus;
        /// <summary>
        /// Limits select-all to once per focus; OnLostFocus clears it so the next focus selects the
        /// text again.
        /// </summary>
        private bool m_bSelectAllCompleted;
        /// <summary>
        /// Last applied factor, starting at 1.
        /// </summary>
        private float m_fltZoomFactor = 1;
             
        [DefaultValue(false)]
        public bool SelectAllOnFocus
        {
            get { return this.m_bSelectAllOnFocus; }
            set { this.m_bSelectAllOnFocus = value; }
        }

        private void PerformSelectAll()
        {
            if (this.SelectAllOnFocus && !this.m_bSelectAllCompleted)
            {
                this.m_bSelectAllCompleted = true;
                this.SelectAll();
            }
        }

        /// <summary>
        /// Keyboard focus selects the text at once. A click waits for OnMouseUp, so the press that
        /// gave focus finishes first.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                this.PerformSelectAll();
            }

            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            this.m_bSelectAllCompleted = false;
            base.OnLostFocus(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.PerformSelectAll();
            base.OnMouseUp(e);
        }
        
        
        protected override void OnSubscribeControlEvents(Control objControl)
        {
            base.OnSubscribeControlEvents(objControl);

            TextBox objLocator = (TextBox)objControl;
        }

        protected override void OnUnsubscribeControlEvents(Control objControl)
        {
            base.OnUnsubscribeControlEvents(objControl);

            TextBox objLocator = (TextBox)objControl;
        }

        /// <summary>
        /// Without Force, an equal factor is ignored, which keeps the echo noted in ApplyTo from
        /// raising ZoomChanged again. With Force, the text is rewritten and the event raised even
        /// when nothing changed.
        /// </summary>
        public void Zoom(float fltZoomFactor, EToolStripZoomComboBoxZoomOptions intOptions = EToolStripZoomComboBoxZoomOptions.None)
        {
            if (!FloatUtility.Equals(m_fltZoomFactor, fltZoomFactor) ||
                (intOptions & EToolStripZoomComboBoxZoomOptions.Force) == EToolStripZoomComboBoxZoomOptions.Force)
            {
                this.m_fltZoomFactor = fltZoomFactor;
                this.Text = PercentUtility.ToString(this.m_fltZoomFactor);

                this.OnZoomChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Force makes the text reflect the provider even when the stored factor already matches.
        /// The event is suspended for the Zoom call, and Resume sits in a finally block so it runs
        /// even if Zoom throws.
        /// </summary>
        public void LoadFrom(IZoomProvider objZoomProvider)
        {
            this.TextBox.SuspendLayout();
            try
            {
                this.SuspendZoomChangedEvent();
                try
                {
                    this.Zoom(objZoomProvider.ZoomFactor, EToolStripZoomComboBoxZoomOptions.Force);
                }
                finally
                {
                    this.ResumeZoomChangedEvent();
                }

            }
            finally
            {
                this.TextBox.ResumeLayout();
            }
          
        }

        /// <summary>
        /// Both brackets close in reverse order in finally blocks, so they close even if Zoom
        /// throws.
        /// </summary>
        public void ApplyTo(IZoomProviderControl objZoomProvider)
        {
            objZoomProvider.SuspendLayout();
            try
            {
                objZoomProvider.BeginUpdate();
                try
                {
                    // The value comes from the user. The view raises its zoom event back; this control
                    // then gets the value it already holds.
                    objZoomProvider.Zoom(m_fltZoomFactor, EZoomOptions.ChangedByUser);
                }
                finally
                {
                    objZoomProvider.EndUpdate();
                }
            }
            finally
            {
                objZoomProvider.ResumeLayout();
            }
        }

        /// <summary>
        /// The event is raised only when the gate's Perform returns true and a handler is attached.
        /// </summary>
        protected virtual void OnZoomChanged(EventArgs e)
        {
            if (this.m_objZoomChangedSupended.Perform())
            {
                if (this.ZoomChanged != null)
                {
                    this.ZoomChanged(this, e);
                }
            }
        }

        protected void SuspendZoomChangedEvent()
        {
            this.m_objZoomChangedSupended.Suspend();
        }

        protected void ResumeZoomChangedEvent()
        {
            this.m_objZoomChangedSupended.Resume();
        }

        /// <summary>
        /// Enter parses the text with PercentUtility and zooms to the result, or shows a warning;
        /// Enter is reported handled either way. Example: text that parses to 1.5 leads to
        /// Zoom(1.5), which stores the factor and rewrites the text in PercentUtility's own format.
        /// </summary>
        protected override bool ProcessDialogKey(Keys intKeyData)
        {
            if ((intKeyData & Keys.KeyCode) == Keys.Enter)
            {
                float fltZoomFactor;
                if (PercentUtility.TryParse(this.Text, out fltZoomFactor))
                {
                    this.Zoom(fltZoomFactor);
                }
                else
                {
                    MessageBox.Show("Invalid zoom factor!", "Zoom", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return true;
            }

            return base.ProcessDialogKey(intKeyData);
        }
    }
}
