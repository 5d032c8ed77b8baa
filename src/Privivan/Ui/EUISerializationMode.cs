/*
 * Serialization mode, stored as a byte: None (0), Add (1) or Properties (2).
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EUISerializationMode : byte
    {
        None = 0,
        Add,
        Properties,
    }
}
