/*
 * Flags for removing a child. Default is 253, every bit from Unsite through RaiseChildRemoved
 * (1+4+8+16+32+64+128), and DefaultMove is None.
 */
using System;

namespace Privivan.Ui
{
    //--------------------------------------------------------------------------------
    [Serializable()]
    public enum EChildRemoveOptions : ushort
    {
        //--------------------------------------------------------------------------------
        None = 0,

        Unsite = 1,

        RaiseParentChildIndexChanging = 4,
        RaiseParentChildIndexChanged = 8,

        RaiseParentRemoving = 16,
        RaiseParentRemoved = 32,

        RaiseChildRemoving = 64,
        RaiseChildRemoved = 128,

        Default = 253,
        DefaultMove = None,
    }
}
