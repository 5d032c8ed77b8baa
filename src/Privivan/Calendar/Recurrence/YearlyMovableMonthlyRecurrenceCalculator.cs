/*
 * Base for yearly movable calculators tied to one month of the year. Its validation runs the
 * inherited checks and then DateUtility.ValidateMonth on the pattern's Month as an integer.
 */
namespace Privivan.Calendar.Recurrence;
using Privivan.Globalization;
using System;

[Serializable]
public abstract class YearlyMovableMonthlyRecurrenceCalculator : YearlyMovableRecurrenceCalculator
{
    public YearlyMovableMonthlyRecurrenceCalculator() { }

    protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
    {
        base.ValidateCore(objRecurrencePattern, objContext);
        DateUtility.ValidateMonth((int)((IYearlyMovableMonthlyRecurrencePattern)objRecurrencePattern).Month);
    }
}
