/*
 * Computes weekly occurrences in the range's local time zone from a set of weekdays and a week
 * Interval. Occurrence indexes run across the listed days in array order, starting from the first
 * listed day on or after the range start; an index is split into whole weeks and a position in the
 * array. Extra weeks are then added for every week boundary crossed, so only every Interval-th
 * week is used. The reverse lookup estimates an index from the week count and steps forward with
 * the same date calculation until it reaches the target day. The texts list the chosen days in the
 * order of the culture's week.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

using Privivan.Collections;
using Privivan.Globalization;
using Privivan.Resource;

#endregion

namespace Privivan.Calendar.Recurrence
{
	[Serializable]
	public sealed class WeeklyRecurrenceCalculator : IntervalRecurrenceCalculator
	{
		public WeeklyRecurrenceCalculator()
			: base()
		{
		}

		#region RecurrenceCalculator Overrides

		/// <summary>
		/// Only negative indexes are rejected; there is no upper limit here, and the method returns
		/// true for every non-negative index.
		/// </summary>
		protected override bool TryGetOccurenceStartDateUtcCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc)
		{
			if (intOccurenceIndex < 0)
				throw new ArgumentOutOfRangeException("intOccurenceIndex");

			#region Parametros

			IWeeklyRecurrencePattern objWeeklyRecurrencePattern = (IWeeklyRecurrencePattern)objRecurrencePattern;

			ECalendarDayOfWeek[] arrCurrentRecurrencyDays = this.GetRecurrencyDays(objWeeklyRecurrencePattern);

			// Weekdays are judged on the local calendar of the range's time zone, not on UTC.
			DateTime dtRangeStartDateTimeLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);

			DateTime dtCurrentOccurenceDateTimeLocal = dtRangeStartDateTimeLocal;
			dtCurrentOccurenceDateTimeLocal.AddDays((int)objRange.FirstDayOfWeek - (int)dtRangeStartDateTimeLocal.DayOfWeek);

			#endregion

			// Moves the date to the first listed day on or after it and returns that day's
			// position in the array; occurrence 0 falls on that date.
			int intCurrentRecurrencyDayIndex = this.AdjustStartDateLocalToRecurrencyDays(arrCurrentRecurrencyDays, ref dtCurrentOccurenceDateTimeLocal);

			// Offsets the index by the start's position so that weeks and positions are counted
			// from the first listed day. With three days, start position 2 and index 2: (2 + 2) /
			// 3 = 1 week and 4 % 3 = position 1.
			int intWeekNumber = (intOccurenceIndex + intCurrentRecurrencyDayIndex) / arrCurrentRecurrencyDays.Length;
			int intNextRecurrencyDayIndex = (intOccurenceIndex + intCurrentRecurrencyDayIndex) % arrCurrentRecurrencyDays.Length;

			// The difference can be negative when the target position comes before the start's
			// position; the whole weeks added next make up for it.
			int intDaysToAdd = (int)arrCurrentRecurrencyDays[intNextRecurrencyDayIndex] - (int)arrCurrentRecurrencyDays[intCurrentRecurrencyDayIndex];

			// The days to the occurrence if the pattern occurred every week.
			intDaysToAdd += CalendarUtility.DaysInWeek * intWeekNumber;

			// Each week boundary crossed on the way, counted with the range's first day of the
			// week, skips Interval - 1 weeks. Example: Monday weeks, Interval 2, Sunday and Monday
			// from Sunday 8 March: Monday 9 March is in the next week, so it moves to 16 March.
			int intWeeksCrossed = (CalendarUtility.DayOfWeekOffset(dtCurrentOccurenceDateTimeLocal.DayOfWeek, CalendarUtility.ToDayOfWeek(objRange.FirstDayOfWeek)) + intDaysToAdd) / CalendarUtility.DaysInWeek;
			intDaysToAdd += CalendarUtility.DaysInWeek * intWeeksCrossed * (objWeeklyRecurrencePattern.Interval - 1);

			dtCurrentOccurenceDateTimeLocal = dtCurrentOccurenceDateTimeLocal.AddDays(intDaysToAdd);

			// AddDays keeps the local time of day of the range start, and the conversion back to
			// UTC goes through the same time zone.
			dtOutOccurenceStartDateUtc = objRange.TimeZone.ToUniversalTime(dtCurrentOccurenceDateTimeLocal);

			return true;
		}

		/// <summary>
		/// When no listed day falls on or after the date's weekday, it jumps to the first listed
		/// day of the following week and reports position 0. Day differences come from the numeric
		/// values of ECalendarDayOfWeek and DayOfWeek.
		/// </summary>
		private int AdjustStartDateLocalToRecurrencyDays(ECalendarDayOfWeek[] arrRecurrencyDays, ref DateTime dtStartDateLocal)
		{
			int intRecurrencyDayIndex = this.GetFirstRecurrenceDayIndex(arrRecurrencyDays, dtStartDateLocal);
			if (intRecurrencyDayIndex < 0)
			{
				intRecurrencyDayIndex = 0;
				int intDaysToAdd = CalendarUtility.DaysInWeek - (int)dtStartDateLocal.DayOfWeek + (int)arrRecurrencyDays[intRecurrencyDayIndex];
				dtStartDateLocal = dtStartDateLocal.AddDays(intDaysToAdd);
			}
			else
			{
				int intDaysToAdd = (int)arrRecurrencyDays[intRecurrencyDayIndex] - (int)dtStartDateLocal.DayOfWeek;
				dtStartDateLocal = dtStartDateLocal.AddDays(intDaysToAdd);
			}

			return intRecurrencyDayIndex;
		}

		/// <summary>
		/// Finds the first index whose occurrence falls on or after the local calendar day of the
		/// given time.
		/// </summary>
		protected override bool TryGetOccurenceIndexCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext, RecurrenceRange objRange, DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex)
		{
			#region Parametros

			IWeeklyRecurrencePattern objWeeklyRecurrencePattern = (IWeeklyRecurrencePattern)objRecurrencePattern;

			DateTime dtRangeStartDateTimeLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);
			DateTime dtOccurenceDateTimeLocal = objRange.TimeZone.ToLocalTime(dtOccurenceStartDateUtc);

			ECalendarDayOfWeek[] arrRecurrencyDayIndexes = this.GetRecurrencyDays(objWeeklyRecurrencePattern);

			#endregion

			// After adjustment this is the date of occurrence 0, so the check below compares
			// against the first occurrence and not the raw range start.
			this.AdjustStartDateLocalToRecurrencyDays(arrRecurrencyDayIndexes, ref dtRangeStartDateTimeLocal);

			//Check if the given date/time is lower or equal than the pattern's start date/time:

			if (dtOccurenceDateTimeLocal <= dtRangeStartDateTimeLocal)
			{
				intOutOccurenceIndex = 0;
				return true;
			}

			// Starts a whole cycle of Interval weeks before the week of the date, which is never
			// past the index sought, and steps on to the first occurrence on or after its day.
			DayOfWeek intFirstDayOfWeek = CalendarUtility.ToDayOfWeek(objRange.FirstDayOfWeek);
			int intTotalWeeks = CalendarUtility.GetWeeks(CalendarUtility.GetFirstDateOfWeek(dtRangeStartDateTimeLocal, intFirstDayOfWeek), CalendarUtility.GetFirstDateOfWeek(dtOccurenceDateTimeLocal, intFirstDayOfWeek));

			// The estimate is clamped to 0. Example: Interval 2, 6 weeks between week starts and 3
			// listed days give (6 / 2 - 1) * 3 = 6; with fewer than Interval weeks, -1 times the
			// day count is clamped to 0.
			intOutOccurenceIndex = Math.Max(0, (intTotalWeeks / objWeeklyRecurrencePattern.Interval - 1) * arrRecurrencyDayIndexes.Length);

			DateTime dtIndexOccurenceStartDateUtc;
			// Only calendar dates are compared, so an occurrence later on the same day as the
			// given time still counts as reached.
			while (this.TryGetOccurenceStartDateUtcCore(objRecurrencePattern, objContext, objRange, intOutOccurenceIndex, out dtIndexOccurenceStartDateUtc)
				&& objRange.TimeZone.ToLocalTime(dtIndexOccurenceStartDateUtc).Date < dtOccurenceDateTimeLocal.Date)
			{
				intOutOccurenceIndex++;
			}

			return true;
		}

		/// <summary>
		/// Returns the first position, in array order, whose day is on or after the date's weekday,
		/// or -1 when all listed days are earlier.
		/// </summary>
		private int GetFirstRecurrenceDayIndex(ECalendarDayOfWeek[] arrRecurrenceDays, DateTime dtStartDateLocal)
		{
			ECalendarDayOfWeek enmParentDay = CalendarUtility.FromDayOfWeek(dtStartDateLocal.DayOfWeek);
			for (int i = 0; i < arrRecurrenceDays.Length; i++)
			{
				if (arrRecurrenceDays[i] >= enmParentDay)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// The order of this array fixes which position each occurrence index maps to.
		/// </summary>
		private ECalendarDayOfWeek[] GetRecurrencyDays(IWeeklyRecurrencePattern objRecurrencePattern)
		{
			return CalendarUtility.GetDayOfWeek(objRecurrencePattern.DaysOfTheWeek);
		}

		protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
		{
			base.ValidateCore(objRecurrencePattern, objContext);

			// No day flags would leave the days array empty, and the position and week arithmetic
			// divides by its length.
			if ((ushort)((IWeeklyRecurrencePattern)objRecurrencePattern).DaysOfTheWeek == 0)
				throw new RecurrencePatternException("At least one day of the week must be specified!");
		}

		protected override sealed string GetRecurrencePatternTexNameCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			return UIResourceManager.GetString<WeeklyRecurrenceCalculator>("pattern_weekly_name", objCulture);
		}

		/// <summary>
		/// The days text is built from a resource chosen by day count and is then placed as {1} in
		/// the interval or single template, with the interval as {0}.
		/// </summary>
		protected override sealed string GetRecurrencePatternTextOccursCore(IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
		{
			IWeeklyRecurrencePattern objWeeklyRecurrencePattern = (IWeeklyRecurrencePattern)objRecurrencePattern;

			ResourceManager objResourceManager = UIResourceManager.Current[typeof(WeeklyRecurrenceCalculator)];

			DayOfWeek enmFirstDayOfWeek = CalendarUtility.GetFirstDayOfWeek(objCulture);
			List<DayOfWeek> lstDaysOfWeek = RecurrencePatternUtility.GetDaysOfWeek(objWeeklyRecurrencePattern.DaysOfTheWeek);
			// Sorting from the culture's first day of the week lists the days in the order of the
			// reader's own week, not in flag order.
			lstDaysOfWeek.Sort(new DayOfWeekComparer(enmFirstDayOfWeek, ListSortDirection.Ascending));
			StringList lstWeekDayNames = new StringList(lstDaysOfWeek.Count);

			for (int i = 0; i < lstDaysOfWeek.Count; i++)
			{
				string strDayName = RecurrencePatternUtility.GetWeekdayName(lstDaysOfWeek[i]);
				lstWeekDayNames.Add(strDayName);
			}

			// Chooses one key per day count, such as pattern_weekly_days3 for three days, so the
			// template has as many placeholders as there are names.
			string strResourceKeName = "pattern_weekly_days" + lstDaysOfWeek.Count;
			string strRecurrenceDaysText = String.Format(objResourceManager.GetString(strResourceKeName, objCulture), lstWeekDayNames.ToArray());

			return String.Format(objResourceManager.GetString(objWeeklyRecurrencePattern.Interval > 1 ? "pattern_weekly_interval" : "pattern_weekly_single", objCulture), objWeeklyRecurrencePattern.Interval.ToString(objCulture), strRecurrenceDaysText);
		}
		#endregion
	}
}
