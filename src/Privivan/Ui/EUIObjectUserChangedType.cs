/*
 * Kind of user change: None (0), Insert (1) or Remove (2).
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EUIObjectUserChangedType : byte
    {
        None = 0,

        Insert = 1,
        Remove = 2,
    }
}
