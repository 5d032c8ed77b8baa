/*
 * Extension methods that set or clear the checked state of every item, or of given items, in a
 * CheckedListBox. Drawing and layout are suspended during the batch.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public static class CheckedListBoxUtility
    {
        public static void CheckAll(this CheckedListBox objListBox, bool bChecked = true)
        {
            // Redraw and layout are suspended in nested try/finally blocks, so both resume even if
            // SetItemChecked throws part way through.
            objListBox.BeginUpdate();
            try
            {
                objListBox.SuspendLayout();
                try
                {
                    for(int i = 0; i < objListBox.Items.Count; i++)
                    {
                        objListBox.SetItemChecked(i, bChecked);
                    }
                }
                finally
                {
                    objListBox.ResumeLayout();
                }
            }
            finally
            {
                objListBox.EndUpdate();
            }
        }

        public static void UnCheckAll(this CheckedListBox objListBox)
        {
            objListBox.CheckAll(false);
        }

        public static void CheckItems<T>(this CheckedListBox objListBox
            , IEnumerable<T> objItems, bool bChecked = true)
        {
            objListBox.BeginUpdate(); 
            try
            {
                objListBox.SuspendLayout();
                try
                {
                    foreach(T objItem in objItems)
                    {
                        // IndexOf finds only the first equal entry, so a duplicate entry in the
                        // list keeps its old state; values not in the list are skipped.
                        int intIndex = objListBox.Items.IndexOf(objItem);
                        if(intIndex >= 0)
                        {
                            objListBox.SetItemChecked(intIndex, bChecked);
                        }
                    }
                }
                finally
                {
                    objListBox.ResumeLayout();
                }
            }
            finally
            {
                objListBox.EndUpdate();
            }
        }

        /// <summary>
        /// Uses the same batching as CheckItems, with the checked state set to false.
        /// </summary>
        public static void UnCheckItems<T>(this CheckedListBox objListBox
            , IEnumerable<T> objItems)
        {
            objListBox.CheckItems(objItems, false);
        }
    }
}
