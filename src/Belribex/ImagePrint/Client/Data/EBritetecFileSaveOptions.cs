/*
 * Save options in which Save equals None, so a plain save sets no bits.
 */
using System;

namespace Belribex.ImagePrint.Client.Data;

[Serializable]
[Flags]
public enum EBritetecFileSaveOptions : byte
{
    None = 0x00,
    Save = None,
    SaveAs = 0x01,
    Sync = 0x02
}
