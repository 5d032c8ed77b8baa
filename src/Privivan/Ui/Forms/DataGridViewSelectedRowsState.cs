/*
 * Records a grid's selected rows and clears its current cell when constructed. On disposal it
 * reselects the recorded rows that are still in the grid, with layout suspended while it does so.
 * Construction and disposal therefore bracket whatever grid changes happen in between.
 */
using Privivan.Collections;
using System;
using System.Windows.Forms;

namespace Privivan.Ui.Forms
{
    public class DataGridViewSelectedRowsState : DisposableObject
    {
        private DataGridView? m_objGrid;
        private DataGridViewRow[]? m_arrSelectedRows;

        public DataGridViewSelectedRowsState(DataGridView objGrid)
        {
            m_objGrid = objGrid;
            m_arrSelectedRows = CollectionUtility.ToArray<DataGridViewRow>(objGrid.SelectedRows);
            // This runs after the snapshot, so any selection change it causes does not alter what
            // is restored.
            objGrid.CurrentCell = null;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            if (!IsDisposed)
            {
                if (bIsDisposing && m_objGrid is not null)
                {
                    if (m_arrSelectedRows is not null)
                    {
                        m_objGrid.SuspendLayout();

                        try
                        {
                            foreach (var objRow in m_arrSelectedRows)
                            {
                                // Rows removed from the grid while this state was held are
                                // skipped.
                                if (m_objGrid.Rows.Contains(objRow))
                                {
                                    objRow.Selected = true;
                                }
                            }
                        }
                        finally
                        {
                            m_objGrid.ResumeLayout();
                        }

                        // The references are dropped, and the IsDisposed check stops a second
                        // disposal from reselecting the rows again.
                        m_arrSelectedRows = default!;
                    }

                    m_objGrid = default!;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
