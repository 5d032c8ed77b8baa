/*
 * Serializable flags choosing what property descriptors are compared by. Default combines all four
 * (1 + 2 + 4 + 8 = 15).
 */
using System;

namespace Privivan.ComponentModel
{
    //--------------------------------------------------------------------------------
    [Flags()]
    [Serializable()]
    public enum EPropertyDescriptorCompareOptions : byte
    {
        None = 0,
        PropertyOrder = 1,
        CategoryOrder = 2,

        CategoryName = 4,
        PropertyDisplayName = 8,

        Default = PropertyOrder | CategoryOrder | CategoryName | PropertyDisplayName,
    }
}
