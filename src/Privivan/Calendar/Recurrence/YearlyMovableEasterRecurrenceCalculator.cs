/*
 * Computes the Easter date of a year by one of three methods, uses it as the yearly movable day,
 * and validates and describes such patterns. The override takes the year of the given local date
 * and computes Easter as a day count from March. The result keeps the input's local time of day.
 * CalculateEasterDateLocal throws for any method other than the three it handles, and ValidateCore
 * rejects None up front.
 */
namespace Privivan.Calendar.Recurrence;
using System;
using System.Globalization;

[Serializable]
public sealed class YearlyMovableEasterRecurrenceCalculator : YearlyMovableRecurrenceCalculator
{
    public const int MINIMUM_JULIAN_EASTER_YEAR = 326;
    public const int MINIMUM_GREGORIAN_EASTER_YEAR = 1583;
    public const int MAXIMUM_GREGORIAN_EASTER_YEAR = 4099;

    public YearlyMovableEasterRecurrenceCalculator() { }

    protected override bool GetYearlyMovableStartDateLocalCore(
        IYearlyMovableRecurrencePattern objRecurrencePattern,
        IValidateContext objContext, RecurrenceRange objRange,
        DateTime dtStartDateTimeLocal, bool bIsCurrentYear, out DateTime bOutMovableStartDateLocal)
    {
        IYearlyMovableEasterRecurrencePattern objYearlyMovableEasterRecurrencePattern =
            (IYearlyMovableEasterRecurrencePattern)objRecurrencePattern;

        // Only the year of the input picks the Easter date. The result then takes the input's
        // hour, minute, second and millisecond.
        DateTime dtEaster = CalculateEasterDateLocal(dtStartDateTimeLocal.Year, objYearlyMovableEasterRecurrencePattern.EasterMethod);
        bOutMovableStartDateLocal = new DateTime(dtEaster.Year, dtEaster.Month, dtEaster.Day, dtStartDateTimeLocal.Hour, dtStartDateTimeLocal.Minute, dtStartDateTimeLocal.Second, dtStartDateTimeLocal.Millisecond, DateTimeKind.Unspecified);
        return true;
    }

