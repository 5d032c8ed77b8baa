/*
 * Bit flags stored in a ushort; AllowEdit and AllowDelete occupy separate bits, so they combine.
 */
using System;

namespace Privivan.Ui.EntityModel.Forms {
    [Flags]
    public enum EContextMenuOptions : ushort {
        None=0,
        AllowEdit=1<<0,
        AllowDelete=1<<1,
    }
}
