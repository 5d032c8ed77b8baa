/*
 * Flags for shared-ancestor handling. Default is None, which leaves AllowInsertChildren off.
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum ESharedAncestorOptions : byte
    {
        //--------------------------------------------------------------------------------
        None = 0,

        AllowInsertChildren = 1,

        Default = None,
    }
}