    private static DateTime CalculateEasterDateLocal(int intYear, ECalendarEasterCalculationMethod intEasterMethod)
    {
        int intEasterMonth = 0;
        int intX = 0;
        int intA = 0;
        int intB = 0;
        int intC = 0;
        int intD = 0;

        // intC1 is the year divided by 100 and intA1 is the remainder of the year divided by 19;
        // every method uses both.
        int intC1 = intYear / 100;
        int intA1 = intYear % 19;
        if (intEasterMethod == ECalendarEasterCalculationMethod.JulianOriginal ||
            intEasterMethod == ECalendarEasterCalculationMethod.GregorianOrthodox)
        {
            // This branch yields intEasterMonth as a count of days from a March base. Example for
            // 2024: intA1 is 10, which gives intX 46, intA 6, intB 6, intC 2, intD 7 and a count
            // of 53.
            intX = (225 - 11 * intA1) % 30 + 21;
            intA = (intX - 19) % 7;
            intB = (40 - intC1) % 7;
            int intC2 = intYear % 100;
            intC = (intC2 + intC2 / 4) % 7;
            intD = (20 - intA - intB - intC) % 7 + 1;
            intEasterMonth = intX + intD;

            // The Orthodox variant adds 10 days, plus intC1 - 16 - (intC1 - 16) / 4 more for years
            // after 1600. For 2024 the extra part is 3, so 13 days in all, which turns 53 into 66.
            if (intEasterMethod == ECalendarEasterCalculationMethod.GregorianOrthodox)
            {
                int intAdditionalDay = 10;
                if (intYear > 1600)
                {
                    intAdditionalDay += intC1 - 16 - (intC1 - 16) / 4;
                }
                intEasterMonth += intAdditionalDay;
            }
        }
        else if (intEasterMethod == ECalendarEasterCalculationMethod.GregorianWestern)
        {
            // For the listed values of intC1, this value is lowered by one or two before it is
            // reduced modulo 30.
            int intEpact = (intC1 - 15) / 2 + 202 - 11 * intA1;
            switch (intC1)
            {
                case 21:
                case 24:
                case 25:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 34:
                case 35:
                case 38:
                    --intEpact;
                    break;
                case 33:
                case 36:
                case 37:
                case 39:
                case 40:
                    intEpact -= 2;
                    break;
            }

            intEpact %= 30;
            intX = intEpact + 21;
            // An epact of 29, or of 28 when intA1 is greater than 10, moves the base date back by
            // one day.
            if (intEpact == 29)
            {
                --intX;
            }
            else if (intEpact == 28 && intA1 > 10)
            {
                --intX;
            }

            intA = (intX - 19) % 7;

            // After the two steps below, intB values 0, 1, 2 and 3 become 0, 1, 3 and 5.
            intB = (40 - intC1) % 4;
            if (intB == 3)
            {
                ++intB;
            }
            if (intB > 1)
            {
                ++intB;
            }
            // intEpact is reused here to hold the last two digits of the year.
            intEpact = intYear % 100;
            intC = (intEpact + intEpact / 4) % 7;
            intD = (20 - intA - intB - intC) % 7 + 1;
            // Example for 2024: intA1 10 gives an epact of 94, which reduces to 4. That gives intX
            // 25, intA 6, intB 0, intC 2, intD 6 and a count of 31, which is 31 March.
            intEasterMonth = intX + intD;
        }
        else
        {
            throw new RecurrencePatternException("Weird, wrong calculation method!");
        }

        // intEasterMonth holds the day count and intEasterDay receives the month number. The
        // DateTime call below passes intEasterDay as the month and intEasterMonth as the day.
        // Counts above 61 fall in May, counts above 31 in April, and the rest in March. Example:
        // 66 for Orthodox 2024 gives 5 May.
        int intEasterDay = 0;
        if (intEasterMonth > 61)
        {
            intEasterMonth -= 61;
            intEasterDay = 5;
        }
        else if (intEasterMonth > 31)
        {
            intEasterMonth -= 31;
            intEasterDay = 4;
        }
        else
        {
            intEasterDay = 3;
        }

        return new DateTime(intYear, intEasterDay, intEasterMonth, 0, 0, 0, 0, DateTimeKind.Unspecified);
    }

    protected override void ValidateCore(IRecurrencePattern objRecurrencePattern, IValidateContext objContext)
    {
        base.ValidateCore(objRecurrencePattern, objContext);
        // None is rejected here, so an unset method never reaches the exception in
        // CalculateEasterDateLocal.
        if (((IYearlyMovableEasterRecurrencePattern)objRecurrencePattern).EasterMethod == ECalendarEasterCalculationMethod.None)
        {
            throw new RecurrencePatternException("Invalid easter calculation method!");
        }
    }
    protected sealed override string GetRecurrencePatternTexNameCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        return Privivan.Resource.UIResourceManager.GetString<YearlyMovableEasterRecurrenceCalculator>("pattern_yearlyeaster_name", objCulture);
    }

    /// <summary>
    /// Format argument {0} is the interval. The interval text is used only when Interval is
    /// greater than 1.
    /// </summary>
    protected sealed override string GetRecurrencePatternTextOccursCore(
        IRecurrencePattern objRecurrencePattern, CultureInfo objCulture)
    {
        IYearlyMovableEasterRecurrencePattern objYearlyMovableEasterRecurrencePattern = (IYearlyMovableEasterRecurrencePattern)objRecurrencePattern;
        return string.Format(
            Privivan.Resource.UIResourceManager.GetString<YearlyMovableEasterRecurrenceCalculator>(objYearlyMovableEasterRecurrencePattern.Interval > 1 ? "pattern_yearlyeaster_interval" : "pattern_yearlyeaster_single", objCulture),
            objYearlyMovableEasterRecurrencePattern.Interval.ToString(objCulture));
    }
}
