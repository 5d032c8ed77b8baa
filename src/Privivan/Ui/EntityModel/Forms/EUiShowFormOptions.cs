/*
 * Byte bit flags for ShowNormalForm; Default aliases None, so both equal zero.
 */
using System;

namespace Privivan.Ui.EntityModel.Forms {

    [Flags]
    public enum EUiShowFormOptions : byte {
        None=0,
        AllowMultiple=1<<0,
        AllowTransactionRollback=1<<1,

        Default=None,
    }
}
