/*
 * Extension methods on ITimeInterval that check the start and finish are in order, test two
 * intervals for overlap, reorder the pair in place, place each bound on a date and measure the
 * span. Swap and EnsureValid write through the interface setters, so they change the caller's own
 * object.
 */
using System;

namespace Privivan.Globalization
{
    /// <summary>
    /// Represents the time interval utility class.
    /// </summary>
    public static class TimeIntervalUtility
    {
        #region Validations 

        /// <summary>
        /// Calls to this method are removed at compile time unless DEBUG is defined, so builds
        /// without DEBUG never throw here.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void ValidateStartAndEndTime(this ITimeInterval objInterval)
        {
            if (IsValidStartAndEndTime(objInterval) == false)
            {
                throw new ArgumentOutOfRangeException(nameof(objInterval), "The end time must be after the start time!");
            }
        }

        public static bool IsValidStartAndEndTime(this ITimeInterval objInterval)
        {
            return TimeUtility.IsValidStartAndEndTime(objInterval.StartTime, objInterval.FinishTime);
        }


        #endregion

        #region Methods

        public static bool IntersectsWith(this ITimeInterval objInterval1, ITimeInterval objInterval2)
        {
            return TimeUtility.IntersectsWith(
                objInterval1.StartTime,
                objInterval1.FinishTime,
                objInterval2.StartTime,
                objInterval2.FinishTime);
        }

        public static void Swap(this ITimeInterval objInterval)
        {
            // The old start is held in tmValue before StartTime is overwritten, so neither bound
            // is lost in the exchange.
            Time tmValue = objInterval.StartTime;
            objInterval.StartTime = objInterval.FinishTime;
            objInterval.FinishTime = tmValue;
        }

        public static void EnsureValid(this ITimeInterval objInterval)
        {
            // Only a start strictly after the finish is swapped, so equal bounds are left
            // unchanged.
            if(objInterval.StartTime > objInterval.FinishTime)
            {
                Swap(objInterval);
            }
        }

        public static DateTime GetStartDateTime(this ITimeInterval objInterval, DateTime dtBaseDate)
        {
            // Both GetStartDateTime and GetFinishDateTime take their date from the caller's
            // dtBaseDate.
            return objInterval.StartTime.ToDateTime(dtBaseDate);
        }

        public static DateTime GetFinishDateTime(this ITimeInterval objInterval, DateTime dtBaseDate)
        {
            return objInterval.FinishTime.ToDateTime(dtBaseDate);
        }

        public static TimeSpan GetDuration(this ITimeInterval objInterval)
        {
            return objInterval.FinishTime - objInterval.StartTime;
        }

        #endregion
    }
}
