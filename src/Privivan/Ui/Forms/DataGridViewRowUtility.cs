using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static Privivan.Ui.UIObject;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Row helpers of the grids the designers edit: the selected row indices, the first cell that
	/// can be edited, and moving the selected rows one place up or down in the bound child
	/// collection view.
	/// </summary>
	public static class DataGridViewRowUtility
	{
		/// <summary>
		/// The indices of the selected rows, lowest first.
		/// </summary>
		public static int[] GetRowIndices(this DataGridViewSelectedRowCollection objRows)
		{
			return objRows.Cast<DataGridViewRow>().Select(objRow => objRow.Index).OrderBy(intIndex => intIndex).ToArray();
		}

		/// <summary>
		/// The first visible cell, in display order, that is not read-only; false when the row has none.
		/// </summary>
		public static bool TryGetFirstEditableCell(this DataGridViewCellCollection objCells, out DataGridViewCell objOutCell)
		{
			objOutCell = objCells.Cast<DataGridViewCell>()
				.Where(objCell => objCell.Visible && (objCell.ReadOnly == false))
				.OrderBy(objCell => objCell.OwningColumn.DisplayIndex)
				.FirstOrDefault();
			return objOutCell != null;
		}

		/// <summary>
		/// Moves each selected row one place up in the grid's child collection view. A row at the
		/// top, or right below a selected row that could not move, keeps its place; the moved rows
		/// stay selected.
		/// </summary>
		public static void MoveUp(this DataGridView objGrid)
		{
			IChildCollectionView objView = DataGridViewUtility.GetChildCollectionView(objGrid);
			List<int> lstNewIndices = new List<int>();
			int intFirstFree = 0;

			foreach (int intIndex in objGrid.SelectedRows.GetRowIndices())
			{
				int intNewIndex = intIndex;
				if ((intIndex > intFirstFree) && objView.CanMove(intIndex, intIndex - 1))
				{
					objView.Move(intIndex, intIndex - 1);
					intNewIndex = intIndex - 1;
				}
				lstNewIndices.Add(intNewIndex);
				intFirstFree = intNewIndex + 1;
			}

			SelectRows(objGrid, lstNewIndices);
		}

		/// <summary>
		/// Moves each selected row one place down in the grid's child collection view. A row at the
		/// bottom, or right above a selected row that could not move, keeps its place; the moved
		/// rows stay selected.
		/// </summary>
		public static void MoveDown(this DataGridView objGrid)
		{
			IChildCollectionView objView = DataGridViewUtility.GetChildCollectionView(objGrid);
			List<int> lstNewIndices = new List<int>();
			int intLastFree = objView.Count - 1;

			foreach (int intIndex in Enumerable.Reverse(objGrid.SelectedRows.GetRowIndices()))
			{
				int intNewIndex = intIndex;
				if ((intIndex < intLastFree) && objView.CanMove(intIndex, intIndex + 1))
				{
					objView.Move(intIndex, intIndex + 1);
					intNewIndex = intIndex + 1;
				}
				lstNewIndices.Add(intNewIndex);
				intLastFree = intNewIndex - 1;
			}

			SelectRows(objGrid, lstNewIndices);
		}

		private static void SelectRows(DataGridView objGrid, IEnumerable<int> objIndices)
		{
			objGrid.ClearSelection();
			foreach (int intIndex in objIndices)
			{
				if ((intIndex >= 0) && (intIndex < objGrid.Rows.Count))
				{
					objGrid.Rows[intIndex].Selected = true;
				}
			}
		}
	}
}
