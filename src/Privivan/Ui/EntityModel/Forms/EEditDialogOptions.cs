/*
 * Byte bit flags for ShowEditDialog; AddNew lets an empty selection pass its check.
 */
using System;

namespace Privivan.Ui.EntityModel.Forms {
    [Flags]
    public enum EEditDialogOptions : byte {
	    None=0,
	    AddNew=1<<0,
	    MultiEdit=1<<1,
    }
}
