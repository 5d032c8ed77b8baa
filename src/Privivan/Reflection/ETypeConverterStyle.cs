/*
 * Serializable byte enum choosing between the Default (0) and Custom (1) type converter styles.
 */
using System;
using System.ComponentModel.Design;

namespace Privivan.Reflection
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum ETypeConverterStyle : byte
    {
        //--------------------------------------------------------------------------------
        Default = 0,

        Custom = 1,
    }
}
