/*
 * Counterpart for leaving use: the owner was disposed, removed the object, or changed it through a
 * property.
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EUIObjectInUseRemoveState : byte
    {
        OwnerDisposed = 0,
        OwnerRemoved = 1,
        OwnerProperty = 2,
    }
}
