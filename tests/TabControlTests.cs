/*
 * Checks tab control behaviour when pages are added as plain child controls. It covers first-page
 * selection and visibility, inserting before the selection, and removing the selected page. It
 * also covers a cancelled Selecting event and an out-of-range SelectedIndex.
 */
using System;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    /// <summary>
    /// Shares the Windows Forms collection with other tests that need it, so they do not run in
    /// parallel with these.
    /// </summary>
    [Collection(WindowsFormsCollection.Name)]
    public class TabControlTests
    {
        /// <summary>
        /// Pages go in through Controls, not TabPages, so the tests check that the control picks
        /// them up as tab pages.
        /// </summary>
        private static TabControlBase CreateTabControl(params string[] arrTexts)
        {
            var objControl = new TabControlBase();
            foreach (string strText in arrTexts)
            {
                objControl.Controls.Add(new TabPageBase { Text = strText });
            }
            return objControl;
        }

        [Fact]
        public void PagesAddedAsControlsAreListedAndTheFirstIsSelected()
        {
            using (var objControl = CreateTabControl("A", "B"))
            {
                Assert.Equal(2, objControl.TabPages.Count);
                // The first page added becomes selected, and only the selected page is visible.
                Assert.Equal(0, objControl.SelectedIndex);
                Assert.Equal("A", objControl.SelectedTab.Text);
                Assert.True(objControl.TabPages[0].Visible);
                Assert.False(objControl.TabPages[1].Visible);
            }
        }

        [Fact]
        public void InsertPutsThePageAtTheIndexAskedFor()
        {
            using (var objControl = CreateTabControl("A", "B"))
            {
                // Inserting at index 0 moves A to index 1. Selection follows the page, so A stays
                // selected.
                objControl.TabPages.Insert(0, "Z");

                Assert.Equal(3, objControl.TabPages.Count);
                Assert.Equal("Z", objControl.TabPages[0].Text);
                Assert.Equal("A", objControl.SelectedTab.Text);
            }
        }

        [Fact]
        public void RemovingTheSelectedPageSelectsTheOneAfterIt()
        {
            using (var objControl = CreateTabControl("A", "B", "C"))
            {
                objControl.SelectedIndex = 1;
                int intChanges = 0;
                objControl.SelectedIndexChanged += (s, e) => intChanges++;

                // Removing index 1 moves C into that index, and C becomes selected and visible.
                // SelectedIndexChanged fires once, and the page also leaves Controls, going from 3
                // to 2.
                objControl.TabPages.RemoveAt(1);

                Assert.Equal("C", objControl.SelectedTab.Text);
                Assert.True(objControl.SelectedTab.Visible);
                Assert.Equal(1, intChanges);
                Assert.Equal(2, objControl.Controls.Count);
            }
        }

        [Fact]
        public void CancelledSelectingKeepsTheSelection()
        {
            using (var objControl = CreateTabControl("A", "B"))
            {
                // Every Selecting event is cancelled, so setting SelectedIndex leaves the
                // selection at 0.
                objControl.Selecting += (s, e) => e.Cancel = true;

                objControl.SelectedIndex = 1;

                Assert.Equal(0, objControl.SelectedIndex);
            }
        }

        [Fact]
        public void SelectedIndexOutsideThePagesThrows()
        {
            using (var objControl = CreateTabControl("A"))
            {
                // With one page the only valid index is 0, so an index equal to the page count
                // throws.
                Assert.Throws<ArgumentOutOfRangeException>(() => objControl.SelectedIndex = 1);
            }
        }
    }
}
