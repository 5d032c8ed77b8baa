/*
 * File state flags. New shares the value zero with None, so a new file has no bits set.
 */
using System;

namespace Belribex.ImagePrint.Client.Data;

[Serializable]
[Flags]
public enum EBritetecFileState : byte
{
    None = 0x00,
    New = None,
    LoadedFromFile = 0x01,
    Saved = 0x02
}
