/*
 * Comparer for tree nodes. When both nodes implement IDateTimeTreeNode they are ordered by date,
 * otherwise by text. The result is negated for descending order. Subclasses can override the typed
 * Compare or TryGetDateTime to change the key.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class TreeViewNodeSorter : IComparer
    {
        public TreeViewNodeSorter(SortOrder intSortOrder) : base()
        {
            this.SortOrder = intSortOrder;
        }

        public SortOrder SortOrder { get; private set; }

        public int Compare(object x, object y)
        {
            // Both arguments must be TreeNode. Anything else makes the cast throw.
            TreeNode objNode1 = (TreeNode)x;
            TreeNode objNode2 = (TreeNode)y;

            int intCompare = this.Compare(objNode1, objNode2);
            // Only Descending reverses the result. Ascending and None both keep ascending order.
            // For example, a result of 1 becomes -1.
            if (this.SortOrder == SortOrder.Descending)
            {
                intCompare *= -1;
            }

            return intCompare;
        }

        protected virtual int
            Compare(TreeNode objNode1, TreeNode objNode2)
        {
            DateTime dtDateTime1, dtDateTime2;
            if (this.TryGetDateTime(objNode1, objNode2,
                out dtDateTime1, out dtDateTime2))
            {
                return DateTime.Compare(dtDateTime1,
                    dtDateTime2);
            }
            else
            {
                // This also covers a mixed pair where only one node carries a date. string.Compare
                // is culture-sensitive and case-sensitive, and a null Text sorts before any
                // string.
                return string.Compare(objNode1.Text, objNode2.Text);
            }
        }

        protected virtual bool TryGetDateTime(
            TreeNode objNode1, TreeNode objNode2,
            out DateTime dtOutDateTime1, out DateTime dtOutDateTime2)
        {
            // Both out values must be assigned on every path. They stay MinValue when false is
            // returned.
            dtOutDateTime1 = DateTime.MinValue;
            dtOutDateTime2 = DateTime.MinValue;

            IDateTimeTreeNode subNode1 = objNode1 as IDateTimeTreeNode;
            IDateTimeTreeNode subNode2 = objNode2 as IDateTimeTreeNode;
            // Dates are used only when both nodes have one.
            if (subNode1 != null && subNode2 != null)
            {
                dtOutDateTime1 = subNode1.DateTime;
                dtOutDateTime2 = subNode2.DateTime;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
