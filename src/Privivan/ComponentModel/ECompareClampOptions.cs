/*
 * Flags saying which bounds of a clamp are given. All means both minimum and maximum (1 | 2 = 3).
 */
using System;

namespace Privivan.ComponentModel
{
    //--------------------------------------------------------------------------------
    [Flags()]
    public enum ECompareClampOptions : byte
    {
        None = 0,
        MinimumSpecified = 1,
        MaximumSpecified = 2,
        All = 3,
    }
}
