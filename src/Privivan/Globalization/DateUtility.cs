using System;
using System.Data.SqlTypes;

namespace Privivan.Globalization
{
    /// <summary>
    /// Utility for <see cref="DateTime"/> structure.
    /// </summary>
    public static class DateUtility
    {
        /// <summary>
        /// Minimum date value, without the time part.
        /// </summary>
        /// <remarks>
        /// Date part of <see cref="SqlDateTime.MinValue"/>.
        /// </remarks>
        public static readonly DateTime MinValue = SqlDateTime.MinValue.Value.Date;

        /// <summary>
        /// Maximum date value, without the time part.
        /// </summary>
        /// <remarks>
        /// Date part of <see cref="SqlDateTime.MaxValue"/>.
        /// </remarks>
        public static readonly DateTime MaxValue = SqlDateTime.MaxValue.Value.Date;

        /// <summary>
        /// Current year.
        /// </summary>
        public static readonly int CurrentYear = DateTime.Now.Year;

        #region Validations

        // Validations --------------------------------------------------------
        /// <summary>
        /// Validate specified date.
        /// </summary>
        /// <param name="objDate">Date.</param>
        /// <exception cref="ArgumentNullException"><paramref name="objDate"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="objDate"/> is not valid.</exception>
        public static void ValidateDate(IDateBase objDate)
        {
            if(objDate == null)
            {
                throw new ArgumentNullException(nameof(objDate));
            }

            // The casts to int assume the date parts fit the int range.
            ValidateDate((int)objDate.Year, (int)objDate.Month, (int)objDate.Day);
        }

        // ValidateDate -------------------------------------------------------
        /// <summary>
        /// Validate specified date.
        /// </summary>
        /// <param name="intYear">Year.</param>
        /// <param name="intMonth">Month.</param>
        /// <param name="intDay">Day.</param>
        /// <exception cref="ArgumentOutOfRangeException">Date not valid.</exception>
        public static void ValidateDate(int intYear, int intMonth, int intDay)
        {
            ValidateYear(intYear);
            ValidateMonth(intMonth);
            ValidateDay(intDay);
            // The checks above must run first: DaysInMonth throws on an out-of-range year or
            // month. Example: 2023-02-29 fails here.
            int intDaysInMonth = DateTime.DaysInMonth(intYear, intMonth);
            if (intDay > intDaysInMonth)
            {
                throw new ArgumentOutOfRangeException(nameof(intDay));
            }
        }

        // IsValidDate --------------------------------------------------------
        /// <summary>
        /// Get is valid date.
        /// </summary>
        /// <param name="intYear">Year.</param>
        /// <param name="intMonth">Month.</param>
        /// <param name="intDay">Day.</param>
        /// <returns>True when valid.</returns>
        public static bool IsValidDate(int intYear, int intMonth, int intDay)
        {
            // The range checks come first so that DaysInMonth is never called with a bad month or
            // year; invalid input returns false instead of throwing.
            if (IsValidYear(intYear) == true && IsValidMonth(intMonth) == true && IsValidDay(intDay) == true)
            {
                int intDaysInMonth = DateTime.DaysInMonth(intYear, intMonth);
                if (intDay <= intDaysInMonth)
                {
                    return true;
                }
            }
            return false;
        }

        // IsValidYear -------------------------------------------------------
        /// <summary>
        /// Get is valid year.
        /// </summary>
        /// <param name="intYear">Year.</param>
        /// <returns>True when vald.</returns>
        public static bool IsValidYear(int intYear)
        {
            // Years are limited to the range SQL datetime can store.
            if (intYear < MinValue.Year || intYear > MaxValue.Year)
            {
                return false;
            }
            return true;
        }

        // ValidateYear -------------------------------------------------------
        /// <summary>
        /// Validate specific year.
        /// </summary>
        /// <param name="intYear">Year.</param>
        /// <exception cref="ArgumentOutOfRangeException">Year not valid.</exception>
        public static void ValidateYear(int intYear)
        {
            if (IsValidYear(intYear) == false)
            {
                throw new ArgumentOutOfRangeException(nameof(intYear));
            }
        }

        // IsValidMonth -------------------------------------------------------
        /// <summary>
        /// Get is valid month.
        /// </summary>
        /// <param name="intMonth">Month.</param>
        /// <returns>True when valid.</returns>
        public static bool IsValidMonth(int intMonth)
        {
            if (intMonth < 1 || intMonth > 12)
            {
                return false;
            }
            return true;
        }

        // ValidateMoneth -----------------------------------------------------
        /// <summary>
        /// Validate specific month.
        /// </summary>
        /// <param name="intMonth">Month.</param>
        /// <exception cref="ArgumentOutOfRangeException">Month not valid.</exception>
        public static void ValidateMonth(int intMonth)
        {
            if (IsValidMonth(intMonth) == false)
            {
                throw new ArgumentOutOfRangeException(nameof(intMonth));
            }
        }

        // IsValidDay ---------------------------------------------------------
        /// <summary>
        /// Get is valid day.
        /// </summary>
        /// <param name="intDay">Day.</param>
        /// <returns>True when valid.</returns>
        public static bool IsValidDay(int intDay)
        {
            if (intDay < 1 || intDay > 31)
            {
                return false;
            }
            return true;
        }

