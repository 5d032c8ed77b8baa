/*
 * Schedules month-based patterns whose day in each month is computed rather than fixed, plus an
 * optional DayOffset shift. Subclasses supply only the base day for the month of a given local
 * date. This class turns that base day into occurrence start times by index, and maps a time back
 * to an index. Both directions first run AdjustStartDateLocal on the range start, so occurrence 0
 * is the first shifted day on or after the start date. Both also count months between base days,
 * before DayOffset is added.
 */
namespace Privivan.Calendar.Recurrence;
using System;

[Serializable]
public abstract class MonthlyMovableRecurrenceCalculator : MovableRecurrenceCalculator
{
    /// <summary>
    /// Must produce the movable base day, before DayOffset, for the month of dtStartDateLocal. A
    /// true result means the output is usable.
    /// </summary>
    protected abstract bool GetMonthlyMovableStartDateLocalCore(
        IMonthlyMovableRecurrencePattern objRecurrencePattern,
        IValidateContext objContext, RecurrenceRange objRange,
        DateTime dtStartDateLocal, out DateTime bOutMovableStartDateLocal);

    /// <summary>
    /// Index 0 uses the adjusted start. Other indices add whole months to its base day, before
    /// DayOffset, and then recompute the movable day, because adding months to a weekday-based
    /// date would not keep the weekday. A false result from the subclass is passed on, with the
    /// output left at MinValue.
    /// </summary>
    protected override bool TryGetOccurenceStartDateUtcCore(
        IRecurrencePattern objRecurrencePattern,
        IValidateContext objContext, RecurrenceRange objRange,
        int intOccurenceIndex, out DateTime dtOutOccurenceStartDateUtc)
    {
        dtOutOccurenceStartDateUtc = DateTime.MinValue;
        IMonthlyMovableRecurrencePattern objMonthlyMovableRecurrencePattern =
            (IMonthlyMovableRecurrencePattern)objRecurrencePattern;

        // The range start is taken in the range's time zone, so month boundaries and days are
        // local.
        DateTime dtStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);
        AdjustStartDateLocal(objMonthlyMovableRecurrencePattern, objContext, objRange, ref dtStartDateLocal);
        if (intOccurenceIndex == 0)
        {
            dtOutOccurenceStartDateUtc = objRange.TimeZone.ToUniversalTime(dtStartDateLocal);
            return true;
        }

        // Example: a base day of 10 March with DayOffset 2 gives a start of 12 March. For index 1
        // and Interval 1, the shift is undone to get 10 March, which moves to 10 April. The
        // subclass then finds April's own base day, and the 2 days are added back.
        DateTime dtOccurenceDateLocal = dtStartDateLocal.AddDays(-objMonthlyMovableRecurrencePattern.DayOffset).AddMonths(
            intOccurenceIndex * objMonthlyMovableRecurrencePattern.Interval);

        DateTime dtOccrenceStartDateReferLocal = DateTime.MinValue;
        if (!GetMonthlyMovableStartDateLocalCore(
            objMonthlyMovableRecurrencePattern, objContext, objRange, dtOccurenceDateLocal,
            out dtOccrenceStartDateReferLocal))
        {
            return false;
        }

