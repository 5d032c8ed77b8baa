/*
 * Flag sets for creating shape pages and shapes. The default names cover opening an existing shape
 * (no bits set) and creating one.
 */
using System;

namespace Belribex.ImagePrint.Client.Data;

[Flags]
public enum EBritetecCreateShapePageOptions : byte
{
    None = 0x00,

    SupportsPathFinder = 0x01,

    Default = None
}

[Flags]
[Serializable]
public enum EBritetecShapeCreateOptions : byte
{
    None = 0x00,
    UniqueId = 0x01,
    New = 0x02,

    DefaultOpen = None,
    /// <summary>
    /// Sets both bits, value 0x03, so a new shape gets a unique id and is marked new.
    /// </summary>
    DefaultNew = UniqueId | New
}
