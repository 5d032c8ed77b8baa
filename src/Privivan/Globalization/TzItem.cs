using System;
namespace Privivan.Globalization
{
	/// <summary>
	/// The base type for any item that is parsed out of a zoneinfo type file.
	/// </summary>
	public abstract class TzItem
	{
		#region Constants/Member Variables/Constructors/Destructors/Operators

		/// <summary>
		/// The file that contains this information. Might be null.
		/// </summary>
		private string			m_strFilename;


		/// <summary>
		/// The line number in <see cref="Filename"/> that corresponds to the entry
		/// being represented by this instance. Might be -1.
		/// </summary>
		private int				m_intLineNumber						= -1;


		/// <summary>
		/// Creates a new instance of TzItem.
		/// </summary>
		protected TzItem()
		{
		}

		
		/// <summary>
		/// Creates a new instance of TzItem.
		/// </summary>
		protected TzItem(string strFilename,int intLineNumber)
		{
			// Stores the source position so errors and entries can be traced back to the file.
			m_strFilename=strFilename;
			m_intLineNumber=intLineNumber;
		}
		#endregion

		#region Methods

		/// <summary>
		/// The file that contains this information. Might be null.
		/// </summary>
		public string Filename
		{
			get { return(m_strFilename); }
			set { m_strFilename=value; }
		}


		/// <summary>
		/// The line number in <see cref="Filename"/> that corresponds to the entry
		/// being represented by this instance. Might be -1.
		/// </summary>
		public int LineNumber
		{
			get { return(m_intLineNumber); }
			set { m_intLineNumber=value; }
		}


		/// <summary>
		/// Converts the enumerated month to an integer index from 1 to 12 for use
		/// in a call to the <see cref="DateTime"/> constructor, etc.
		/// </summary>
		/// <param name="intMonth">The month to convert.</param>
		/// <returns>
		/// 1 for <see cref="ETzMonth.January"/>, 2 for <see cref="ETzMonth.February"/>,
		/// etc. to 12 for <see cref="ETzMonth.December"/>.
		/// </returns>
		public static int GetMonth(ETzMonth intMonth)
		{
			// None has no month number, so it is rejected rather than passed on as zero.
			if(intMonth==ETzMonth.None)
			{
				throw(new System.ArgumentException("Invalid month!","intMonth"));
			}

			// Relies on ETzMonth values being numbered 1 to 12 in calendar order.
			return((int)intMonth);
		}


		/// <summary>
		/// Converts a <see cref="ETzDayOfWeek"/> value to it's corresponding <see cref="DayOfWeek"/>
		/// enumeration value.
		/// </summary>
		/// <param name="intDayOfWeek">The value to convert.</param>
		/// <returns>The corresponding <see cref="DayOfWeek"/> value.</returns>
		/// <exception cref="ArgumentException">Thrown if the day of week cannot be mapped.</exception>
		public static DayOfWeek DayOfWeekFromTzDayOfWeek(ETzDayOfWeek intDayOfWeek)
		{
			switch(intDayOfWeek)
			{
				case ETzDayOfWeek.Sunday:
					return(DayOfWeek.Sunday);

				case ETzDayOfWeek.Monday:
					return(DayOfWeek.Monday);

				case ETzDayOfWeek.Tuesday:
					return(DayOfWeek.Tuesday);

				case ETzDayOfWeek.Wednesday:
					return(DayOfWeek.Wednesday);

				case ETzDayOfWeek.Thursday:
					return(DayOfWeek.Thursday);

				case ETzDayOfWeek.Friday:
					return(DayOfWeek.Friday);

				case ETzDayOfWeek.Saturday:
					return(DayOfWeek.Saturday);
			}

			// None and any other unmapped value are rejected here.
			throw(new System.ArgumentException("Invalid day of week!","intDayOfWeek"));
		}
		#endregion
	}
}
