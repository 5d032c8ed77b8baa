/*
 * Extension methods that open editor dialogs for a DataGridView's rows through a UiService. The
 * overloads without a view look up the grid's child collection view. Any wrapper view is unwrapped
 * recursively to its SourceView, so dialogs work on the underlying view. Inserting shows a
 * new-item dialog. Editing gathers the items behind the given rows and shows one multi-edit dialog
 * inside a UI transaction. Both dialogs run inside a DataGridViewSelectedRowsState scope on the
 * grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static Privivan.Ui.UIObject;
using Privivan.Ui.EntityModel.Forms;

namespace Privivan.Ui.Forms
{
	public static class UiDataGridViewUtility
	{
		/// <param name="objService">The UiService that will manage the operation.</param>
		public static void InsertNewItem<T>(this DataGridView objDataGridView, UiService objService) where T : RendazoPropertiesEditor, new()
		{
			// Looks up the grid's view and defers to the overload that takes it.
			IChildCollectionView objCollectionView = DataGridViewUtility.GetChildCollectionView(objDataGridView);
			InsertNewItem<T>(objDataGridView, objService, objCollectionView);
		}

		public static void InsertNewItem<T>(this DataGridView objDataGridView, UiService objService, IChildCollectionView objView) where T : RendazoPropertiesEditor, new()
		{
			// Recursion continues through nested wrappers until a view that is not a wrapper is
			// reached.
			IChildWrapperCollectionView objWrapperView = objView as IChildWrapperCollectionView;
			if (objWrapperView != null)
			{
				InsertNewItem<T>(objDataGridView, objService, objWrapperView.SourceView);
				return;
			}

			using (new DataGridViewSelectedRowsState(objDataGridView))
			{
				objService.ShowNewDialog<T>(objDataGridView, objView);
			}
		}

		public static bool AllowEditSelectedRows(this DataGridView objDataGridView)
		{
			// The result depends only on DataGridViewUtility.IsValidSelection for the grid.
			if (DataGridViewUtility.IsValidSelection(objDataGridView) == false)
				return false;
			return true;
		}

		public static void EditSelectedRows<TEditor>(this DataGridView objDataGridView, UiService objService) where TEditor : RendazoPropertiesEditor, new()
		{
			if (AllowEditSelectedRows(objDataGridView))
			{
				// Nothing happens for an invalid selection, and the dialog's result is discarded.
				EditRows<TEditor>(objDataGridView, objService, objDataGridView.SelectedRows);
			}
		}

		public static bool EditRow<TEditor>(this DataGridView objDataGridView, UiService objService, DataGridViewRow objRow) where TEditor : RendazoPropertiesEditor, new()
		{
			// A single row is wrapped in an array so it follows the same path as several rows.
			return EditRows<TEditor>(objDataGridView, objService, new DataGridViewRow[] { objRow });
		}

		public static bool EditRows<TEditor>(this DataGridView objDataGridView, UiService objService, System.Collections.IList objRows) where TEditor : RendazoPropertiesEditor, new()
		{
			IChildCollectionView objCollectionView = DataGridViewUtility.GetChildCollectionView(objDataGridView);

			return EditRows<TEditor>(objDataGridView, objService, objCollectionView, objRows);
		}

		public static bool EditRows<TEditor>(this DataGridView objDataGridView, UiService objService, IChildCollectionView objView, System.Collections.IList objRows) where TEditor : RendazoPropertiesEditor, new()
		{
			IChildWrapperCollectionView objWrapperView = objView as IChildWrapperCollectionView;
			if (objWrapperView != null)
			{
				return EditRows<TEditor>(objDataGridView, objService, objWrapperView.SourceView, objRows);
			}

			var objUI = Privivan.ServiceProviderUtility.GetRequiredService<Privivan.Ui.UIManager>(objService);
			using (new DataGridViewSelectedRowsState(objDataGridView))
			{
				using (var objTransaction = objUI.CreateTransaction(Privivan.Resource.UIResourceManager.GetString<RendazoDataGridView>("EditRows")))
				{
					var objItems = new Privivan.Collections.ObjectList(objRows.Count);
					// A row with a bound item supplies it through GetOrNew. A row without one gets
					// a fresh item, added to the view and committed with EndEdit before the dialog
					// opens, inside the transaction.
					for (int iRow = 0; iRow < objRows.Count; iRow++)
					{
						var objRow = (DataGridViewRow)objRows[iRow];
						object objItem = null;
						if (objRow.DataBoundItem != null)
						{
							objItem = DataGridViewUtility.GetDataBoundItem<object>(objRow, EDataBoundItemOptions.GetOrNew);
						}
						else
						{
							objItem = objView.AddNew();
							objView.EndEdit();
						}

						objItems.Add(objItem);
					}

					// All items go to one dialog in MultiEdit mode. The dialog's result is passed
					// to the transaction's Apply before disposal and is then returned.
					var bOk = objService.ShowEditDialog<TEditor>(objDataGridView, objView, objItems, EEditDialogOptions.MultiEdit);
					objTransaction.Apply(bOk);
					return bOk;
				}
			}
		}
	}
}
