/*
 * Tells whether a selection is a date range (0) or an appointment (1).
 */
using System;

namespace Privivan.Ui.Forms {
	[Serializable]
	public enum ESelectionType : byte {
		DateRange = 0,
		Appointment = 1
	}
}
