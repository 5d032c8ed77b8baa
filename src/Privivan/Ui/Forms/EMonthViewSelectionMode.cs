/*
 * Serializable byte values for month view selection modes, with Manual as zero.
 */
using System;

namespace Privivan.Ui.Forms {
	[Serializable]
	public enum EMonthViewSelectionMode : byte {
		Manual = 0,
		Day = 1,
		WorkWeek = 2,
		Week = 3,
		Month = 4
	}
}
