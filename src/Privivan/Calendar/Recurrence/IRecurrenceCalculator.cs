/*
 * Declares what a recurrence calculator must offer: checking a recurrence pattern, turning a
 * pattern and a RecurrenceRange into occurrence descriptors (one by index, or all inside a start
 * and end date), and building descriptive text for a pattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Privivan.Globalization;

namespace Privivan.Calendar.Recurrence
{
	/// <summary>
	/// Interface used to implement classes that can calculate events from recurrence patterns.
	/// </summary>
	public interface IRecurrenceCalculator
	{
		void Validate( IRecurrencePattern objRecurrencePattern, IValidateContext objContext );

		RecurrencePatternOccurenceDescriptor GetOccurence( IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex );

		IEnumerable<RecurrencePatternOccurenceDescriptor> GetOccurences( IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, IDateTimeUtc objIntervalStartDate, IDateTimeUtc objIntervalEndDate );

		/// <summary>
		/// Same index-based lookup as GetOccurence, but it yields only a UTC start date through the
		/// out parameter, with the bool result reporting success.
		/// </summary>
		bool TryGetOccurenceStartDateUtc( IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc );

		RecurrencePatternText GetRecurrencePatternText( 
			IRecurrencePattern objRecurrencePattern,
			CultureInfo objCulture, CultureInfo objUICulture, 
			DateTime? dtStartDateTime, DateTime? dtEndDateTime, DateTime? dtRecurrenceEndDate, 
			ERecurrencePatternTextOptions intOptions );

		/// <summary>
		/// Overload of the method above without the two culture arguments.
		/// </summary>
		RecurrencePatternText GetRecurrencePatternText( 
			IRecurrencePattern objRecurrencePattern,
			DateTime? dtStartDateTime, DateTime? dtEndDateTime, DateTime? dtRecurrenceEndDate, 
			ERecurrencePatternTextOptions intOptions );
	}
}
