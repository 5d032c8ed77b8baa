/*
 * Lets the user pick entities from a grid that shows all items minus the excluded ones, then adds
 * the picks to the excluded collection. ShowAddItemsDialog creates the form, passes two callbacks
 * to Initialize and starts the data load; OnLoadData runs both callbacks and stores their views,
 * and OnBindData builds the filtered display view and binds it to the grid. Initialize must run
 * before the load, since OnLoadData invokes both callbacks without a null check. Pressing OK or
 * double-clicking a row fills SelectedItems, and after the dialog closes with OK, the static
 * method appends them to ExcludeItems inside a UI transaction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Privivan.Runtime;
using Privivan.Ui;
using Privivan.Ui.Forms;
using static Privivan.Ui.UIObject;

namespace Privivan.Ui.EntityModel.Forms {
    /// <summary>
    /// Base class for forms implementing the add items dialog.
    /// </summary>
    public partial class AddItemsBaseDialog : RendazoForm {
        /// <summary>
        /// Supplies a collection view on demand, so the dialog can fetch its data during the load
        /// rather than when it is built.
        /// </summary>
        public delegate IChildCollectionView CallbackHandler();

        private IChildCollectionView m_objAllItems;
        private IChildCollectionView m_objExcludeItems;
        /// <summary>
        /// Grid data source: a clone of the all-items view with the items of a clone of the exclude
        /// view filtered out.
        /// </summary>
        private IChildCollectionView m_objDisplayItems;

        /// <summary>
        /// Created on first read of SelectedItems and filled only by cmdOK_Click.
        /// </summary>
        private List<Entity> m_objSelectedItems;

        private CallbackHandler m_objAllItemsCallback;
        private CallbackHandler m_objExcludeItemsCallback;

        public AddItemsBaseDialog() {
            this.InitializeComponent();
        }

        protected override void OnUiServiceInitialized(EventArgs e) {
            base.OnUiServiceInitialized(e);

            this.tsStatus.Renderer = this.UiService.ToolStripRenderer;

            // initialize grid
            this.m_gridItems.UIManager = this.UiService.UIManager;
            this.m_gridItems.LoadManager = this.UiService.CreateAsyncLoadManager(this.m_gridItems);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // set application icon
            WindowsApplicationUtility.SetApplicationIcon(this);
        }

        public void Initialize(CallbackHandler objAllItemsCallback, CallbackHandler objExcludeItemsCallback) {
            this.m_objAllItemsCallback = objAllItemsCallback;
            this.m_objExcludeItemsCallback = objExcludeItemsCallback;
        }

        /// <summary>
        /// Each callback runs in its own BeginInvoke; the second delegate ends that invoke while
        /// ignoring an abort. The results land in fields that OnBindData reads.
        /// </summary>
        protected override void OnLoadData(AsyncLoadContextEventArgs e) {
            base.OnLoadData(e);

            // AllItems
            e.Invokes.BeginInvoke(delegate {
                this.m_objAllItems = this.m_objAllItemsCallback.Invoke();
            }, delegate {
                AsyncInvokeContext.Current.EndInvokeIgnoreAbort();
            });

            // ExcludeItems
            e.Invokes.BeginInvoke(delegate {
                this.m_objExcludeItems = this.m_objExcludeItemsCallback.Invoke();
            }, delegate {
                AsyncInvokeContext.Current.EndInvokeIgnoreAbort();
            });
        }

        protected override void OnBindData(EventArgs e) {
            base.OnBindData(e);

            // The callbacks are used only once; after binding, a second load would invoke a null
            // delegate and throw.
            this.m_objAllItemsCallback = null;
            this.m_objExcludeItemsCallback = null;

            // initialize lists
            this.m_objDisplayItems = new ChildExcludeCollectionView<Entity>(this.m_objAllItems.Clone(EChildCollectionViewMode.Default),
                   EChildCollectionViewMode.Default, this.m_objExcludeItems.Clone(EChildCollectionViewMode.Default));

            // bind data grid view
            this.m_gridItems.SuspendLayout();
            // Layout is suspended while columns are set up and the source is attached; the finally
            // block resumes layout even if binding throws.
            try {
                DataGridViewUtility.InitializeListViewLayout(this.m_gridItems);
                this.m_gridItems.DataSource = this.m_objDisplayItems;
            } finally {
                this.m_gridItems.ResumeLayout();
            }
        }

        /// <summary>
        /// Returns the view produced by the exclude callback, not the clone used for display, so
        /// additions reach the caller's collection.
        /// </summary>
        public IChildCollectionView ExcludeItems {
            get { return this.m_objExcludeItems; }
        }

        public List<Entity> SelectedItems {
            get {
                if (this.m_objSelectedItems == null) {
                    this.m_objSelectedItems = new List<Entity>();
                }
                return this.m_objSelectedItems;
            }
        }

        #region Members

        private void cmdOK_Click(object sender, EventArgs e) {
            // Validation runs before the selection is read.
            ContainerControlUtility.PerformValidation(this);

            // With no selected rows the dialog shows a warning and stays open, because
            // DialogResult is left unchanged.
            if (this.m_gridItems.SelectedRows.Count == 0) {
                MessageBox.Show(this, "Please select the items to be added!", "Add Items", MessageBoxButtons.OK,
                        MessageBoxIcon.Exclamation);
                return;
            }

            // collect selected entities
            IEnumerable<Entity> arrSelectedItems = DataGridViewUtility.GetDataBoundItems<Entity>(this.m_gridItems.SelectedRows,
                    EDataBoundItemOptions.RemoveTextRows);
            // RemoveTextRows drops rows that are not bound entities before they are appended.
            this.SelectedItems.AddRange(arrSelectedItems);

            // Setting DialogResult on a modal form closes it and returns OK from ShowDialog.
            this.DialogResult = DialogResult.OK;
        }

        private void m_gridItems_MouseDoubleClick(object sender, MouseEventArgs e) {
            // RowIndex is -1 for the column header and for empty grid area, so only a double-click
            // on a data row acts like OK.
            DataGridView.HitTestInfo objHitTest = this.m_gridItems.HitTest(e.X, e.Y);
            if (objHitTest != null && objHitTest.RowIndex >= 0) {
                cmdOK_Click(this.cmdOK, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Displays the add items dialog.
        /// </summary>
        /// <typeparam name="T">Type of add dialog to create.</typeparam>
        /// <param name="objOwner">Parent window of displayed dialog.</param>
        /// <param name="objUiService">Service object to use.</param>
        /// <param name="objAllItemsCallback">Callback to get the ChildCollectionView for all items.</param>
        /// <param name="objExcludeItemsCallback">Callback to get the ChildCollectionView for items to exclude.</param>
        public static void ShowAddItemsDialog<T>(Control objOwner, UiService objUiService,
                CallbackHandler objAllItemsCallback, CallbackHandler objExcludeItemsCallback)
                where T : AddItemsBaseDialog, new() {
            // The using block disposes the form, which releases the grid source and all collection
            // views.
            using (AddItemsBaseDialog objForm = objUiService.CreateInstance<T>()) {
                objForm.Initialize(objAllItemsCallback, objExcludeItemsCallback);
                objForm.LoadDataAsync();

                if (DialogResult.OK == objForm.ShowDialog(objOwner)) {
                    List<CircularReferenceException> arrCircularReferenceExceptions = new List<CircularReferenceException>();

                    // All additions run in one required transaction under a wait cursor.
                    using (UITransaction objTran = objUiService.UIManager.CreateTransaction("Add items", EUITransactionOptions.Required)) {
                        using (WaitCursor.Show(objOwner)) {
                            try {
                                objForm.ExcludeItems.AddRange(objForm.SelectedItems);
                            } catch (CircularReferenceException objCircularRefEx) {
                                arrCircularReferenceExceptions.Add(objCircularRefEx);
                            }
                        }

                        // Commit runs even when a circular reference was caught, so the dialog
                        // does not abort the transaction over it.
                        objTran.Commit();
                    }

                    // The warning is shown only after the transaction and wait cursor are done.
                    if (arrCircularReferenceExceptions.Count > 0) {
                        MessageBox.Show(objOwner, "One or more selected items were not added because it would result in circular references!",
                                "Circular Reference", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
        }

        #endregion
    }
}
