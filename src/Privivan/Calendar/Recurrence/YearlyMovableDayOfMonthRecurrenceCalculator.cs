/*
 * Base for yearly movable patterns with a fixed day of month. Its validation adds a
 * DateUtility.ValidateDay check on DayOfMonth after the month and other checks of the base
 * classes.
 */
namespace Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using System;

[Serializable]
public abstract class YearlyMovableDayOfMonthRecurrenceCalculator : YearlyMovableMonthlyRecurrenceCalculator
{
    public YearlyMovableDayOfMonthRecurrenceCalculator() { }

    protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
    {
        base.ValidateCore(objRecurrencePattern, objContext);
        DateUtility.ValidateDay(((IYearlyMovableDayOfMonthRecurrencePattern)objRecurrencePattern).DayOfMonth);
    }
}
