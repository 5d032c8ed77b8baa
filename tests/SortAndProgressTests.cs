using System;
using System.Windows.Forms;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    /// <summary>
    /// Sorting of tree nodes and list items by the dates they stand for, and the progress sessions
    /// of a progress bar.
    /// </summary>
    [Collection(WindowsFormsCollection.Name)]
    public class SortAndProgressTests
    {
        #region Sorting by date

        private sealed class DateNode : TreeNode, IDateTimeTreeNode
        {
            public DateNode(string strText, DateTime dtDateTime) : base(strText) { DateTime = dtDateTime; }

            public DateTime DateTime { get; }
        }

        private sealed class DateItem : ListViewItem, IDateTimeListViewItem
        {
            public DateItem(string strText, DateTime dtDateTime) : base(strText) { DateTime = dtDateTime; }

            public DateTime DateTime { get; }
        }

        [Fact]
        public void NodesWithDatesSortByDateAndOthersByText()
        {
            var objEarly = new DateNode("b", new DateTime(2020, 1, 1));
            var objLate = new DateNode("a", new DateTime(2021, 1, 1));

            Assert.True(new TreeViewNodeSorter(SortOrder.Ascending).Compare(objEarly, objLate) < 0);
            Assert.True(new TreeViewNodeSorter(SortOrder.Descending).Compare(objEarly, objLate) > 0);
            // A pair where one node has no date compares by text.
            Assert.True(new TreeViewNodeSorter(SortOrder.Ascending).Compare(objEarly, new TreeNode("a")) > 0);
        }

        [Fact]
        public void ListItemsOfTheFirstColumnSortByTheirOwnDates()
        {
            var objEarly = new DateItem("z", new DateTime(2020, 1, 1));
            var objLate = new DateItem("a", new DateTime(2021, 1, 1));

            Assert.True(new ListViewItemSorter(0, SortOrder.Ascending).Compare(objEarly, objLate) < 0);
        }

        #endregion

        #region Progress sessions

        [Fact]
        public void AProgressSessionEndsOnceAndFreesTheBarForTheNext()
        {
            using (var objBar = new FireFoxProgressBar())
            {
                IProgressState objFirst = objBar.BeginProgress();
                Assert.Throws<ApplicationException>(() => objBar.BeginProgress());

                // Disposing ends the session at the bar exactly once (a second end would be
                // refused as an unknown session).
                objFirst.Dispose();

                using (IProgressState objSecond = objBar.BeginProgress())
                {
                    Assert.NotSame(objFirst, objSecond);
                }
            }
        }

        #endregion
    }
}