        // ValidateDay --------------------------------------------------------
        /// <summary>
        /// Validate specific day.
        /// </summary>
        /// <param name="intDay">Day.</param>
        /// <exception cref="ArgumentOutOfRangeException">Day not valid.</exception>
        public static void ValidateDay(int intDay)
        {
            if (IsValidDay(intDay) == false)
            {
                throw new ArgumentOutOfRangeException(nameof(intDay));
            }
        }

        // IsValidDateTime ----------------------------------------------------
        /// <summary>
        /// Get is valid <see cref="DateTime"/> structure.
        /// </summary>
        /// <param name="dtDateTime">Month.</param>
        /// <returns>True when valid <see cref="DateTime"/>.</returns>
        public static bool IsValidDateTime(DateTime dtDateTime)
        {
            // Both bounds are exclusive: midnight of the first SQL day and midnight of the last
            // SQL day are rejected, though the rest of the last day is accepted.
            if(dtDateTime <= MinValue || dtDateTime >= MaxValue)
            {
                return false;
            }
            return true;
        }

        // ValidateDateTime ---------------------------------------------------
        /// <summary>
        /// Validate <see cref="DateTime"/> datetime structure.
        /// </summary>
        /// <param name="dtDateTime">DateTime datetime.</param>
        /// <exception cref="ArgumentOutOfRangeException">Day not valid.</exception>
        public static void ValidateDateTime(DateTime dtDateTime)
        {
            if (IsValidDateTime(dtDateTime) == false)
            {
                throw new ArgumentOutOfRangeException(nameof(dtDateTime));
            }
        }

        // ValidateStartAndEndDates -------------------------------------------
        /// <summary>
        /// Validate start and end date.
        /// </summary>
        /// <param name="dtStartDate">Start date.</param>
        /// <param name="dtEndDate">Start date.</param>
        /// <exception cref="ArgumentOutOfRangeException">Invalid date range.</exception>
        public static void ValidateStartAndEndDates(DateTime dtStartDate, DateTime dtEndDate)
        {
            // Times are dropped, so a start and end on the same day pass whatever their hours.
            dtStartDate = dtStartDate.Date;
            dtEndDate = dtEndDate.Date;
            if (dtEndDate < dtStartDate)
            {
                throw new ArgumentOutOfRangeException(nameof(dtStartDate), "The end date must be after the start date!");
            }
        }

        /// <summary>
        /// Validate start and end date.
        /// </summary>
        /// <param name="objStartDate">Start date.</param>
        /// <param name="objEndDate">Start date.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="objStartDate"/> is null.
        /// -or-
        /// <paramref name="objEndDate"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">Invalid date range.</exception>
        public static void ValidateStartAndEndDates(IDateBase objStartDate, IDateBase objEndDate)
        {
            if (objStartDate == null)
            {
                throw new ArgumentNullException(nameof(objStartDate));
            }

            if (objEndDate == null)
            {
                throw new ArgumentNullException(nameof(objEndDate));
            }

            // Get dates
            DateTime dtStartDate = objStartDate.Value.Date;
            DateTime dtEndDate = objEndDate.Value.Date;

            ValidateStartAndEndDates(dtStartDate, dtEndDate);
        }

        #endregion

        #region Intersects

        // DateIntersectsWith -------------------------------------------------
        /// <summary>
        /// Verify is intersected with other date range.
        /// </summary>
        /// <param name="dtStartDate1">This DateTime.</param>
        /// <param name="dtEndDate1">This DateTime.</param>
        /// <param name="dtStartDate2">This DateTime.</param>
        /// <param name="dtEndDate2">Compare DateTime.</param>
        /// <returns>Is intersected</returns>
        public static bool DateIntersectsWith(DateTime dtStartDate1, DateTime dtEndDate1, DateTime dtStartDate2, DateTime dtEndDate2)
        {
            // trim time
            dtStartDate1 = dtStartDate1.Date;
            dtEndDate1 = dtEndDate1.Date;

            dtStartDate2 = dtStartDate2.Date;
            dtEndDate2 = dtEndDate2.Date;

			DateTime dtISectDateTime1 = dtStartDate1 > dtStartDate2 ? dtStartDate1 : dtStartDate2;
			DateTime dtISectDateTime2 = dtEndDate1 < dtEndDate2 ? dtEndDate1 : dtEndDate2;
			// Unlike the DateTime overload, this uses less-than-or-equal on whole days: ranges
			// that share even one day intersect, and a single-day range intersects itself.
			return dtISectDateTime1 <= dtISectDateTime2;
        }

        // DateIntersectsWith -------------------------------------------------
        /// <summary>
        /// Verify is intersected with other DateTime range.
        /// </summary>
        /// <param name="dtStartDate">Start DateTime.</param>
        /// <param name="dtEndDate">End DateTime.</param>
        /// <param name="dtCompareDate">Compare DateTime.</param>
        /// <returns>Is intersected</returns>
        public static bool DateIntersectsWith(DateTime dtStartDate, DateTime dtEndDate, DateTime dtCompareDate)
        {
            // trim time
            dtStartDate = dtStartDate.Date;
            dtEndDate = dtEndDate.Date;
            // Whole days are compared, so any time on the end date counts as inside.
            dtCompareDate = dtCompareDate.Date;
            
            return (
                dtCompareDate >= dtStartDate &&
                dtCompareDate <= dtEndDate
                );
        }


        #endregion
    }
}
