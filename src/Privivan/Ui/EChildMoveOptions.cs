/*
 * Flags for moving a child. Default raises both index-change events (4 | 8 = 12), and DefaultMove
 * raises none.
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EChildMoveOptions : ushort
    {
        //--------------------------------------------------------------------------------
        None = 0,

        RaiseParentChildIndexChanging = 4,
        RaiseParentChildIndexChanged = 8,

        Default = 12,
        DefaultMove = None,
    }
}
