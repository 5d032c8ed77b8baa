using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Privivan.Collections;
using Privivan.Ui;
using static Privivan.Ui.UIObject;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// The items bound to a grid's rows, and the delete and paste operations of bound grids.
    /// </summary>
    public static partial class DataGridViewUtility
    {
        #region Bound list

        /// <summary>
        /// The list the grid shows, through its data source and data member (a binding source
        /// gives the list it binds to); null for an unbound grid.
        /// </summary>
        private static IList GetBoundList(DataGridView objGrid)
        {
            if (objGrid.DataSource == null)
            {
                return null;
            }

            IList objList = ListBindingHelper.GetList(objGrid.DataSource, objGrid.DataMember) as IList;
            BindingSource objBindingSource = objList as BindingSource;
            return objBindingSource != null ? objBindingSource.List : objList;
        }

        public static bool TryGetChildCollectionView(DataGridView objGrid, out IChildCollectionView objView)
        {
            objView = DataGridViewUtility.GetBoundList(objGrid) as IChildCollectionView;
            return objView != null;
        }

        /// <summary>
        /// The child collection view the grid is bound to; throws where it is bound to none.
        /// </summary>
        public static IChildCollectionView GetChildCollectionView(DataGridView objGrid)
        {
            IChildCollectionView objView;
            if (DataGridViewUtility.TryGetChildCollectionView(objGrid, out objView) == false)
            {
                throw new InvalidOperationException("The grid is not bound to a child collection view.");
            }
            return objView;
        }

        #endregion

        #region Bound items

        /// <summary>
        /// The item bound to the row, as the options say: the row for new records counts only with
        /// GetOrNew (its pending item, else a new one added to the bound list), text items are left
        /// out with RemoveTextRows, child wrappers give their item with Unwrap or Entity, and an item
        /// of another type is left out, or throws with ValidateType (unless
        /// IgnoreDataSourceTypeMismatch).
        /// </summary>
        private static bool TryGetDataBoundItem<T>(DataGridViewRow objRow, EDataBoundItemOptions intOptions, out T objItem)
        {
            objItem = default(T);

            object objBoundItem = objRow.DataBoundItem;
            if (objRow.IsNewRow)
            {
                if ((intOptions & EDataBoundItemOptions.GetOrNew) != EDataBoundItemOptions.GetOrNew)
                {
                    return false;
                }
                if (objBoundItem == null && objRow.DataGridView != null)
                {
                    IBindingList objList = DataGridViewUtility.GetBoundList(objRow.DataGridView) as IBindingList;
                    if (objList != null && objList.AllowNew)
                    {
                        objBoundItem = objList.AddNew();
                    }
                }
            }

            if (objBoundItem == null)
            {
                return false;
            }
            if ((objBoundItem is string) && (intOptions & EDataBoundItemOptions.RemoveTextRows) == EDataBoundItemOptions.RemoveTextRows)
            {
                return false;
            }
            if ((intOptions & (EDataBoundItemOptions.Unwrap | EDataBoundItemOptions.Entity)) != EDataBoundItemOptions.None)
            {
                IChildWrapper objWrapper = objBoundItem as IChildWrapper;
                if (objWrapper != null && objWrapper.IsWrapper)
                {
                    objBoundItem = objWrapper.Item;
                }
            }

            if (objBoundItem is T)
            {
                objItem = (T)objBoundItem;
                return true;
            }
            if ((intOptions & EDataBoundItemOptions.ValidateType) == EDataBoundItemOptions.ValidateType &&
                (intOptions & EDataBoundItemOptions.IgnoreDataSourceTypeMismatch) != EDataBoundItemOptions.IgnoreDataSourceTypeMismatch)
            {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture,
                    "The item bound to row {0} is a {1}, not a {2}.", objRow.Index, objBoundItem.GetType(), typeof(T)));
            }
            return false;
        }

        /// <summary>
        /// The item bound to the row (see <see cref="EDataBoundItemOptions"/>), or the default.
        /// </summary>
        public static T GetDataBoundItem<T>(DataGridViewRow objRow, EDataBoundItemOptions intOptions = EDataBoundItemOptions.Default)
        {
            T objItem;
            DataGridViewUtility.TryGetDataBoundItem<T>(objRow, intOptions, out objItem);
            return objItem;
        }

        /// <summary>
        /// The item of the top-most selected row that has one, or the default.
        /// </summary>
        public static T GetDataBoundItem<T>(this DataGridViewSelectedRowCollection objRows, EDataBoundItemOptions intOptions = EDataBoundItemOptions.Default)
        {
            return DataGridViewUtility.GetDataBoundItems<T>(objRows, intOptions | EDataBoundItemOptions.Rows).FirstOrDefault();
        }

        /// <summary>
        /// The items bound to the selected rows (see <see cref="EDataBoundItemOptions"/>): in the
        /// order the rows were selected, or with Rows in the order the rows stand in the grid.
        /// </summary>
        public static IEnumerable<T> GetDataBoundItems<T>(this DataGridViewSelectedRowCollection objRows, EDataBoundItemOptions intOptions = EDataBoundItemOptions.Default)
        {
            IEnumerable<DataGridViewRow> objOrderedRows = objRows.Cast<DataGridViewRow>();
            if ((intOptions & EDataBoundItemOptions.Rows) == EDataBoundItemOptions.Rows)
            {
                objOrderedRows = objOrderedRows.OrderBy(objRow => objRow.Index);
            }

            List<T> objItems = new List<T>(objRows.Count);
            foreach (DataGridViewRow objRow in objOrderedRows)
            {
                T objItem;
                if (DataGridViewUtility.TryGetDataBoundItem<T>(objRow, intOptions, out objItem))
                {
                    objItems.Add(objItem);
                }
            }
            return objItems;
        }

        #endregion

        #region In use

        /// <summary>
        /// Whether an item of the rows is in use by another object.
        /// </summary>
        public static bool IsInUse(DataGridViewSelectedRowCollection objRows)
        {
            return DataGridViewUtility.GetInUse(objRows).Any();
        }

        /// <summary>
        /// The items of the rows that are in use by other objects.
        /// </summary>
        public static IEnumerable<IUIObjectInUse> GetInUse(DataGridViewSelectedRowCollection objRows)
        {
            return DataGridViewUtility.GetDataBoundItems<IUIObjectInUse>(objRows, EDataBoundItemOptions.Unwrap | EDataBoundItemOptions.Rows)
                .Where(objItem => objItem.IsInUseByAny).ToArray();
        }

        #endregion

        #region Delete

        /// <summary>
        /// The selected rows that can be removed: not the row for new records, and where the bound
        /// list tells it item by item, those it lets go.
        /// </summary>
        private static List<DataGridViewRow> GetRemovableSelectedRows(DataGridView objGrid)
        {
            IBindingListEx objListEx = DataGridViewUtility.GetBoundList(objGrid) as IBindingListEx;
            List<DataGridViewRow> objRows = new List<DataGridViewRow>(objGrid.SelectedRows.Count);
            foreach (DataGridViewRow objRow in objGrid.SelectedRows)
            {
                if (objRow.IsNewRow || objRow.Index < 0)
                {
                    continue;
                }
                if (objListEx != null && objListEx.CanRemove(objRow.Index) == false)
                {
                    continue;
                }
                objRows.Add(objRow);
            }
            objRows.Sort((objA, objB) => objA.Index.CompareTo(objB.Index));
            return objRows;
        }

        /// <summary>
        /// Whether the selected rows can be deleted: none of their items in use.
        /// </summary>
        public static bool CanDelete(DataGridView objGrid)
        {
            return DataGridViewUtility.CanDeleteSpecial(objGrid, ECanDeleteSpecialOptions.None);
        }

        /// <summary>
        /// Whether the selected rows can be deleted with the options: the grid is enabled, lets the
        /// user delete rows and is not editing a cell, a selected row can be removed, and an item in
        /// use by another object is deleted only with AllowInUse.
        /// </summary>
        public static bool CanDeleteSpecial(DataGridView objGrid, ECanDeleteSpecialOptions intOptions)
        {
            if (objGrid.Enabled == false || objGrid.AllowUserToDeleteRows == false || objGrid.IsCurrentCellInEditMode)
            {
                return false;
            }
            if (DataGridViewUtility.GetRemovableSelectedRows(objGrid).Count == 0)
            {
                return false;
            }
            return (intOptions & ECanDeleteSpecialOptions.AllowInUse) == ECanDeleteSpecialOptions.AllowInUse ||
                DataGridViewUtility.IsInUse(objGrid.SelectedRows) == false;
        }

        /// <summary>
        /// Removes the selected rows that can be removed, at most intBatchSize of them a turn of the
        /// message loop, so that a large selection does not block the window: a selection that fits
        /// in one batch goes at once unless ForceAsync is given; the rest goes in later turns (rows
        /// may still be there when this returns). Rows removed meanwhile are skipped; a grid
        /// without a window removes all at once.
        /// </summary>
        public static void BeginRemoveSelectedRowsAsync<T>(T objGrid, EBeginRemoveSelectedRowsOptions intOptions, int intBatchSize) where T : DataGridView
        {
            if (intBatchSize < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(intBatchSize), intBatchSize, "At least one row a batch.");
            }

            // From the bottom up, so that the indexes of the rows still to go do not change.
            List<DataGridViewRow> objRows = DataGridViewUtility.GetRemovableSelectedRows(objGrid);
            objRows.Reverse();
            if (objRows.Count == 0)
            {
                return;
            }

            bool bForceAsync = (intOptions & EBeginRemoveSelectedRowsOptions.ForceAsync) == EBeginRemoveSelectedRowsOptions.ForceAsync;
            if (objGrid.IsHandleCreated == false || (bForceAsync == false && objRows.Count <= intBatchSize))
            {
                DataGridViewUtility.RemoveRows(objGrid, objRows, 0, objRows.Count);
                return;
            }

            DataGridViewUtility.PostRemoveRows(objGrid, objRows, 0, intBatchSize);
        }

        private static void PostRemoveRows(DataGridView objGrid, List<DataGridViewRow> objRows, int intStart, int intBatchSize)
        {
            objGrid.BeginInvoke((MethodInvoker)delegate
            {
                if (objGrid.IsDisposed)
                {
                    return;
                }

                int intCount = Math.Min(intBatchSize, objRows.Count - intStart);
                DataGridViewUtility.RemoveRows(objGrid, objRows, intStart, intCount);
                if (intStart + intCount < objRows.Count && objGrid.IsHandleCreated)
                {
                    DataGridViewUtility.PostRemoveRows(objGrid, objRows, intStart + intCount, intBatchSize);
                }
            });
        }

        private static void RemoveRows(DataGridView objGrid, List<DataGridViewRow> objRows, int intStart, int intCount)
        {
            for (int i = intStart; i < intStart + intCount; i++)
            {
                DataGridViewRow objRow = objRows[i];
                if (objRow.DataGridView == objGrid && objRow.Index >= 0 && objRow.IsNewRow == false)
                {
                    objGrid.Rows.Remove(objRow);
                }
            }
        }

        #endregion

        #region Paste

        /// <summary>
        /// Whether text can be pasted into the grid's cells: the grid is enabled and not read-only,
        /// has a current cell, and the clipboard holds text.
        /// </summary>
        public static bool CanPaste(DataGridView objGrid)
        {
            return objGrid.Enabled && objGrid.ReadOnly == false && objGrid.CurrentCell != null && Clipboard.ContainsText();
        }

        /// <summary>
        /// Pastes the clipboard's text (rows by lines, cells by tabs, as grids and spreadsheets copy
        /// it) into the cells from the current cell on, within the grid: each text is converted to
        /// the cell's value type in the culture; read-only cells and the row for new records are
        /// skipped, and an empty text clears a cell. The changes are one undoable transaction of
        /// the UI manager, where one is given.
        /// </summary>
        public static void Paste(DataGridView objGrid, UIManager objUIManager, CultureInfo objCulture)
        {
            DataGridViewCell objCurrentCell = objGrid.CurrentCell;
            if (objCurrentCell == null || Clipboard.ContainsText() == false)
            {
                return;
            }

            string[] arrLines = Clipboard.GetText().Replace("\r\n", "\n").Split('\n');
            int intLineCount = arrLines.Length;
            // The copied text ends with a line break: no row follows it.
            if (intLineCount > 1 && arrLines[intLineCount - 1].Length == 0)
            {
                intLineCount--;
            }

            UITransaction objTransaction = objUIManager != null ? objUIManager.CreateTransaction("Paste") : null;
            try
            {
                for (int intLine = 0; intLine < intLineCount; intLine++)
                {
                    int intRowIndex = objCurrentCell.RowIndex + intLine;
                    if (intRowIndex >= objGrid.Rows.Count || objGrid.Rows[intRowIndex].IsNewRow)
                    {
                        break;
                    }

                    DataGridViewRow objRow = objGrid.Rows[intRowIndex];
                    string[] arrTexts = arrLines[intLine].Split('\t');
                    for (int intText = 0; intText < arrTexts.Length; intText++)
                    {
                        int intColumnIndex = objCurrentCell.ColumnIndex + intText;
                        if (intColumnIndex >= objGrid.Columns.Count)
                        {
                            break;
                        }

                        DataGridViewCell objCell = objRow.Cells[intColumnIndex];
                        if (objCell.ReadOnly)
                        {
                            continue;
                        }
                        objCell.Value = DataGridViewUtility.ConvertText(arrTexts[intText], objCell.ValueType, objCulture);
                    }
                }

                if (objTransaction != null)
                {
                    objTransaction.Commit();
                }
            }
            finally
            {
                if (objTransaction != null)
                {
                    objTransaction.Dispose();
                }
            }
        }

        /// <summary>
        /// The text as a value of the type, converted in the culture; an empty text is null for
        /// any type but string.
        /// </summary>
        private static object ConvertText(string strText, Type objValueType, CultureInfo objCulture)
        {
            if (objValueType == null || objValueType == typeof(string) || objValueType == typeof(object))
            {
                return strText;
            }
            if (strText.Length == 0)
            {
                return null;
            }

            Type objType = Nullable.GetUnderlyingType(objValueType) ?? objValueType;
            return TypeDescriptor.GetConverter(objType).ConvertFromString(null, objCulture, strText);
        }

        #endregion
    }
}
