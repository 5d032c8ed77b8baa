/*
 * Serializable byte values for timeline units, numbered from days up to years.
 */
using System;
namespace Privivan.Ui.Forms {
	[Serializable]
	public enum ETimelineUnit : byte {
		None = 0,
		Days = 0,
		Weeks = 1,
		Months = 2,
		Quarters = 3,
		Years = 4,
	}
}
