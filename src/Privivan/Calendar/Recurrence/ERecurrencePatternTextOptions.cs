using System;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Options that control the recurrence pattern text.
	/// </summary>
	[Flags]
	[Serializable]
	public enum ERecurrencePatternTextOptions : byte
	{
		/// <summary>
		/// No options.
		/// </summary>
		None = 0,
		/// <summary>
		/// Include time.
		/// </summary>
		Time = 1,
		/// <summary>
		/// Default options (alias of "Time").
		/// </summary>
		Default = Time,
		/// <summary>
		/// Not include time.
		/// </summary>
		NoTime = None
	}
}
