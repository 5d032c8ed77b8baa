/*
 * Extends a tree grid view so it can join an application's UIManager. Setting UIManager hooks the
 * grid and its UITypeEditor columns to the manager's culture manager, and a culture change
 * repaints the grid. Data source, selection and row add or remove changes each raise UpdateMenus
 * and then UpdateStatusbar, so hosts can refresh their commands and status text. Clipboard
 * commands branch on whether the bound child collection view is an IEntityCollectionView: entity
 * views go through EntityClipboardUtility under the application name from IApplicationService, and
 * other sources go through DataGridViewUtility. BeginUndoRedo/EndUndoRedo and BeginSave/EndSave
 * bracket outside operations so that no open cell edit or current cell gets in their way.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Privivan;
using Privivan.Ui;
using static Privivan.Ui.UIObject;
using Privivan.Globalization;
using Privivan.Undo;
using Privivan.Ui.EntityModel;
using Privivan.Ui.Forms;
using Privivan.Resource;

namespace Privivan.Ui.EntityModel.Forms
{
  public class RendazoDataGridView : Privivan.Ui.Forms.UiTreeGridView, IUIManagerProviderComponent
  {
      /// <summary>
      /// Holds the attached manager. It is null until UIManager is set, and null again after
      /// Dispose. Its CultureManager stays subscribed for as long as it is held.
      /// </summary>
      private UIManager m_objUIManager;
      /// <summary>
      /// These are field-like events, so [field: NonSerialized] keeps their backing delegate
      /// fields, and the subscribers those fields reference, out of serialization.
      /// </summary>
      [field: NonSerialized]
      public event EventHandler UpdateMenus;
      [field: NonSerialized]
			public event EventHandler UpdateStatusbar;
      /// <summary>
      /// Raised from OnCellContextMenuStripNeeded so the host can build a row menu. Because it is
      /// invoked as a delegate, only the menu returned by the last subscriber is used when several
      /// are attached.
      /// </summary>
      [field: NonSerialized]
      public event RendazoDataGridGetItemContextMenuEventHandler GetItemContextMenu;

      public RendazoDataGridView ()
      {
      }
      
      /// <summary>
      /// Each of these overrides lets the base class update first. It then raises UpdateMenus
      /// before UpdateStatusbar, so hosts read the grid's new state.
      /// </summary>
      protected override void OnDataSourceChanged(EventArgs e) {
          base.OnDataSourceChanged(e);
          this.OnUpdateMenus(EventArgs.Empty);
          this.OnUpdateStatusbar(EventArgs.Empty);
      }

      protected override void OnSelectionChanged(EventArgs e) {
          base.OnSelectionChanged(e);
          this.OnUpdateMenus(EventArgs.Empty);
          this.OnUpdateStatusbar(EventArgs.Empty);
      }

      protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e) {
          base.OnRowsAdded(e);
          this.OnUpdateMenus(EventArgs.Empty);
					this.OnUpdateStatusbar(EventArgs.Empty);
      }

      protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e) {
          base.OnRowsRemoved(e);
          this.OnUpdateMenus(EventArgs.Empty);
					this.OnUpdateStatusbar(EventArgs.Empty);
      }
      
      protected override void OnCellContextMenuStripNeeded(DataGridViewCellContextMenuStripNeededEventArgs e) {

				 base.OnCellContextMenuStripNeeded(e);

         // A menu is requested only when base handling supplied none, a subscriber exists, and the
         // click is on a data row. RowIndex -1 is the header, and NewRowIndex is the blank new
         // row.
         if (e.ContextMenuStrip == null && this.GetItemContextMenu != null && e.RowIndex != -1 && e.RowIndex != this.NewRowIndex) {
						// The options start as None and gain AllowDelete and AllowEdit
						// independently. For example, a deletable but non-editable selection
						// yields AllowDelete alone. When neither applies, the check below skips
						// the request and no menu is shown.
						EContextMenuOptions options = EContextMenuOptions.None;

						if (this.CanDelete) options |= EContextMenuOptions.AllowDelete;
						if (UiDataGridViewUtility.AllowEditSelectedRows(this)) options |= EContextMenuOptions.AllowEdit;

						if (options != EContextMenuOptions.None) {
							 DataGridViewRow row = this.Rows[e.RowIndex];
							 e.ContextMenuStrip = this.GetItemContextMenu.Invoke(this, new RendazoDataGridViewGetItemContextMenuEventArgs(row, options));
						}
         }
      }
      
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public UIManager UIManager {
          get {
              return this.m_objUIManager;
          }
          // Detaches from the previous manager before storing the new one. This way, reassigning a
          // manager (even the same one) leaves exactly one culture handler subscribed, and
          // assigning null only detaches.
          set {
              if (this.m_objUIManager != null) {
                  this.DetachCultureManager(this.m_objUIManager.CultureManager);
                  this.DetachUndoController(this.m_objUIManager.UndoController);
              }
              
              this.m_objUIManager = value;

              if (this.m_objUIManager != null) {
                  this.AttachCultureManager(this.m_objUIManager.CultureManager);
                  this.AttachUndoController(this.m_objUIManager.UndoController);
              }
          }
      }

      UIManager IUIManagerProvider.GetUIManager() {
          return this.UIManager;
      }
      
      /// <summary>
      /// Besides subscribing, this pushes the culture manager into every
      /// DataGridViewUITypeEditorColumn present right now. Columns added after UIManager is set are
      /// not given it.
      /// </summary>
      private void AttachCultureManager(ICultureManager objManager) {
          objManager.CurrentCultureChanged += new CultureChangedEventHandler(this.CultureManager_CurrentCultureChanged);

          for (int intIndex=0;intIndex<this.Columns.Count;intIndex++) {
              DataGridViewUITypeEditorColumn uiTypeEditorColumn = this.Columns[intIndex] as DataGridViewUITypeEditorColumn;
              
              if (uiTypeEditorColumn != null) {
                  uiTypeEditorColumn.CultureManager = objManager;
              }
          }
      }

      private void DetachCultureManager(ICultureManager objManager) {
          // Removing a new delegate built over the same instance method unsubscribes the one added
          // in AttachCultureManager, because delegates compare equal by target and method.
          objManager.CurrentCultureChanged -= new CultureChangedEventHandler(this.CultureManager_CurrentCultureChanged);

          for (int intIndex=0;intIndex<this.Columns.Count;intIndex++) {
              DataGridViewUITypeEditorColumn uiTypeEditorColumn = this.Columns[intIndex] as DataGridViewUITypeEditorColumn;
              
              if (uiTypeEditorColumn != null) {
                  uiTypeEditorColumn.CultureManager = null;
              }
          }
      }
      
      /// <summary>
      /// Refresh repaints the grid so cell text is redrawn under the new culture.
      /// </summary>
      private void CultureManager_CurrentCultureChanged(object sender, CultureChangedEventArgs e) {
          this.Refresh();
      }
      
      private void AttachUndoController(UndoController objUndoController) {
      }

      private void DetachUndoController(UndoController objUndoController) {
      }
      
      [Browsable(false)]
      private IChildCollectionView ChildCollectionViewInternal {
          get {
              IChildCollectionView collectionView;
              if (DataGridViewUtility.TryGetChildCollectionView(this, out collectionView)) {
                  return collectionView;
              }
              return null;
          }
      }

      /// <summary>
      /// Meant to be called from the host's row-header double-click handler. T is the editor type,
      /// which EditRow can create through its parameterless constructor for the clicked row.
      /// </summary>
      public void OnGridRowHeaderMouseDoubleClick<T>(UiService objService, DataGridViewCellMouseEventArgs e)
        where T: RendazoPropertiesEditor, new() {
          DataGridViewRow row = this.Rows[e.RowIndex];
          Privivan.Ui.Forms.UiDataGridViewUtility.EditRow<T>(this, objService, row);
      }
      
      public void OnGridKeyDown<T>(UiService objService, KeyEventArgs e)
        where T: RendazoPropertiesEditor, new() {
          // Enter opens the editor for the selected rows only when no cell is being edited. While
          // a cell is being edited, the key is left to the grid so it can finish the edit.
          // Suppressing the key press keeps the grid from also acting on Enter itself.
          if (e.KeyCode == Keys.Return) {
              if (!this.IsCurrentCellInEditMode) {
                  Privivan.Ui.Forms.UiDataGridViewUtility.EditSelectedRows<T>(this, objService);
                  e.SuppressKeyPress = true;
                  e.Handled = true;
              }
          }
      }
  
      protected virtual void OnUpdateMenus(EventArgs e) {
          if (this.UpdateMenus != null) {
              this.UpdateMenus(this, e);
          }
      }
      
			protected virtual void OnUpdateStatusbar(EventArgs e) {
					if (this.UpdateStatusbar != null) {
							this.UpdateStatusbar(this, e);
					}
			}

			public string GetSelectionDescription() {
					// Format argument 0 is the number of selected rows and argument 1 is
					// ValidRowCount. For example, 3 selected rows out of 10 valid rows passes 3
					// and 10 into the SelectedRows resource string.
					int intSelectedRow = this.SelectedRows.Count;
					int intValidRow = this.ValidRowCount;

					return string.Format(UIResourceManager.GetString<RendazoDataGridView>("SelectedRows"), intSelectedRow, intValidRow);
			}
   
      /// <summary>
      /// Any exception thrown while a window message is handled is passed to
      /// ExceptionUtility.PreserveStackTrace, and whatever that returns is thrown.
      /// </summary>
      protected override void WndProc(ref Message m) {
          try {
              base.WndProc(ref m);
          } catch (Exception ex) {
              throw ExceptionUtility.PreserveStackTrace(ex);
          }
      }

      /// <summary>
      /// Must be paired with EndUndoRedo, because only its ResumeLayout balances the SuspendLayout
      /// here.
      /// </summary>
      public void BeginUndoRedo() {
          // Avoid "System.InvalidOperationException: Operation is not valid due to the current state of the object." by canceling edit mode and do not set any cell selected
          this.CancelEdit();
          this.CurrentCell = null;

          // Avoid "System.ArgumentOutOfRangeException: InvalidArgument=Value of '-1' is not valid for 'RowIndex'. Parameter name: RowIndex" as other controls are trying to access the selected row
          this.Focus();

          // Suspend layout to reduce visible changes while updating during undo/redo operations
          this.SuspendLayout();
      }

      /// <summary>
      /// Passing false resumes layout without forcing an immediate layout pass.
      /// </summary>
      public void EndUndoRedo() {
          // Resume layout to reduce visible changes while updating during undo/redo operations
          this.ResumeLayout(false);
      }

      /// <summary>
      /// Pair this with EndSave around a save. EndSave has no body, so the grid remains without a
      /// current cell after the save until one is set again.
      /// </summary>
      public void BeginSave() {
          // Commit any edits and set CurrentCell to null => the ADO.NET Provider can't find the current record when the TableAdapter is updated
          this.EndEdit();
          this.CurrentCell = null;
      }

      public void EndSave() {
      }

      /// <summary>
      /// Starts from the base data object and, for entity views, adds a copy of the entities in the
      /// selected rows. For any other data source, the base object is returned unchanged.
      /// </summary>
      public override CustomDataObject GetClipboardDataObject() {
        CustomDataObject objDataObject = base.GetClipboardDataObject();
        // The application service is fetched before the view check. A grid without a UIManager
        // therefore throws ApplicationException here even when no entities would be copied.
        IApplicationService objService = GetApplicationService();

        {
          // Generate a snapshot of entity selection to ensure the current entities will be used and not the previous or next ones (clipboard is asynchronous and might not copy them at once)
          IEntityCollectionView objEntityCollectionView = this.ChildCollectionViewInternal as IEntityCollectionView;

          if (objEntityCollectionView != null) {
            // Take the selected entities only in case of some changes are made while clipboard is still copying
            Entity[] entities = DataGridViewUtility.GetDataBoundItems<Entity>(this.SelectedRows, EDataBoundItemOptions.Entity).ToArray<Entity>();

            // The snapshot view wraps a clone of the view and is disposed once the
            // data is copied into the object.
            using (EntitySelectionCollectionView objEntitySelectionCollectionView = new EntitySelectionCollectionView(((IEntityCollectionView) objEntityCollectionView.Clone(EChildCollectionViewMode.Default)), EChildCollectionViewMode.Default, entities)) {
              // The data is stored under the application name, which is the same name CanPaste
              // later checks the clipboard against.
              EntityClipboardUtility.CopyTo(objDataObject, objService.ApplicationName, objEntitySelectionCollectionView);
            }
          }
        }

        return objDataObject;
      }

      /// <summary>
      /// Runs the cleanup only once. It cancels any edit, unbinds the data source, detaches from
      /// the manager and drops all event subscribers so the grid no longer references them.
      /// base.Dispose is called in every case.
      /// </summary>
      protected override void Dispose(bool bIsDisposing) {
				 if (!this.IsDisposed) {
             if (bIsDisposing) {
                 // Send a cancel edit message if a grid cell is selected while closing the application
                 this.CancelEdit();
                 this.DataSource = null;
                 
                 if (this.m_objUIManager != null) {
                     this.DetachCultureManager(this.m_objUIManager.CultureManager);
                     this.DetachUndoController(this.m_objUIManager.UndoController);
                     this.m_objUIManager = null;
                 }

                 this.UpdateMenus = null;
                 this.UpdateStatusbar = null;
                 this.GetItemContextMenu = null;
             }
         }

         base.Dispose(bIsDisposing);
      }
   
#region "Undo/Redo/Copy/Cut/Paste/Delete..."
      /// <summary>
      /// Throws ApplicationException when no UIManager is set. Otherwise the service is resolved
      /// from the manager through GetRequiredService.
      /// </summary>
      private IApplicationService GetApplicationService() {
          UIManager objUIManager = this.UIManager;
          if (objUIManager != null) {
              return ServiceProviderUtility.GetRequiredService<IApplicationService>(objUIManager);
          }
          throw new ApplicationException("The Application Service was not found!");
      }

      [Browsable(false)]
      public override bool CanCopy {
          get {
              // Copying needs at least one selected row and a bound entity view.
              return (this.SelectedRows.Count > 0
                  &&
                  this.ChildCollectionViewInternal is IEntityCollectionView
                  );
          }
      }


      /// <summary>
      /// Uses the manager's IClipboardService when both a UIManager and that service exist, passing
      /// bShouldCopy through. Otherwise it falls back to ClipboardUtility with true, 10 and 100,
      /// and bShouldCopy is ignored. The using block disposes the data object after either call
      /// returns.
      /// </summary>
      public override void Copy(bool bShouldCopy = false) {
        using (CustomDataObject objDataObject = this.GetClipboardDataObject()) { // Copy synchronously
            UIManager objUIManager = this.UIManager;
            if (objUIManager != null) {
                IClipboardService objClipboardService = ServiceProviderUtility.GetService<IClipboardService>(objUIManager);
                if (objClipboardService != null) {
                    objClipboardService.SetDataObject(objDataObject, bShouldCopy);
                    return;
                }
            }
            ClipboardUtility.SetDataObject(objDataObject, true, 10, 100);
        }
      }

      [Browsable(false)]
      public override bool CanCopySpecial {
          get {
              return false; // Not Supported
          }
      }

      public override void CopySpecial() {
          throw new NotSupportedException();
      }

      public override bool CanCut {
          get {
              return (this.CanDelete && this.CanCopy);
          }
      }
      
      public override void Cut() {
          // Requires UIManager to be set. Copy and removal share one "Cut" transaction; if either
          // throws, Commit is skipped and the transaction is disposed uncommitted.
          using (UITransaction objTransaction = this.UIManager.CreateTransaction("Cut"))
          {
              this.Copy();
              // All rows go at once (no batch is left for later turns), so they are removed inside the transaction.
              DataGridViewUtility.BeginRemoveSelectedRowsAsync<RendazoDataGridView>(this, EBeginRemoveSelectedRowsOptions.None, int.MaxValue);

              objTransaction.Commit();
          }
      }

      public override bool CanPaste {
          get {
              IEntityCollectionView objEntityCollectionView = this.ChildCollectionViewInternal as IEntityCollectionView;
              if (objEntityCollectionView != null) {
                  EntityTable entityTable = objEntityCollectionView.EntityTable;
                  // Non-proxy tables need AllowNew, and proxy tables need AllowInsert. For
                  // example, a proxy table with AllowNew true but AllowInsert false cannot paste.
                  // The clipboard must also hold data for this application name and the table's
                  // EntityId.
                  if ((!entityTable.IsProxy && objEntityCollectionView.AllowNew) || (entityTable.IsProxy && objEntityCollectionView.AllowInsert)) {
                      if (EntityClipboardUtility.ContainsData(GetApplicationService().ApplicationName, objEntityCollectionView.EntityTable.EntityId)) {
                          return true;
                      }
                  }
              } else {
                  // Without an entity view, the decision is left entirely to
                  // DataGridViewUtility.CanPaste.
                  if (DataGridViewUtility.CanPaste(this)) {
                      return true;
                  }
              }

              return false;
          }
      }
      
      public override void Paste() {
        // Suspend layout while pasting
        this.SuspendLayout();

        // Paste the data into the DataGridView
        try {
          // The early return for entity views still runs the finally block, so layout resumes on
          // both paths and also when pasting throws.
          IEntityCollectionView objEntityCollectionView = this.ChildCollectionViewInternal as IEntityCollectionView;
          if (objEntityCollectionView != null) {
            EntityClipboardUtility.PasteTo(GetApplicationService().ApplicationName, objEntityCollectionView);
            return;
          }

          // The current culture is passed to DataGridViewUtility.Paste for the non-entity path.
          DataGridViewUtility.Paste(this, this.UIManager, CultureInfo.CurrentCulture);
        } finally {
          // Passing true performs the pending layout immediately, unlike EndUndoRedo.
          this.ResumeLayout(true);
        }
      }

      [Browsable(false)]
      public override bool CanDelete {
          get {
              return Privivan.Ui.Forms.DataGridViewUtility.CanDelete(this);
          }
      }
      
      public override void Delete() {
          // The removal is started asynchronously with 50 passed in, so rows may still be present
          // when this returns.
          DataGridViewUtility.BeginRemoveSelectedRowsAsync<RendazoDataGridView>(this, EBeginRemoveSelectedRowsOptions.None, 50);
      }
      
      public override bool CanDeleteSpecial(ECanDeleteSpecialOptions intOptions) {
          return DataGridViewUtility.CanDeleteSpecial(this, intOptions);
      }
#endregion
  }
}
