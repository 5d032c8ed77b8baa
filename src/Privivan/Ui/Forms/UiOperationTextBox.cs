/*
 * Wraps a TextBoxBase so the operation search in UiOperationControlUtility can query and run copy,
 * cut, paste and delete on a plain text box. Copy and cut act on the box's current selection.
 * Paste depends on text being on the clipboard. Delete removes the selection or the next
 * character, rebuilding Text by hand. The special variants and the in-use queries report nothing
 * available.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Privivan.Ui;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Adapts a TextBoxBase to IUiOperationControl; special copy, paste and in-use handling are not
    /// supported.
    /// </summary>
    public class UiOperationTextBox : IUiOperationControl
    {
        public UiOperationTextBox(TextBoxBase objTextBox)
        {
            // Every member reads this box without a null check, so the wrapper needs a non-null
            // box.
            TextBox = objTextBox;
        }

        public TextBoxBase TextBox
        {
            get;
            private set;
        }

        #region COPY
        public virtual bool CanCopy
        {
            get
            {
                // A caret with no selection has nothing to copy, so copy needs both an enabled box
                // and a selection of at least one character.
                return TextBox.Enabled && (TextBox.SelectionLength > 0);
            }
        }

        public virtual void Copy(bool bShouldCopy = false)
        {
            if(CanCopy)
            {
                TextBox.Copy();
            }
        }

        public virtual bool CanCopySpecial
        {
            get
            {
                // Always false, so the operation search never picks a text box as the CopySpecial
                // target.
                return false;
            }
        }

        public virtual void CopySpecial()
        {
            if(CanCopySpecial)
            {
                // With CanCopySpecial false, a call returns without doing anything.
                throw new NotSupportedException();
            }
        }
        #endregion

        #region CUT
        public bool CanCut
        {
            get
            {
                // This is the same rule as CanCopy, so cut and copy are offered together for a
                // text box.
                return TextBox.Enabled && (TextBox.SelectionLength > 0);
            }
        }

        public void Cut()
        {
            if(CanCut)
            {
                TextBox.Cut();
            }
        }
        #endregion

        #region Paste
        public bool CanPaste
        {
            get
            {
                if(TextBox.Enabled)
                {
                    ICustomDataObject objDataObject;
                    // Checks the clipboard for text each time, so this getter touches the
                    // clipboard on every query.
                    if(ClipboardUtility.TryGetDataObject(out objDataObject))
                    {
                        using(objDataObject)
                        {
                            // Only the Text format counts; other clipboard content leaves paste
                            // unavailable. The using block disposes the data object once the check
                            // is done.
                            return CustomDataObjectUtility.GetDataPresent(objDataObject, DataObjectFormat.Text);
                        }
                    }
                }
                return false;
            }
        }

        public void Paste()
        {
            // Unlike Copy and Cut, no CanPaste check is made here, so the call goes straight to
            // the text box.
            TextBox.Paste();
        }

        public virtual bool CanPasteSpecial
        {
            get
            {
                return false;
            }
        }

        public virtual void PasteSpecial()
        {
        }
        #endregion

        #region DELETE
        public bool CanDelete
        {
            get
            {
                // Delete is offered whenever the box holds text, even with no selection, because
                // Delete can then remove the character after the caret.
                return TextBox.Enabled && (TextBox.TextLength > 0);
            }
        }

        public bool CanDeleteSpecial(ECanDeleteSpecialOptions intOptions)
        {
            // The options are not consulted; the answer is the plain CanDelete rule.
            return CanDelete;
        }

        /// <summary>
        /// Removes the selection, or with no selection the one character after the caret, like the
        /// Delete key; at the end of the text nothing is removed.
        /// </summary>
        public void Delete()
        {
            if(CanDelete)
            {
                int intRemoveLength = TextBox.SelectionLength;
                if(intRemoveLength <= 0)
                {
                    // With no selection, one character is removed. For example, "abc" with the
                    // caret at 1 becomes "ac".
                    intRemoveLength = 1;
                }
                int intIndex = TextBox.SelectionStart;
                if(intIndex >= 0)
                {
                    // E.g. text "abc" with caret at 3 and length 1 fails this check, leaving the
                    // text unchanged.
                    if((intIndex + intRemoveLength) <= TextBox.TextLength)
                    {
                        string strText = TextBox.Text;
                        if(!string.IsNullOrEmpty(strText))
                        {
                            System.Text.StringBuilder objNewText = new System.Text.StringBuilder();
                            if(intIndex > 0)
                            {
                                objNewText.Append(strText.Substring(0, intIndex));
                            }
                            // The text is kept up to the start and resumes after the removed span.
                            // For example, "hello" with start 1 and length 3 gives "h" + "o" =
                            // "ho".
                            objNewText.Append(strText.Substring(intIndex + intRemoveLength));
                            TextBox.Text = objNewText.ToString();
                            // Caret is restored to the removal point because assigning Text resets
                            // it.
                            TextBox.SelectionStart = intIndex;
                            TextBox.SelectionLength = 0;
                        }
                    }
                }
            }
        }

        public bool IsInUse
        {
            get
            {
                // Always false, because the wrapper tracks no in-use objects.
                return false;
            }
        }

        public IEnumerable<IUIObjectInUse> GetInUse()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
