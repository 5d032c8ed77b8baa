/*
 * Adapts a PropertyControl to serve as the editing control that a DataGridView places in a cell.
 * The grid sets the row index and grid reference, calls ApplyCellStyleToEditingControl and
 * PrepareEditingControlForEdit, asks EditingControlWantsInputKey about keys, and reads the value
 * back through the formatted-value members. Key handling works on the inner TextBox: navigation
 * and editing keys that can still act inside the text are kept, and the rest go to the grid.
 */
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class DataGridViewUITypeEditorControl : PropertyControl, IDataGridViewEditingControl
    {
        private bool m_bRepositionOnValueChange;

        public DataGridViewUITypeEditorControl()
        {
            // The control is not a tab stop, and EditingControlValueChanged starts false, so a
            // fresh control reports no pending edit.
            TabStop = false;
            EditingControlValueChanged = false;
        }

        /// <summary>
        /// Overrides the PropertyControl flag with false while the control is hosted in the grid.
        /// </summary>
        protected override bool SetValueOnChange { get { return false; } }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Repositioning is needed only when wrapped text is not top-aligned. For example,
            // MiddleLeft with WrapMode True gives true, TopLeft gives false, and any WrapMode
            // other than True gives false.
            m_bRepositionOnValueChange = dataGridViewCellStyle.WrapMode == DataGridViewTriState.True &&
                (dataGridViewCellStyle.Alignment & (DataGridViewContentAlignment.TopLeft | DataGridViewContentAlignment.TopCenter | DataGridViewContentAlignment.TopRight)) == 0;
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public object EditingControlFormattedValue
        {
            get
            {
                return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
            }
            set
            {
                // Assigns the value directly without parsing, while the getter reads through
                // GetEditingControlFormattedValue.
                Value = value;
            }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public Cursor EditingPanelCursor { get { return Cursors.Default; } }

        /// <summary>
        /// Returns true to keep a key in the control; otherwise it returns the opposite of the
        /// grid's own wish. Modifiers are masked off for the switch, so Shift+Left is handled as
        /// Left.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            TextBox objTextBox = TextBox;

            if (objTextBox != null)
            {
                switch (keyData & Keys.KeyCode)
                {
                    case Keys.Left:
                        // Left stays in the box unless nothing is selected and the caret is at 0,
                        // or at the text length in right-to-left layout. For example,
                        // left-to-right "abc" with the caret at 0 lets the grid handle the key.
                        if ((objTextBox.RightToLeft == RightToLeft.No && (objTextBox.SelectionLength != 0 || objTextBox.SelectionStart != 0)) ||
                            (objTextBox.RightToLeft == RightToLeft.Yes && (objTextBox.SelectionLength != 0 || objTextBox.SelectionStart != objTextBox.Text.Length)))
                        {
                            return true;
                        }
                        break;
                    case Keys.Up:
                        // Up is kept when the text contains a line break and the selection ends at
                        // or after the first one.
                        if (objTextBox.Text.IndexOf("\r\n") >= 0 &&
                            (objTextBox.SelectionStart + objTextBox.SelectionLength >= objTextBox.Text.IndexOf("\r\n")))
                        {
                            return true;
                        }
                        break;
                    case Keys.Right:
                        if ((objTextBox.RightToLeft == RightToLeft.No && (objTextBox.SelectionLength != 0 || objTextBox.SelectionStart != objTextBox.Text.Length)) ||
                            (objTextBox.RightToLeft == RightToLeft.Yes && (objTextBox.SelectionLength != 0 || objTextBox.SelectionStart != 0)))
                        {
                            return true;
                        }

                        break;
                    case Keys.Down:
                        int intSelectionEnd = (objTextBox.SelectionStart + objTextBox.SelectionLength);
                        // Down is kept while a line break follows the selection end. For example,
                        // "a\r\nb" with the caret at 0 keeps the key.
                        if (objTextBox.Text.IndexOf("\r\n", intSelectionEnd) != -1)
                        {
                            return true;
                        }
                        break;
                    case Keys.Home:
                    case Keys.End:
                        // Home and End go to the grid only when the selection length equals the
                        // text length, which includes empty text with nothing selected.
                        if (objTextBox.SelectionLength != objTextBox.Text.Length)
                        {
                            return true;
                        }
                        break;
                    case Keys.Prior:
                    case Keys.Next:
                        // Page Up and Page Down stay with the control only once the value has been
                        // edited.
                        if (EditingControlValueChanged == true)
                        {
                            return true;
                        }
                        break;
                    case Keys.Delete:
                        if (objTextBox.SelectionLength > 0 || objTextBox.SelectionStart < objTextBox.Text.Length)
                        {
                            return true;
                        }
                        break;
                    case Keys.Return:
                        // Only Shift+Enter with no other modifier is kept, and only in a multiline
                        // box that accepts returns. Plain Enter falls through to the default rule.
                        if ((keyData & (Keys.Shift | Keys.Control | Keys.Alt)) == Keys.Shift && objTextBox.Multiline && objTextBox.AcceptsReturn)
                        {
                            return true;
                        }
                        break;
                }
            }
            return !dataGridViewWantsInputKey;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            // Returns null until the base control is initialized, and the context argument is
            // ignored.
            if (IsInitialized == true)
            {
                return Value;
            }
            return null;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            TextBox objTextBox = TextBox;
            if (objTextBox != null)
            {
                // Either selects all the text or places the caret after the last character, then
                // focuses the text box. Without a TextBox, nothing happens.
                if (selectAll)
                {
                    objTextBox.SelectAll();
                }
                else
                {
                    objTextBox.SelectionStart = objTextBox.Text.Length;
                }
                objTextBox.Focus();
            }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return m_bRepositionOnValueChange; }
        }
    }
}
