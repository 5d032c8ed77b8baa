/*
 * Byte values for how a recurrence range ends, marked with NoEndDate as default.
 */
using System;

namespace Privivan.Ui.Forms {
	[ Serializable, System.ComponentModel.DefaultValue( ERecurrenceRangeType.NoEndDate ) ]
	public enum ERecurrenceRangeType : byte {
		NoEndDate = 0,
		Occurences = 1,
		EndBy = 2,
	}
}
