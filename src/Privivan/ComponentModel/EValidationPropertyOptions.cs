/*
 * Flags choosing which properties are validated, all of them or only browsable ones, and whether
 * objects are traversed.
 */
using System;

namespace Privivan.ComponentModel
{
    //--------------------------------------------------------------------------------
    [Flags()]
    public enum EValidationPropertyOptions : byte
    {
        //--------------------------------------------------------------------------------
        None = 0,
        AllProperties = 1,
        BrowsableProperties = 2,
        TraverseObjects = 4,
    }
}
