using System;
using System.Drawing;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// Helpers for grids: the cell state and border style a cell paints with, the current cell, the
    /// layouts the dialogs give their grids, and (in DataGridViewUtility.Ui.cs) the items bound to
    /// rows and the delete and paste operations of bound grids.
    /// </summary>
    public static partial class DataGridViewUtility
    {
        #region Cells and columns

        /// <summary>
        /// Whether the cell, in the row (a shared cell has no row index of its own), is the grid's
        /// current cell.
        /// </summary>
        public static bool IsCurrentCell(DataGridViewCell objCell, int intRowIndex)
        {
            DataGridView objGrid = objCell.DataGridView;
            if (objGrid == null || intRowIndex < 0)
            {
                return false;
            }

            Point pntCurrent = objGrid.CurrentCellAddress;
            return (pntCurrent.X == objCell.ColumnIndex) && (pntCurrent.Y == intRowIndex);
        }

        /// <summary>
        /// Works out, as the grid does before painting a cell of the row, the border style the cell
        /// paints with (single borders added where row or column headers are hidden, the first
        /// displayed column and row told apart) and the state it inherits from its row and column.
        /// </summary>
        public static void ComputeBorderStyleCellState(DataGridViewCell objCell, int intRowIndex,
            out DataGridViewAdvancedBorderStyle objAdvancedBorderStyle, out DataGridViewElementStates intState)
        {
            DataGridView objGrid = objCell.DataGridView;
            if (objGrid == null)
            {
                throw new InvalidOperationException("The cell does not belong to a grid.");
            }

            DataGridViewAdvancedBorderStyle objInput = objGrid.AdvancedCellBorderStyle;
            bool bSingleBorder = objInput.All == DataGridViewAdvancedCellBorderStyle.Single;
            bool bSingleVerticalBorderAdded = (objGrid.RowHeadersVisible == false) && bSingleBorder;
            bool bSingleHorizontalBorderAdded = (objGrid.ColumnHeadersVisible == false) && bSingleBorder;

            DataGridViewColumn objFirstColumn = objGrid.Columns.GetFirstColumn(DataGridViewElementStates.Displayed);
            int intFirstRowIndex = objGrid.Rows.GetFirstRow(DataGridViewElementStates.Displayed);

            objAdvancedBorderStyle = objCell.AdjustCellBorderStyle(objInput, new DataGridViewAdvancedBorderStyle(),
                bSingleVerticalBorderAdded, bSingleHorizontalBorderAdded,
                (objFirstColumn != null) && (objFirstColumn.Index == objCell.ColumnIndex),
                intRowIndex == intFirstRowIndex);
            intState = objCell.GetInheritedState(intRowIndex);
        }

        /// <summary>
        /// Repaints every cell of the column (nothing while it is not in a grid).
        /// </summary>
        public static void InvalidateColumn(DataGridViewColumn objColumn)
        {
            DataGridView objGrid = objColumn.DataGridView;
            if (objGrid != null && objColumn.Index >= 0)
            {
                objGrid.InvalidateColumn(objColumn.Index);
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// Whether rows are selected to act on: at least one, and not only the row for new records.
        /// </summary>
        public static bool IsValidSelection(DataGridView objGrid)
        {
            foreach (DataGridViewRow objRow in objGrid.SelectedRows)
            {
                if (objRow.IsNewRow == false)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Layouts

        /// <summary>
        /// The layout of an editing grid (collection editors): whole rows are selected, several at
        /// once, the row headers show (numbered rows), the rows keep their height, and the columns
        /// are those the caller adds.
        /// </summary>
        public static void InitializeGridLayout(DataGridView objGrid)
        {
            objGrid.AutoGenerateColumns = false;
            objGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            objGrid.MultiSelect = true;
            objGrid.RowHeadersVisible = true;
            objGrid.AllowUserToResizeRows = false;
            objGrid.AllowUserToOrderColumns = false;
            objGrid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            objGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        }

        /// <summary>
        /// The layout of a list view: read-only, whole rows selected (several at once), no row
        /// headers, no row for new records, no cell borders, the columns filling the width.
        /// </summary>
        public static void InitializeListViewLayout(DataGridView objGrid)
        {
            objGrid.ReadOnly = true;
            objGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            objGrid.MultiSelect = true;
            objGrid.RowHeadersVisible = false;
            objGrid.AllowUserToAddRows = false;
            objGrid.AllowUserToDeleteRows = false;
            objGrid.AllowUserToResizeRows = false;
            objGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
            objGrid.BackgroundColor = SystemColors.Window;
            objGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            objGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        }

        #endregion
    }
}
