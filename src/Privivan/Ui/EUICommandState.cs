/*
 * Command state: None (0), then Execute (1) and Rollback (2).
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EUICommandState : byte
    {
        None = 0,
        Execute,
        Rollback,
    }
}
