using System;

namespace Privivan.Globalization
{
    // IDateTimeInterval ======================================================
    /// <summary>
    /// Represents a datetime interval.
    /// </summary>
    public class DateTimeInterval : Interval<DateTime>, IDateTimeInterval
    {
        #region Constructors

        // DateTimeInterval ---------------------------------------------------

        /// <summary>
        /// Create a new empty date time interval.
        /// </summary>
        public DateTimeInterval()
        { }

        // DateTimeInterval ---------------------------------------------------
        /// <summary>
        /// Create a new date time interval.
        /// </summary>
        /// <param name="dtStartDateTime">Start datetime.</param>
        /// <param name="dtFinishDateTime">Finish datetime.</param>
        public DateTimeInterval(
            DateTime dtStartDateTime,
            DateTime dtFinishDateTime)
            : base(
            dtStartDateTime,
            dtFinishDateTime)
        {

        }
        #endregion

        #region Explicit Membes

        // IDateTimeInterval Members ------------------------------------------
        /// <summary>
        /// Interface for <see cref="IDateTimeInterval.Start"/>.
        /// </summary>
        DateTime IDateTimeInterval.Start
        {
            get
            {
                // The explicit interface members just forward to the base class properties, so
                // both views share one value.
                return Start;
            }
            set
            {
                Start = value;
            }
        }

        /// <summary>
        /// Interface for <see cref="IDateTimeInterval.Finish"/>.
        /// </summary>
        DateTime IDateTimeInterval.Finish
        {
            get
            {
                return Finish;
            }
            set
            {
                Finish = value;
            }
        }

        #endregion
    }
}
