/*
 * Names how an owner takes an object into use: it created it, added it, or set it through a
 * property.
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EUIObjectInUseAddState : byte
    {
        OwnerCreated = 0,
        OwnerAdded = 1,
        OwnerProperty = 2,
    }
}