        dtOccrenceStartDateReferLocal = dtOccrenceStartDateReferLocal.AddDays(objMonthlyMovableRecurrencePattern.DayOffset);
        dtOutOccurenceStartDateUtc = objRange.TimeZone.ToUniversalTime(dtOccrenceStartDateReferLocal);
        return true;
    }

    /// <summary>
    /// Moves a local date to the first shifted movable day on or after its date part. That is the
    /// base day of the date's month plus DayOffset, or the next month's shifted day if this month's
    /// is already past. Example: a start on the 20th whose month's base day is the 10th, with no
    /// offset, moves to the next month's base day. If the subclass fails, the method returns false;
    /// after the second lookup the date holds whatever the subclass assigned.
    /// </summary>
    private bool AdjustStartDateLocal(
        IMonthlyMovableRecurrencePattern objRecurrencePattern, IValidateContext objContext,
        RecurrenceRange objRange, ref DateTime dtStartDateLocal)
    {
        DateTime dtMovableStartDateLocal = DateTime.MinValue;
        if (!GetMonthlyMovableStartDateLocalCore(
            objRecurrencePattern, objContext, objRange, dtStartDateLocal, out dtMovableStartDateLocal))
        {
            return false;
        }

        DateTime dtResult = dtMovableStartDateLocal.AddDays(objRecurrencePattern.DayOffset);
        // Only the date parts are compared, so a shifted day equal to the start date is kept even
        // when its time is earlier.
        if (dtResult.Date < dtStartDateLocal.Date)
        {
            // AddMonths clamps the day, for example 31 January becomes the end of February, so the
            // date stays inside the next month.
            DateTime dtNextMonthStartDateLocal = dtStartDateLocal.AddMonths(1);
            if (!GetMonthlyMovableStartDateLocalCore(
                objRecurrencePattern, objContext, objRange, dtNextMonthStartDateLocal,
                out dtStartDateLocal))
            {
                return false;
            }
            dtStartDateLocal = dtStartDateLocal.AddDays(objRecurrencePattern.DayOffset);
        }
        else
        {
            dtStartDateLocal = dtResult;
        }

        return true;
    }

    protected override bool TryGetOccurenceIndexCore(
        IRecurrencePattern objRecurrencePattern,
        IValidateContext objContext, RecurrenceRange objRange,
        DateTime dtOccurenceStartDateUtc, out int intOutOccurenceIndex)
    {
        intOutOccurenceIndex = -1;
        IMonthlyMovableRecurrencePattern objMonthlyMovableRecurrencePattern =
            (IMonthlyMovableRecurrencePattern)objRecurrencePattern;

        DateTime dtOccurenceStartDateLocal = objRange.TimeZone.ToLocalTime(dtOccurenceStartDateUtc);
        DateTime dtStartDateLocal = objRange.StartDateTime.ToLocalTime(objRange.TimeZone);

        if (!AdjustStartDateLocal(objMonthlyMovableRecurrencePattern, objContext, objRange, ref dtStartDateLocal))
        {
            return false;
        }

        // Any time at or before the adjusted first occurrence maps to index 0, including times
        // before the range start.
        if (dtOccurenceStartDateLocal <= dtStartDateLocal)
        {
            intOutOccurenceIndex = 0;
            return true;
        }

        // The target is moved forward to its own next occurrence day, so a time between
        // occurrences counts toward the following one.
        AdjustStartDateLocal(objMonthlyMovableRecurrencePattern, objContext, objRange, ref dtOccurenceStartDateLocal);

        // Months are counted between the base days, before DayOffset, as the occurrences are.
        dtOccurenceStartDateLocal = dtOccurenceStartDateLocal.AddDays(-objMonthlyMovableRecurrencePattern.DayOffset);
        dtStartDateLocal = dtStartDateLocal.AddDays(-objMonthlyMovableRecurrencePattern.DayOffset);
        // Year times months-per-year plus month gives a linear month number, so the difference
        // works across year ends.
        int intMonthDiff = (dtOccurenceStartDateLocal.Year * CalendarUtility.MonthsInYear + dtOccurenceStartDateLocal.Month) - (dtStartDateLocal.Year * CalendarUtility.MonthsInYear + dtStartDateLocal.Month);

        // Rounding up to a multiple of Interval picks the next month that holds an occurrence.
        // Example: Interval 3 and a difference of 4 become 6, which gives index 2.
        if ((intMonthDiff % objMonthlyMovableRecurrencePattern.Interval) != 0)
        {
            int intMonthLeft = objMonthlyMovableRecurrencePattern.Interval - (intMonthDiff % objMonthlyMovableRecurrencePattern.Interval);
            intMonthDiff += intMonthLeft;
        }

        intOutOccurenceIndex = intMonthDiff / objMonthlyMovableRecurrencePattern.Interval;
        return true;
    }
}
