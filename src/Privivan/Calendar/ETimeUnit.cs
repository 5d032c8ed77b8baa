#region Using Directives
using System;
using System.ComponentModel;
using System.Globalization;

using Privivan.ComponentModel.Design;
using Privivan.Globalization;
using Privivan.ComponentModel;
#endregion

namespace Privivan.Calendar
{
	/// <summary>
	/// Different time units.
	/// </summary>
	[Serializable]
	[TypeConverter( typeof ( EnumResourceConverter ) )]
	[Editor( typeof ( EnumResourceEditor ), typeof ( System.Drawing.Design.UITypeEditor ) )]
	public enum ETimeUnit : byte
	{
		/// <summary>
		/// No unit.
		/// </summary>
		[Browsable( false )]																																					
		None = 0,																																								

		/// <summary>
		/// Number of minutes.
		/// </summary>
		[Resource.StringResource( typeof(DurationUtility), "minutes", Default = true )]
		[Resource.StringResource( typeof(DurationUtility), "minutes_plural", Plural = true )]
		[Resource.StringResource( typeof(DurationUtility), "minutes_short1" )]
		[Resource.StringResource( typeof(DurationUtility), "minutes_short2" )]
		Minutes = 1,																																							

		/// <summary>
		/// Number of hours.
		/// </summary>
		[Resource.StringResource( typeof(DurationUtility), "hours", Default = true )]
		[Resource.StringResource( typeof(DurationUtility), "hours_plural", Plural = true )]
		[Resource.StringResource( typeof(DurationUtility), "hours_short1" )]
		[Resource.StringResource( typeof(DurationUtility), "hours_short2" )]
		Hours = 2,																																								

		/// <summary>
		/// Number of days.
		/// </summary>
		[Resource.StringResource( typeof(DurationUtility), "days", Default = true )]
		[Resource.StringResource( typeof(DurationUtility), "days_plural", Plural = true )]
		[Resource.StringResource( typeof(DurationUtility), "days_short1" )]
		[Resource.StringResource( typeof(DurationUtility), "days_short2" )]
		Days = 3,																																								

		/// <summary>
		/// Number of weeks.
		/// </summary>
		[Resource.StringResource( typeof(DurationUtility), "weeks", Default = true )]
		[Resource.StringResource( typeof(DurationUtility), "weeks_plural", Plural = true )]
		[Resource.StringResource( typeof(DurationUtility), "weeks_short1" )]
		[Resource.StringResource( typeof(DurationUtility), "weeks_short2" )]
		Weeks = 4,																																								

		/// <summary>
		/// Number of months.
		/// </summary>
		[Resource.StringResource( typeof(DurationUtility), "months", Default = true )]
		[Resource.StringResource( typeof(DurationUtility), "months_plural", Plural = true )]
		[Resource.StringResource( typeof(DurationUtility), "months_short1" )]
		[Resource.StringResource( typeof(DurationUtility), "months_short2" )]
		Months = 5,																																								

		/// <summary>
		/// Number of years.
		/// </summary>
		[Resource.StringResource( typeof(DurationUtility), "years", Default = true )]
		[Resource.StringResource( typeof(DurationUtility), "years_plural", Plural = true )]
		[Resource.StringResource( typeof(DurationUtility), "years_short1" )]
		[Resource.StringResource( typeof(DurationUtility), "years_short2" )]
		Years = 6																																								
	}
}
