/*
 * Shows and edits a zoom setting on a tool strip, either a fixed factor or an automatic fit mode,
 * and raises ZoomChanged when that setting changes. Items are ZoomFactorItem entries, usually
 * DefaultZoomFactors added through AddZoomFactors. Zoom is the one method that updates the stored
 * mode and factor, selects a matching item or writes free text, and raises the event; dropdown
 * selection, Enter and LoadFrom all reach it. ApplyTo sends the stored state on to a provider
 * control.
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
    public class ToolStripZoomComboBox : ToolStripComboBox
    {
        public ToolStripZoomComboBox()
        {
            // Suggestions come from the item texts, so typing the start of a percent or fit label
            // offers the matching entries.
            AutoCompleteMode = AutoCompleteMode.Suggest;
            AutoCompleteSource = AutoCompleteSource.ListItems;
        }

        /// <summary>
        /// Adds the items inside nested update brackets on this item and its hosted ComboBox, so
        /// the list is redrawn once. Each bracket closes in a finally block, in reverse order, even
        /// if AddRange throws.
        /// </summary>
        public void AddZoomFactors(ZoomFactorItem[] arrZoomFactors)
        {
            this.BeginUpdate();
            try
            {
                ComboBox.SuspendLayout();
                try
                {
                    this.ComboBox.BeginUpdate();
                    try
                    {
                        this.Items.AddRange(arrZoomFactors);
                    }
                    finally
                    {
                        this.ComboBox.EndUpdate();
                    }
                }
                finally
                {
                    this.ComboBox.ResumeLayout(false);
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        #region ZoomChanged event

        /// <summary>
        /// Zoom's auto branch sets this together with -1 in m_fltZoomFactor; Zoom's factor branch
        /// resets it to None.
        /// </summary>
        private EAutoZoomType m_intAutoZoomType;
        /// <summary>
        /// OnZoomChanged raises the event only when this gate's Perform returns true. LoadFrom
        /// brackets its Zoom call with Suspend and Resume on it.
        /// </summary>
        private SuspendEvent m_objZoomChangedSupended;
        [field: NonSerialized]
        public event EventHandler ZoomChanged;

        #endregion

        /// <summary>
        /// Fixed entries are labelled by PercentUtility from their factor, the same formatting Zoom
        /// uses for free text. ProcessDialogKey matches typed text against these labels.
        /// </summary>
        public static readonly ZoomFactorItem Percent25 = new ZoomFactorItem(PercentUtility.ToString(0.25F), 0.25F, EAutoZoomType.None);
        public static readonly ZoomFactorItem Percent50 = new ZoomFactorItem(PercentUtility.ToString(0.50F), 0.5F, EAutoZoomType.None);
        public static readonly ZoomFactorItem Percent75 = new ZoomFactorItem(PercentUtility.ToString(0.75F), 0.75F, EAutoZoomType.None);
        public static readonly ZoomFactorItem Percent100 = new ZoomFactorItem(PercentUtility.ToString(1.00F), 1, EAutoZoomType.None);
        public static readonly ZoomFactorItem Percent200 = new ZoomFactorItem(PercentUtility.ToString(2.00F), 2, EAutoZoomType.None);
        public static readonly ZoomFactorItem Percent400 = new ZoomFactorItem(PercentUtility.ToString(4.00F), 4, EAutoZoomType.None);
        /// <summary>
        /// Fit entries carry -1 as their factor, and Zoom matches them by AutoZoomType, not by
        /// factor.
        /// </summary>
        public static readonly ZoomFactorItem PercentFitPage = new ZoomFactorItem("Fit Page", -1, EAutoZoomType.FitPageWidthAndHeight);
        public static readonly ZoomFactorItem PercentFitWidth = new ZoomFactorItem("Fit Width", -1, EAutoZoomType.FitPageWidth);
        public static readonly ZoomFactorItem PercentFitHeight = new ZoomFactorItem("Fit Height", -1, EAutoZoomType.FitPageHeight);

        public static readonly ZoomFactorItem[] DefaultZoomFactors = new ZoomFactorItem[]
        {
            Percent25,
            Percent50,
            Percent75,
            Percent100,
            Percent200,
            Percent400,
            PercentFitPage,
            PercentFitWidth,
            PercentFitHeight
        };
        
        private float m_fltZoomFactor = 1;
        private bool m_bSelectAllOnFocus;
        /// <summary>
        /// Limits select-all to once per focus, so later mouse-ups leave the user's own selection
        /// alone; OnLostFocus clears it.
        /// </summary>
        private bool m_bSelectAllCompleted;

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
        /// Keyboard focus selects the text at once. A click defers to OnMouseUp, so the selection
        /// happens after the press that gave focus.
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

        /// <summary>
        /// Without the Force option, a request equal to the stored state does nothing. This stops
        /// the re-entrant calls described below from raising ZoomChanged twice.
        /// </summary>
        public void Zoom(EAutoZoomType intAutoZoomType, float fltZoomFactor, EToolStripZoomComboBoxZoomOptions intOptions = EToolStripZoomComboBoxZoomOptions.None)
        {
            if (intAutoZoomType != EAutoZoomType.None)
            {
                if (this.m_intAutoZoomType != intAutoZoomType ||
                    (intOptions & EToolStripZoomComboBoxZoomOptions.Force) == EToolStripZoomComboBoxZoomOptions.Force)
                {
                    // The mode and -1 are stored before SelectedItem changes, because that change
                    // raises OnSelectedIndexChanged, which calls Zoom with the item's values.
                    // Example: Zoom(FitPageWidth, -1) selects PercentFitWidth; the nested
                    // Zoom(FitPageWidth, -1) finds both values already stored and does nothing.
                    this.m_intAutoZoomType = intAutoZoomType;
                    this.m_fltZoomFactor = -1;

                    for (int i = 0; i < this.Items.Count; i++)
                    {
                        ZoomFactorItem objZoomFactorItem = Items[i] as ZoomFactorItem;
                        if (objZoomFactorItem != null)
                        {
                            if (objZoomFactorItem.AutoZoomType == intAutoZoomType)
                            {
                                if (objZoomFactorItem != this.SelectedItem)
                                {
                                    this.SelectedItem = objZoomFactorItem;
                                }

                                this.OnZoomChanged(EventArgs.Empty);
                                return;
                            }
                        }
                    }
                }
            }

            // Factor branch. It is also reached when the auto branch is skipped or finds no item
            // of the requested mode.
            if (!FloatUtility.Equals(m_fltZoomFactor, fltZoomFactor) ||
                (intOptions & EToolStripZoomComboBoxZoomOptions.Force) == EToolStripZoomComboBoxZoomOptions.Force)
            {
                this.m_fltZoomFactor = fltZoomFactor;
                this.m_intAutoZoomType = EAutoZoomType.None;

                // Only fixed entries are compared, so a fit entry is never picked for a number;
                // Zoom(None, 2) selects Percent200.
                for (int i = 0; i < this.Items.Count; i++)
                {
                    ZoomFactorItem objZoomFactorItem = Items[i] as ZoomFactorItem;
                    if (objZoomFactorItem != null)
                    {
                        if (objZoomFactorItem.AutoZoomType == EAutoZoomType.None)
                        {
                            if (FloatUtility.Equals(objZoomFactorItem.ZoomFactor, fltZoomFactor))
                            {
                                if (objZoomFactorItem != this.SelectedItem)
                                {
                                    this.SelectedItem = objZoomFactorItem;
                                }
                                this.OnZoomChanged(EventArgs.Empty);
                                return;
                            }
                        }
                    }
                }

                // No entry matched, as with Zoom(None, 1.5f). The selection is cleared, and any
                // OnSelectedIndexChanged this causes sees null and skips Zoom. The text then shows
                // 1.5 formatted by PercentUtility.
                this.SelectedItem = null;
                this.Text = PercentUtility.ToString(m_fltZoomFactor);

                this.OnZoomChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Force makes the box show the provider's mode or factor even when it already equals the
        /// stored one. ZoomChanged is suspended for the call, and every bracket closes in a finally
        /// block in reverse order.
        /// </summary>
        public void LoadFrom(IAutoZoomProvider objZoomProvider)
        {
            this.BeginUpdate();
            try
            {
                this.ComboBox.SuspendLayout();
                try
                {
                    this.ComboBox.BeginUpdate();
                    try
                    {
                        this.SuspendZoomChangedEvent();
                        try
                        {
                            this.Zoom(objZoomProvider.AutoZoomType, objZoomProvider.ZoomFactor, EToolStripZoomComboBoxZoomOptions.Force);
                        }
                        finally
                        {
                            this.ResumeZoomChangedEvent();
                        }
                    }
                    finally
                    {
                        this.ComboBox.EndUpdate();
                    }
                }
                finally
                {
                    this.ComboBox.ResumeLayout();
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Sends the stored state as a user change; while a fit mode is stored, the factor sent is
        /// -1.
        /// </summary>
        public void ApplyTo(IAutoZoomProviderControl objZoomProvider)
        {
            objZoomProvider.SuspendLayout();
            try
            {
                objZoomProvider.BeginUpdate();
                try
                {
                    objZoomProvider.Zoom(m_intAutoZoomType, m_fltZoomFactor, EZoomOptions.ChangedByUser);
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
        /// The event is raised only when Perform returns true and a handler is attached.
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
        /// A dropdown choice goes through Zoom without Force, so it raises ZoomChanged only if the
        /// choice differs from the stored state.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            ZoomFactorItem objZoomFactorItem = SelectedItem as ZoomFactorItem;
            if (objZoomFactorItem != null)
            {
                this.BeginUpdate();
                try
                {
                    this.ComboBox.SuspendLayout();
                    try
                    {
                        this.ComboBox.BeginUpdate();
                        try
                        {
                            this.Zoom(objZoomFactorItem.AutoZoomType, objZoomFactorItem.ZoomFactor);
                        }
                        finally
                        {
                            this.ComboBox.EndUpdate();
                        }

                    }
                    finally
                    {
                        this.ComboBox.ResumeLayout();
                    }

                }
                finally
                {
                    this.EndUpdate();
                }
            }

            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// Mono's tool strip hands Enter to ProcessDialogKey only in its menu keyboard mode; otherwise
        /// its character comes down to the combo box, which hands it on (the key down goes to the
        /// suggestion list while that is shown). Windows takes Enter before it.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // ProcessDialogKey in this class returns true for every Enter, so the press is
                // marked handled before the base handler runs.
                e.Handled = this.ProcessDialogKey(Keys.Enter);
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// On Enter, the text is first compared with each item label, ignoring case, so 'fit width'
        /// picks PercentFitWidth. If no label matches, a percent parse is tried, and if that fails
        /// a warning is shown. Enter is reported handled in all three cases.
        /// </summary>
        protected override bool ProcessDialogKey(Keys intKeyData)
        {
            if ((intKeyData & Keys.KeyCode) == Keys.Enter)
            {
                string strLocation = this.Text;
                float fltZoomFactor;
                for (int i = 0; i < this.Items.Count; i++)
                {
                    ZoomFactorItem objZoomFactor = (ZoomFactorItem)this.Items[i];
                    if (string.Equals(objZoomFactor.Text, strLocation, StringComparison.OrdinalIgnoreCase))
                    {
                        this.Zoom(objZoomFactor.AutoZoomType, objZoomFactor.ZoomFactor);
                        return true;
                    }
                }

                if (PercentUtility.TryParse(strLocation, out fltZoomFactor))
                {
                    this.Zoom(EAutoZoomType.None, fltZoomFactor);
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
