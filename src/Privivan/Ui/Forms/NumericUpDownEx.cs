using System.ComponentModel;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Extends <see cref="NumericUpDown"/> to provide missing functionality:
    /// <list type="bullet">
    /// <item>
    /// <description>Auto select: feature which automatically selects all the text as
    /// soon as the focus is gained.</description>
    /// </item>
    /// <item>
    /// <description>Keyboard editing: feature to validate its content so that
    /// <see cref="NumericUpDown.ValueChanged"/> is fired as soon as Enter is hit,
    /// without changing focus to another <see cref="Control"/>.</description>
    /// </item>
    /// </list>
    /// </summary>
    public class NumericUpDownEx
        : NumericUpDown
    {
        public NumericUpDownEx()
        {
        }

        #region Auto Select on Focus

        /// <summary>
        /// Gets or sets whether all the text is selected when gaining the focus.
        /// </summary>
        /// <remarks>
        /// Necessary since the EnhancedTextBox cannot hook into the internal TextBox of
        /// the UpDown.
        /// </remarks>
        [DefaultValue(false)]
        public bool SelectAllOnFocus
        {
            get { return m_bSelectAllOnFocus; }
            set { m_bSelectAllOnFocus = value; }
        }

        /// <summary>
        /// If <see cref="SelectAllOnFocus"/> is <c>true</c>, then
        /// this method is invoked as soon as this control gains the focus.
        /// </summary>
        /// <remarks>
        /// Necessary since the EnhancedTextBox cannot hook into the internal TextBox
        /// of the UpDown.
        /// </remarks>
        private void PerformSelectAll()
        {
            // Selection happens at most once per focus period; the flag is cleared only on losing
            // focus, so later clicks inside the focused box can place the caret.
            if (SelectAllOnFocus && (!m_bSelectAllCompleted))
            {
                m_bSelectAllCompleted = true;
                NumericUpDownUtility.SelectAll(this);
            }
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            // When focus comes from a mouse press, selecting now would be undone by the click, so
            // the selection is deferred to OnMouseUp.
            if (MouseButtons == System.Windows.Forms.MouseButtons.None)
            {
                PerformSelectAll();
            }
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            // Resetting here lets the next focus gain select all the text again.
            m_bSelectAllCompleted = false;
            base.OnLostFocus(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            PerformSelectAll();
            base.OnMouseUp(e);
        }

        #endregion

        /// <summary>
        /// Determines if any  of the key strokes passed represents a dialog key. If so,
        /// executes the dialog key.
        /// </summary>
        /// <param name="keyData">The key mask to process.</param>
        /// <returns>
        /// <c>true</c> if the key mask represents a dialog key, and it was executed;
        /// <c>false</c> if the key mask does not represent a dialog key or no action was
        /// taken as a result of the key mask.
        /// </returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter commits the typed text right away, so ValueChanged fires without the focus
            // moving; the key is still passed to the base so the form's default button keeps
            // working.
            if ((keyData & Keys.KeyCode) == Keys.Return)
            {
                ValidateEditText();
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// If <c>true</c>, all the text is selected when this control gains the focus.
        /// </summary>
        private bool m_bSelectAllOnFocus;

        /// <summary>
        /// If <c>true</c>, it means that we already performed the text selection the
        /// last time the focus was gained.
        /// </summary>
        /// <remarks>
        /// This is to prevent the caret from disappearing when clicking inside the
        /// already focused text box.
        /// </remarks>
        private bool m_bSelectAllCompleted;
    }

    /// <summary>
    /// Extensions to the <see cref="NumericUpDown"/>.
    /// </summary>
    public static class NumericUpDownUtility
    {
        /// <summary>
        /// Selects all the text in the <see cref="NumericUpDown"/> control.
        /// </summary>
        /// <param name="objControl">The target control.</param>
        public static void SelectAll(this NumericUpDown objControl)
        {
            string strText = objControl.Text;
            // Empty text leaves the selection untouched.
            if (!string.IsNullOrEmpty(strText))
            {
                objControl.Select(0, strText.Length);
            }
        }
    }
}
