using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// Contains a single rule from an IANA zoneinfo file.
	/// </summary>
	public class TzRule :
		TzItem
	{
		#region Constants/Member Variables/Constructors/Destructors/Operators

		/// <summary>
		/// The name of the rule as specified in the zoneinfo line.
		/// </summary>
		private string				m_strRuleName;


		/// <summary>
		/// The first year the rule applies to. May also contain <see cref="Int32.MinValue"/>.
		/// </summary>
		private int					m_intFromYear;


		/// <summary>
		/// The last year the rule applies to. May also contain <see cref="Int32.MaxValue"/>.
		/// </summary>
		private int					m_intToYear;


		/// <summary>
		/// The year the rule applies to in string form.
		/// </summary>
		private string				m_strYearType;


		/// <summary>
		/// The month the rule applies to.
		/// </summary>
		private ETzMonth			m_intMonth;


		/// <summary>
		/// The specification type of the day in the month.
		/// </summary>
		private ETzDayType			m_intDayType;


		/// <summary>
		/// The day of the month.
		/// </summary>
		private int					m_intDayOfMonth;


		/// <summary>
		/// The day of the week for the rule.
		/// </summary>
		private ETzDayOfWeek		m_intDayOfWeek					= ETzDayOfWeek.Sunday;


		/// <summary>
		/// The time of the day the rule applies to.
		/// </summary>
		private TimeSpan			m_objTimeOfDay;


		/// <summary>
		/// The type of saved time in <see cref="TimeOfDay"/>.
		/// </summary>
		private ETzTimeKind			m_intTimeKind;


		/// <summary>
		/// The amount of time this rule adds to, or subtracts from, the standard time.
		/// </summary>
		private TimeSpan			m_objStandardTimeOffset;


		/// <summary>
		/// The abbreviated time zone this rule is for, such as: EST, PST, etc.
		/// </summary>
		private string				m_strAbbreviation;
		#endregion

		#region Methods

		/// <summary>
		/// The name of the rule as specified in the zoneinfo line.
		/// </summary>
		public string RuleName
		{
			get { return(m_strRuleName); }
			set { m_strRuleName=value; }
		}


		/// <summary>
		/// The first year the rule applies to. May also contain <see cref="Int32.MinValue"/>.
		/// </summary>
		public int FromYear
		{
			get { return(m_intFromYear); }
			set { m_intFromYear=value; }
		}


		/// <summary>
		/// The last year the rule applies to. May also contain <see cref="Int32.MaxValue"/>.
		/// </summary>
		public int ToYear
		{
			get { return(m_intToYear); }
			set { m_intToYear=value; }
		}


		/// <summary>
		/// The amount of time this rule adds to, or subtracts from, the standard time.
		/// </summary>
		public TimeSpan StandardTimeOffset
		{
			get { return(m_objStandardTimeOffset); }
			set { m_objStandardTimeOffset=value; }
		}


		/// <summary>
		/// The month the rule applies to.
		/// </summary>
		public ETzMonth Month
		{
			get { return(m_intMonth); }
			set { m_intMonth=value; }
		}


		/// <summary>
		/// The specification type of the day in the month.
		/// </summary>
		public ETzDayType DayType
		{
			get { return(m_intDayType); }
			set { m_intDayType=value; }
		}


		/// <summary>
		/// The day of the month.
		/// </summary>
		public int DayOfMonth
		{
			get { return(m_intDayOfMonth); }
			set { m_intDayOfMonth=value; }
		}


		/// <summary>
		/// The day of the week for the rule.
		/// </summary>
		public ETzDayOfWeek DayOfWeek
		{
			get { return(m_intDayOfWeek); }
			set { m_intDayOfWeek=value; }
		}


		/// <summary>
		/// The time of the day the rule applies to.
		/// </summary>
		public TimeSpan TimeOfDay
		{
			get { return(m_objTimeOfDay); }
			set { m_objTimeOfDay=value; }
		}


		/// <summary>
		/// The type of saved time in <see cref="TimeOfDay"/>.
		/// </summary>
		public ETzTimeKind TimeKind
		{
			get { return(m_intTimeKind); }
			set { m_intTimeKind=value; }
		}


		/// <summary>
		/// The abbreviated time zone this rule is for, such as: EST, PST, etc.
		/// </summary>
		public string Abbreviation
		{
			get { return(m_strAbbreviation); }
			set { m_strAbbreviation=value; }
		}


		/// <summary>
		/// The year the rule applies to in string form.
		/// </summary>
		public string YearType
		{
			get { return(m_strYearType); }
			set { m_strYearType=value; }
		}


		/// <summary>
		/// Converts the day (<see cref="DayType"/>), month (<see cref="Month"/>), and time (<see cref="TimeOfDay"/>)
		/// to an actual <see cref="DateTime"/> value for the specified year.
		/// </summary>
		/// <param name="intYear">The year to use to generate the date time.</param>
		/// <param name="intKind">The kind of the date time.</param>
		/// <returns>A <see cref="DateTime"/> value populated for the specified year.</returns>
		/// <exception cref="ArgumentException">Thrown if unable to determine a specific day from the data.</exception>
		public DateTime GetUntilDateTime(int intYear,DateTimeKind intKind)
		{
			// Open-ended years map to the DateTime limits before any date arithmetic, which would
			// overflow.
			if(intYear==Int32.MaxValue)
			{
				return(DateTime.MaxValue);
			}
			else if(intYear==Int32.MinValue)
			{
				return(DateTime.MinValue);
			}
			else if(intKind==DateTimeKind.Unspecified)
			{
				// Unspecified kind is rejected; the returned value is built with the requested
				// kind.
				throw(new System.ArgumentException("intKind cannot be "+DateTimeKind.Unspecified.ToString()));
			}

			int			intMonth		= TzItem.GetMonth(Month);
			int			intDayOfMonth	= DayOfMonth;
			int			intDaysInMonth	= DateTime.DaysInMonth(intYear,intMonth);

			// Make sure the max value for DayOfMonth is valid.
			if(intDayOfMonth>intDaysInMonth)
			{
				// Clamps days that do not exist in the given year. Example: day 29 in February
				// 2023 becomes 28.
				intDayOfMonth=intDaysInMonth;
			}

			DateTime	objUntil		= new DateTime(intYear,intMonth,intDayOfMonth,0,0,0,intKind);
			
			// Moves forward from the start day to the first matching weekday, at most six days.
			if(DayType==ETzDayType.DayOfWeekGreaterOrEqual)
			{
				for(DayOfWeek intDayOfWeek=TzItem.DayOfWeekFromTzDayOfWeek(DayOfWeek);
					objUntil.DayOfWeek!=intDayOfWeek;objUntil=objUntil.AddDays(1))
				{
				}
			}
			else if(DayType==ETzDayType.DayOfWeekLessOrEqual)
			{
				// Moves back to the nearest matching weekday on or before the start day.
				for(DayOfWeek intDayOfWeek=TzItem.DayOfWeekFromTzDayOfWeek(DayOfWeek);
					objUntil.DayOfWeek!=intDayOfWeek;objUntil=objUntil.AddDays(-1))
				{
				}
			}

			// The time of day is added without adjusting for the time kind, so "24:00" rolls over
			// to the next day.
			objUntil=objUntil.Add(TimeOfDay);

			return(objUntil);
		}
		#endregion
	}
}
