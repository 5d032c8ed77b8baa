/*
 * Checks cell text formatting, the deletion of selected grid rows and the value-carrying radio
 * buttons. ProbeCell exposes the protected format builder of the cell base class. CreateGrid and
 * CreateBoundGrid build a grid on a form that is never shown, with rows added by hand or bound to
 * a list, and GetValues reads the first column back. The cut test shows its form and registers
 * stub application and clipboard services with a UI manager before the grid uses it. The radio
 * button test sets the group box value and a button's check state in turn and counts the change
 * events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privivan.Ui;
using Privivan.Ui.EntityModel;
using Privivan.Ui.EntityModel.Forms;
using Privivan.Ui.Forms;
using Xunit;

namespace ImagePrint.Tests
{
    /// <summary>
    /// Grid cells (text alignment, delete of bound rows) and the value-carrying radio buttons.
    /// </summary>
    [Collection(WindowsFormsCollection.Name)]
    public class GridAndChoiceTests
    {
        #region Cell text format

        /// <summary>
        /// Derives from the cell base class only to reach its protected static method.
        /// </summary>
        private sealed class ProbeCell : DataGridViewCellBase
        {
            public static StringFormat Format(bool bIsRightToLeft, DataGridViewContentAlignment intAlignment, DataGridViewTriState intWrapMode)
                => CreateStringFormatForCellStyleAlignment(bIsRightToLeft, intAlignment, intWrapMode);
        }

        [Fact]
        public void CellTextIsAlignedByColumnAndRowAndCutWhenItMustNotWrap()
        {
            // Bottom right gives far alignment on both axes, and a wrap mode of False sets NoWrap
            // and ellipsis trimming.
            using (StringFormat objFormat = ProbeCell.Format(false, DataGridViewContentAlignment.BottomRight, DataGridViewTriState.False))
            {
                Assert.Equal(StringAlignment.Far, objFormat.Alignment);
                Assert.Equal(StringAlignment.Far, objFormat.LineAlignment);
                Assert.True((objFormat.FormatFlags & StringFormatFlags.NoWrap) != 0);
                Assert.Equal(StringTrimming.EllipsisCharacter, objFormat.Trimming & StringTrimming.EllipsisCharacter);
            }
            // Middle centre gives centre on both axes, right to left adds the direction flag, and
            // a wrap mode of True leaves NoWrap off.
            using (StringFormat objFormat = ProbeCell.Format(true, DataGridViewContentAlignment.MiddleCenter, DataGridViewTriState.True))
            {
                Assert.Equal(StringAlignment.Center, objFormat.Alignment);
                Assert.Equal(StringAlignment.Center, objFormat.LineAlignment);
                Assert.True((objFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0);
                Assert.True((objFormat.FormatFlags & StringFormatFlags.NoWrap) == 0);
            }
        }

        #endregion

        #region Delete of bound rows

        private static DataGridView CreateBoundGrid(Form frmForm, BindingList<string> objItems)
        {
            // AutoGenerateColumns is off, so the only column is the one bound to the Length
            // property of each string.
            var objGrid = new DataGridView
            {
                AutoGenerateColumns = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AllowUserToAddRows = false,
                Dock = DockStyle.Fill
            };
            objGrid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Length" });
            frmForm.Controls.Add(objGrid);
            // The grid takes its binding context from the form, and binding to the data source
            // needs one; the form is never shown.
            frmForm.BindingContext = new BindingContext();
            objGrid.DataSource = objItems;
            // Clears any selection the grid made while rows arrived, so each test starts with
            // nothing selected.
            objGrid.ClearSelection();
            return objGrid;
        }

        private static DataGridView CreateGrid(Form frmForm, params string[] arrValues)
        {
            var objGrid = new DataGridView
            {
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AllowUserToAddRows = false
            };
            objGrid.Columns.Add(new DataGridViewTextBoxColumn());
            frmForm.Controls.Add(objGrid);
            foreach (string strValue in arrValues)
            {
                objGrid.Rows.Add(strValue);
            }
            objGrid.ClearSelection();
            return objGrid;
        }

        private static string[] GetValues(DataGridView objGrid)
        {
            var arrValues = new string[objGrid.Rows.Count];
            for (int i = 0; i < arrValues.Length; i++)
            {
                // Values are read from the first cell of each row, in row order.
                arrValues[i] = (string)objGrid.Rows[i].Cells[0].Value;
            }
            return arrValues;
        }

        [Fact]
        public void SelectedRowsAreDeletedAndNothingWithoutASelection()
        {
            using (var frmForm = new Form())
            {
                DataGridView objGrid = CreateGrid(frmForm, "a", "bb", "ccc", "dddd");
                // With no row selected there is nothing to delete.
                Assert.False(DataGridViewUtility.CanDelete(objGrid));

                objGrid.Rows[1].Selected = true;
                objGrid.Rows[3].Selected = true;
                Assert.True(DataGridViewUtility.CanDelete(objGrid));

                // Two rows fit in a batch of 50, so they go at once.
                DataGridViewUtility.BeginRemoveSelectedRowsAsync(objGrid, EBeginRemoveSelectedRowsOptions.None, 50);

                // The first and third rows remain, in their old order.
                Assert.Equal(new[] { "a", "ccc" }, GetValues(objGrid));
            }
        }

        [Fact]
        public void AGridThatDoesNotLetTheUserDeleteRowsDeletesNothing()
        {
            using (var frmForm = new Form())
            {
                DataGridView objGrid = CreateGrid(frmForm, "a", "bb");
                // With AllowUserToDeleteRows off, CanDelete refuses even though a row is selected.
                objGrid.AllowUserToDeleteRows = false;
                objGrid.Rows[0].Selected = true;

                Assert.False(DataGridViewUtility.CanDelete(objGrid));
            }
        }

        [Fact]
        public void BoundItemsComeInRowOrderWithRowsAndOfTheAskedTypeOnly()
        {
            using (var frmForm = new Form())
            {
                var objItems = new BindingList<string>(new[] { "a", "bb", "ccc" });
                DataGridView objGrid = CreateBoundGrid(frmForm, objItems);
                // Rows are selected out of order, the last row first.
                objGrid.Rows[2].Selected = true;
                objGrid.Rows[0].Selected = true;

                // With the Rows option, the items come in row order, not in the order of
                // selection.
                Assert.Equal(new[] { "a", "ccc" }, objGrid.SelectedRows.GetDataBoundItems<string>(EDataBoundItemOptions.Rows));
                Assert.Equal("a", objGrid.SelectedRows.GetDataBoundItem<string>(EDataBoundItemOptions.None));
                // With no options, items not of the asked type are skipped, so asking for controls
                // gives none; ValidateType turns the same mismatch into an exception.
                Assert.Empty(objGrid.SelectedRows.GetDataBoundItems<Control>(EDataBoundItemOptions.None));
                Assert.Throws<InvalidCastException>(() => objGrid.SelectedRows.GetDataBoundItems<Control>(EDataBoundItemOptions.ValidateType));
            }
        }

        /// <summary>
        /// Stub services: the application has a fixed name, and the clipboard stub keeps nothing
        /// and never raises DataChanged.
        /// </summary>
        private sealed class AppService : IApplicationService
        {
            public string ApplicationName => "Test";
        }

        private sealed class ClipService : IClipboardService
        {
            public event EventHandler DataChanged { add { } remove { } }
            public void SetDataObject(CustomDataObject objDataObject, bool bShouldCopy) { }
            public void ReleaseDataObject() { }
        }

        [Fact]
        public void CutOfMoreRowsThanABatchRemovesThemInsideItsTransaction()
        {
            using (var objUIManager = new UIManager())
            using (var frmForm = new Form())
            {
                objUIManager.Services.Add<IApplicationService>(new AppService());
                objUIManager.Services.Add<IClipboardService>(new ClipService());
                // The grid gets the UI manager, whose services hold the stubs above.
                var objGrid = new RendazoDataGridView { UIManager = objUIManager, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AllowUserToAddRows = false };
                objGrid.Columns.Add(new DataGridViewTextBoxColumn());
                frmForm.Controls.Add(objGrid);
                for (int i = 0; i < 60; i++)
                    objGrid.Rows.Add("r" + i);
                // The form is shown and messages are pumped after Cut, so any work the grid posts
                // runs before the asserts.
                frmForm.Show();
                objGrid.SelectAll();
                int intRemovedOutside = 0;
                // Counts rows removed while the UI manager is outside a transaction; zero
                // afterwards means all 60 were removed inside a transaction.
                objGrid.RowsRemoved += (sender, e) => { if (!objUIManager.InTransaction) intRemovedOutside += e.RowCount; };

                objGrid.Cut();
                Application.DoEvents();

                Assert.Empty(objGrid.Rows);
                Assert.Equal(0, intRemovedOutside);
            }
        }

        #endregion

        #region Value radio buttons

        [Fact]
        public void TheGroupBoxValueAndItsCheckedButtonFollowEachOther()
        {
            using (var objBox = new BindableRadioButtonGroupBox())
            {
                var optSmall = new BindableRadioButton { Value = "S" };
                var optLarge = new BindableRadioButton { Value = "L" };
                objBox.Controls.Add(optSmall);
                objBox.Controls.Add(optLarge);
                int intChanges = 0;
                objBox.SelectedValueChanged += (s, e) => intChanges++;

                objBox.SelectedValue = "L";
                Assert.True(optLarge.Checked);

                optSmall.Checked = true;
                Assert.Equal("S", objBox.SelectedValue);
                // Two changes are counted: one for the value set in code and one for the button
                // checked directly.
                Assert.Equal(2, intChanges);

                // A value that no button carries is refused; null clears the choice.
                Assert.Throws<ArgumentOutOfRangeException>(() => objBox.SelectedValue = "M");
                // DBNull.Value clears the choice; the value then reads back as null and no button
                // is checked.
                objBox.SelectedValue = DBNull.Value;
                Assert.Null(objBox.SelectedValue);
                Assert.False(optSmall.Checked || optLarge.Checked);
            }
        }

        #endregion
    }
}
