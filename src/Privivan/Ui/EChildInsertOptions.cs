/*
 * Flags controlling a child insert: checks for parenting cycles and initialisation, plus paired
 * before and after events. Default sets all eight bits (255), while DefaultMove is None.
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EChildInsertOptions : ushort
    {
        //--------------------------------------------------------------------------------
        None = 0,

        CheckParentingCycle = 1,
        CheckInitialized = 2,

        RaiseParentChildIndexChanging = 4,
        RaiseParentChildIndexChanged = 8,

        RaiseParentAdding = 16,
        RaiseParentAdded = 32,

        RaiseChildAdding = 64,
        RaiseChildAdded = 128,

        Default = 255,
        DefaultMove = None,
    }
}
