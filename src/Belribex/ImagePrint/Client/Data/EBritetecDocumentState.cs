/*
 * Bit flags for what a document is currently doing. Several can be set at once, and None means no
 * activity bit is set.
 */
using System;
using System.ComponentModel;

namespace Belribex.ImagePrint.Client.Data;

[Serializable]
[Flags]
[DefaultValue(EBritetecDocumentState.None)]
public enum EBritetecDocumentState : byte
{
    None = 0x00,
    Loading = 0x01,
    Saving = 0x02,
    Calculating = 0x04,
    Undoing = 0x08
}
