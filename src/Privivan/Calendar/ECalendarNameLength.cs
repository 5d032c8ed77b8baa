#region Using Directives
using System.ComponentModel;
#endregion

namespace Privivan.Calendar
{
	/// <summary>
	/// Options for formatting a month or day name
	/// </summary>
	[DefaultValue( ECalendarNameLength.Long )]
	public enum ECalendarNameLength : byte
	{
		/// <summary>
		/// Full month or day name
		/// </summary>
		Long,

		/// <summary>
		/// Short month or day name.
		/// </summary>
		Short,

		/// <summary>
		/// Minimum month or day name.
		/// </summary>
		Minimum
	}
}
