/*
 * Orders ListView items by one column. It compares dates when both sides carry them and the column
 * text otherwise, and negates the result for descending order. TryGetDateTime decides which
 * comparison applies to each pair and can be overridden to supply dates another way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class ListViewItemSorter : System.Collections.IComparer
    {
        public ListViewItemSorter(int intColumn, System.Windows.Forms.SortOrder intSortOrder)
        {
            this.Column = intColumn;
            this.SortOrder = intSortOrder;
        }

        public int Column {
            get;
            private set;
        }

        public System.Windows.Forms.SortOrder SortOrder {
            get;
            private set;
        }

        /// <summary>
        /// Both arguments must be ListViewItems with a sub-item at Column; otherwise the casts or
        /// the indexer throw.
        /// </summary>
        public virtual int Compare(object x, object y)
        {
            ListViewItem objFirstItem = (ListViewItem)x;
            ListViewItem objSecondItem = (ListViewItem)y;
            
            int intComapreResult = 0;

            DateTime dtFirstDateTime = DateTime.MinValue;
            DateTime dtSecondDateTime = DateTime.MinValue;
            // Dates are used only when both items provide one; if only one does, the text
            // comparison is used instead.
            if (TryGetDateTime(objFirstItem, objSecondItem, out dtFirstDateTime, out dtSecondDateTime)) {
                intComapreResult = DateTime.Compare(dtFirstDateTime, dtSecondDateTime);
            } else {
                var objFirstSubItem = objFirstItem.SubItems[this.Column];
                var objSecondSubItem = objSecondItem.SubItems[this.Column];
                // String.Compare with two strings is culture-sensitive and orders null before any
                // text.
                intComapreResult = String.Compare(objFirstSubItem.Text, objSecondSubItem.Text);
            }

            // Any order other than Descending, None included, sorts ascending.
            if (this.SortOrder == System.Windows.Forms.SortOrder.Descending) {
                intComapreResult *= -1;
            }
            return intComapreResult;
        }

        /// <summary>
        /// Checks the sub-items first, then, for column 0, the items themselves; both sides must
        /// implement IDateTimeListViewItem at the same level. When it returns false, both outputs
        /// are DateTime.MinValue.
        /// </summary>
        protected virtual bool TryGetDateTime(ListViewItem objItem1, ListViewItem objItem2, out DateTime dtOutDateTime1, out DateTime dtOutDateTime2)
        {
            dtOutDateTime1 = DateTime.MinValue;
            dtOutDateTime2 = DateTime.MinValue;


            ListViewItem.ListViewSubItem sub1 = objItem1.SubItems[this.Column];
            ListViewItem.ListViewSubItem sub2 = objItem2.SubItems[this.Column];

            IDateTimeListViewItem date1 = sub1 as IDateTimeListViewItem;
            IDateTimeListViewItem date2 = sub2 as IDateTimeListViewItem;

            if (date1 != null && date2 != null) {
                dtOutDateTime1 = date1.DateTime;
                dtOutDateTime2 = date2.DateTime;
                return true;
            }

            
            if (this.Column == 0) {
                //if user requested to sort the whole main item we try to get the date from this item because
                //we only sort within one group
                date1 = objItem1 as IDateTimeListViewItem;
                date2 = objItem2 as IDateTimeListViewItem;

                if (date1 != null && date2 != null) {
                    dtOutDateTime1 = date1.DateTime;
                    dtOutDateTime2 = date2.DateTime;
                    return true;
                }
            }

            return false;
        }
    }
}
