/*
 * Flag set of recurrence editor options; pattern choices use the low four bits and range choices
 * use higher bits, so both can be combined with bitwise OR.
 */
using System;

namespace Privivan.Ui.Forms {

	[Serializable]
	[System.Flags]
	public enum ERecurrencePatternEditorShowOptions : short {
		None = 0,

		PatternDaily = 0x0001,
		PatternWeekly = 0x0002,
		PatternMonthly = 0x0004,
		PatternYearly = 0x0008,

		PatternAll = PatternDaily | PatternWeekly | PatternMonthly | PatternYearly,

		RangeNoEndDate = 0x0400,
		RangeOccurences = 0x0800,
		RangeEndBy = 0x1000,

		RangeAll = RangeNoEndDate | RangeOccurences | RangeEndBy,

		/// <summary>
		/// With PatternAll 0x000F and RangeAll 0x1C00, All is 0x1C0F, which Default also takes.
		/// </summary>
		All = PatternAll | RangeAll,
		Default = All
	} // ERecurrencePatternEditorShowOptions
}
