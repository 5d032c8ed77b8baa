/*
 * Runs a virtual-mode DataGridView whose four columns are read from and written to the row
 * wrappers in m_objRows, where a row's position in the list is its grid row index. Initialize
 * builds the wrappers, registers them and subscribes to the undo state. ReleaseRows reverses all
 * of that and runs before every Initialize and on Dispose, so a control can be initialized again
 * with another string. Cells are read through CellValueNeeded and written through CellValuePushed,
 * which passes each change to UIManagerUtility.SetPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using Privivan.Ui;

namespace Privivan.Globalization.Design
{
    /// <summary>
    /// Lists the languages of the culture manager, one row each, with the text of the edited
    /// GlobalizedString in that language. The rows are GlobalizedStringValueWrapper children of a
    /// GlobalizedStringWrapper; every change goes through the UIManager as an undoable command,
    /// and the grid shows the values again whenever the undo state changes.
    /// </summary>
    public class GlobalizedStringEditorControl : UserControl
    {
        /// <summary>
        /// These are column indexes matching the order of the Columns.Add calls in
        /// InitializeComponent. Both cell switches depend on that order, so reordering the columns
        /// means changing these too.
        /// </summary>
        private const int ColumnLanguage = 0;
        private const int ColumnNeutral = 1;
        private const int ColumnInclude = 2;
        private const int ColumnText = 3;

        private DataGridView m_objGrid;
        private UIManager m_objUIManager;
        private GlobalizedStringWrapper m_objStringWrapper;
        /// <summary>
        /// The grid stores no cell values in virtual mode, so this list is the only source of what
        /// each row shows.
        /// </summary>
        private readonly List<GlobalizedStringValueWrapper> m_objRows = new List<GlobalizedStringValueWrapper>();

        public GlobalizedStringEditorControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            m_objGrid = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)m_objGrid).BeginInit();
            SuspendLayout();

            m_objGrid.Dock = DockStyle.Fill;
            m_objGrid.VirtualMode = true;
            m_objGrid.AllowUserToAddRows = false;
            m_objGrid.AllowUserToDeleteRows = false;
            m_objGrid.AllowUserToResizeRows = false;
            m_objGrid.RowHeadersVisible = false;
            m_objGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            m_objGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_objGrid.Name = "m_objGrid";
            m_objGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "colLanguage", HeaderText = "Language", ReadOnly = true, FillWeight = 30 });
            m_objGrid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "colNeutral", HeaderText = "Neutral", ReadOnly = true, FillWeight = 12 });
            m_objGrid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "colInclude", HeaderText = "Include", FillWeight = 12 });
            m_objGrid.Columns.Add(new DataGridViewTextBoxColumn { Name = "colText", HeaderText = "Text", FillWeight = 46 });
            m_objGrid.CellValueNeeded += new DataGridViewCellValueEventHandler(Grid_CellValueNeeded);
            m_objGrid.CellValuePushed += new DataGridViewCellValueEventHandler(Grid_CellValuePushed);
            m_objGrid.CurrentCellDirtyStateChanged += new EventHandler(Grid_CurrentCellDirtyStateChanged);

            Controls.Add(m_objGrid);
            Name = "GlobalizedStringEditorControl";
            ((System.ComponentModel.ISupportInitialize)m_objGrid).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Shows the string for editing: a row for every culture the UIManager's culture manager
        /// supports. Changes are made to this string directly, as undoable commands of the
        /// UIManager.
        /// </summary>
        public void Initialize(GlobalizedString objString, UIManager objUIManager)
        {
            if (objString == null)
            {
                throw new ArgumentNullException("objString");
            }

            if (objUIManager == null)
            {
                throw new ArgumentNullException("objUIManager");
            }

            // Releasing any earlier string first removes the old undo subscription and disposes
            // the old wrapper before the fields are replaced.
            ReleaseRows();

            m_objUIManager = objUIManager;
            m_objStringWrapper = new GlobalizedStringWrapper(objString);
            m_objUIManager.InitializeObject(m_objStringWrapper);

            foreach (CultureInfo objCulture in m_objUIManager.CultureManager.SupportedCultures)
            {
                var objRow = new GlobalizedStringValueWrapper(new CultureInfoWrapper(objCulture));
                m_objUIManager.InitializeObject(objRow);
                m_objStringWrapper.Children.Add(objRow);
                m_objRows.Add(objRow);
            }

            // ReleaseRows above already removed any earlier subscription, so repeated calls to
            // Initialize do not stack handlers.
            m_objUIManager.UndoController.StateChanged += new EventHandler(UndoController_StateChanged);

            // Setting RowCount makes the grid ask for values through CellValueNeeded. With three
            // supported cultures, for example, rows 0 to 2 show m_objRows[0] to m_objRows[2].
            m_objGrid.RowCount = m_objRows.Count;
            m_objGrid.Invalidate();
        }

        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // An index outside the list gets no value, so the cell stays empty.
            if (e.RowIndex < 0 || e.RowIndex >= m_objRows.Count)
            {
                return;
            }

            GlobalizedStringValueWrapper objRow = m_objRows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case ColumnLanguage:
                    e.Value = objRow.Language;
                    break;
                case ColumnNeutral:
                    e.Value = objRow.IsNeutralLanguage;
                    break;
                case ColumnInclude:
                    e.Value = objRow.IncludeLanguage;
                    break;
                case ColumnText:
                    e.Value = objRow.Text;
                    break;
            }
        }

        /// <summary>
        /// Writes an edited cell back through the UIManager, so the change can be undone.
        /// </summary>
        private void Grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= m_objRows.Count || m_objUIManager == null)
            {
                return;
            }

            GlobalizedStringValueWrapper objRow = m_objRows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case ColumnInclude:
                    // Any value that is not a bool, null included, counts as unchecked.
                    bool bInclude = (e.Value is bool) && (bool)e.Value;
                    // Only a real change goes through the UIManager, so re-committing an unchanged
                    // box issues no command.
                    if (bInclude != objRow.IncludeLanguage)
                    {
                        UIManagerUtility.SetPropertyValue(m_objUIManager, objRow, "IncludeLanguage", bInclude);
                    }
                    break;
                case ColumnText:
                    // A value that is not a string becomes null. Ordinal comparison means an edit
                    // that only changes letter case still counts as a change.
                    string strText = e.Value as string;
                    if (!string.Equals(strText, objRow.Text, StringComparison.Ordinal))
                    {
                        UIManagerUtility.SetPropertyValue(m_objUIManager, objRow, "Text", strText);
                    }
                    break;
            }

            // The row is repainted so it shows the values as read back from the wrapper.
            m_objGrid.InvalidateRow(e.RowIndex);
        }

        /// <summary>
        /// A check box is committed as soon as it is clicked, not only when the cell is left.
        /// </summary>
        private void Grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Without this commit, CellValuePushed for a check box would only run once the current
            // cell is left.
            if (m_objGrid.IsCurrentCellDirty && m_objGrid.CurrentCell is DataGridViewCheckBoxCell)
            {
                m_objGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Undo and redo change the string behind the rows, so the rows are read again.
        /// </summary>
        private void UndoController_StateChanged(object sender, EventArgs e)
        {
            m_objGrid.Invalidate();
        }

        private void ReleaseRows()
        {
            if (m_objUIManager != null)
            {
                m_objUIManager.UndoController.StateChanged -= new EventHandler(UndoController_StateChanged);
            }

            // RowCount is set to zero before the list is cleared, so the grid has no rows pointing
            // at removed entries.
            m_objGrid.RowCount = 0;
            m_objRows.Clear();

            if (m_objStringWrapper != null)
            {
                // Disposing the root releases its rows with it.
                m_objStringWrapper.Dispose();
                m_objStringWrapper = null;
            }

            m_objUIManager = null;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            // The IsDisposed check skips releasing on a repeated Dispose.
            if (bIsDisposing && !IsDisposed)
            {
                ReleaseRows();
            }

            base.Dispose(bIsDisposing);
        }
    }
}
