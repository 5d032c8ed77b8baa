/*
 * Edit modes of an editable list numbered from None (0): new-item steps, paired adding, deleting
 * and moving phases, then commit.
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EUIEditableListEditMode : byte
    {
        None = 0,

        AddNew,
        EndNew,
        CancelNew,

        ItemAdding,
        ItemAdded,

        ItemDeleting,
        ItemDeleted,

        ItemMoving,
        ItemMoved,

        ItemCommited,

        Commit,
    }
}
